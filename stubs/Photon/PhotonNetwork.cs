// Stand-in for Photon PUN (classic): the network and its game server are not here. One in-process
// server holds the rooms; this client is the local player, and RPCs run on this client only.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class PhotonNetwork
{
    /// <summary>The server's open rooms, by name (the host adds other players' rooms).</summary>
    public static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
    public static bool offlineMode;
    public static bool connected = true;
    public static Room room;
    public static PhotonPlayer player = new PhotonPlayer(-1, "");
    static int lastViewID;

    /// <summary>A fresh client, connected to the server, which has no rooms.</summary>
    public static void Reset()
    {
        rooms.Clear();
        offlineMode = false;
        connected = true;
        room = null;
        player = new PhotonPlayer(-1, "");
        lastViewID = 0;
    }

    public static PhotonPlayer[] playerList { get { return room == null ? new PhotonPlayer[0] : room.players.ToArray(); } }

    public static bool isMasterClient { get { return offlineMode || (room != null && room.players.Min(p => p.ID) == player.ID); } }

    /// <summary>Milliseconds on the engine's clock, the same for every client.</summary>
    public static int ServerTimestamp { get { return (int)(Engine.clock * 1000); } }

    public static bool CreateRoom(string roomName)
    {
        if (room != null || !(connected || offlineMode))
        {
            return false;
        }
        Enter(new Room(roomName));
        if (!offlineMode)
        {
            rooms[roomName] = room;
        }
        return true;
    }

    /// <summary>False when the request can't be sent; a name no room has fails on the next frame.</summary>
    public static bool JoinRoom(string roomName)
    {
        if (room != null || !connected)
        {
            return false;
        }
        if (rooms.TryGetValue(roomName, out Room found))
        {
            Enter(found);
        }
        else
        {
            Engine.later.Add(() => Engine.Broadcast("OnPhotonJoinRoomFailed", new object[] { new object[] { (short)32758, "Game does not exist" } }));
        }
        return true;
    }

    static void Enter(Room target)
    {
        player.ID = target.players.Count == 0 ? 1 : target.players.Max(p => p.ID) + 1;
        target.players.Add(player);
        room = target;
    }

    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (room == null)
        {
            return false;
        }
        room.players.Remove(player);
        if (room.players.Count == 0 && !offlineMode)
        {
            rooms.Remove(room.Name);
        }
        room = null;
        return true;
    }

    public static void Disconnect()
    {
        bool online = connected && !offlineMode;
        LeaveRoom();
        connected = false;
        if (online)
        {
            Engine.Broadcast("OnDisconnectedFromPhoton");
        }
    }

    public static void LoadLevel(string levelName) { SceneManager.LoadScene(levelName); }
    public static void LoadLevel(int levelNumber) { SceneManager.LoadScene(levelNumber); }

    /// <summary>Removes the networked object; this client stands for every client.</summary>
    public static void Destroy(GameObject go) { Object.Destroy(go); }

    /// <summary>A copy of the Resources prefab, its PhotonViews owned by this player and given the data.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data = null)
    {
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder.");
            return null;
        }
        return Engine.Clone(prefab, null, go =>
        {
            go.transform.position = position;
            go.transform.rotation = rotation;
            foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
            {
                view.viewID = player.ID * 1000 + ++lastViewID;
                view.owner = player;
                view.instantiationData = data;
            }
        });
    }
}

public class Room
{
    public readonly string Name;
    public readonly Hashtable CustomProperties = new Hashtable();
    public readonly List<PhotonPlayer> players = new List<PhotonPlayer>();

    public Room(string name) { Name = name; }

    /// <summary>Merges the properties; online, every client is told of the change.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        foreach (KeyValuePair<object, object> pair in propertiesToSet)
        {
            CustomProperties[pair.Key] = pair.Value;
        }
        if (!PhotonNetwork.offlineMode)
        {
            Engine.Broadcast("OnPhotonCustomRoomPropertiesChanged", propertiesToSet);
        }
    }
}

public class PhotonPlayer
{
    public int ID;
    public string NickName;

    public PhotonPlayer(int id, string nickName) { ID = id; NickName = nickName; }

    public static PhotonPlayer Find(int ID) { return PhotonNetwork.playerList.FirstOrDefault(p => p.ID == ID); }
}

public class PhotonView : MonoBehaviour
{
    public int viewID;
    /// <summary>The player who instantiated it; null for a scene object, which the master client owns.</summary>
    public PhotonPlayer owner;
    public object[] instantiationData;

    public bool isMine { get { return owner == null ? PhotonNetwork.isMasterClient : owner == PhotonNetwork.player; } }

    /// <summary>Runs the method on this object's scripts for All and AllBuffered; Others are not on this client.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.Others)
        {
            return;
        }
        var info = new PhotonMessageInfo { sender = PhotonNetwork.player };
        foreach (MonoBehaviour mb in gameObject.components.OfType<MonoBehaviour>().ToArray())
        {
            if (!Engine.Call(mb, methodName, parameters.Append(info).ToArray()))
            {
                Engine.Call(mb, methodName, parameters);
            }
        }
    }
}

public enum PhotonTargets { All, Others, AllBuffered }

public class PhotonMessageInfo
{
    public PhotonPlayer sender;
}

[System.AttributeUsage(System.AttributeTargets.Method)]
public class PunRPC : System.Attribute { }

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's Hashtable: a missing key reads as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { return TryGetValue(key, out object value) ? value : null; }
            set { base[key] = value; }
        }
    }
}
