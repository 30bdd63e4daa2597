using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the example's build list afresh and fails on any exception the engine logged.</summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        Scenes.Setup();
    }

    public void Dispose()
    {
        Assert.DoesNotContain(Engine.log, line => line.Contains("Exception"));
    }

    /// <summary>Starts the match in that mode and runs until the local player has spawned.</summary>
    protected static IngameManager StartMatch(int mode)
    {
        PlayerPrefs.SetInt("Mode", mode);
        Engine.Load("Western");
        Engine.Run(0.3f);
        return IngameManager.instance;
    }

    /// <summary>Starts an online match from the lobby, which holds the session, in a room with the other players.</summary>
    protected static IngameManager StartOnline(int mode, params PhotonPlayer[] others)
    {
        Engine.Load("Lobby");
        PhotonNetwork.CreateRoom("DUEL");
        PhotonNetwork.room.players.AddRange(others);
        return StartMatch(mode);
    }

    /// <summary>Another player's rider, as the network creates it on this client.</summary>
    protected static GameObject RemoteRider(PhotonPlayer owner)
    {
        GameObject prefab = (GameObject)Resources.Load("Player0");
        prefab.SetActive(false);
        GameObject rider = UnityEngine.Object.Instantiate(prefab);
        prefab.SetActive(true);
        rider.GetComponent<PhotonView>().owner = owner;
        rider.SetActive(true);
        return rider;
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>A field of any access level, as the inspector shows it.</summary>
    protected static T Get<T>(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                return (T)f.GetValue(target);
            }
        }
        throw new MissingFieldException(field);
    }
}
