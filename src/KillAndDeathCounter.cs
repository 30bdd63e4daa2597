/*
 * Counts kills and deaths per id. SendKill and SendDeath broadcast an RPC with PhotonTargets.All,
 * so every client, the sender included, runs AddKill or AddDeath on its own dictionaries. The
 * static instance gives other scripts access.
 */
using System.Collections.Generic;
using UnityEngine;

public class KillAndDeathCounter : MonoBehaviour {
    public static KillAndDeathCounter instance;

    PhotonView photonView;
    private void Awake()
    {
        instance = this;
        photonView = GetComponent<PhotonView>();
    }

    public Dictionary<int, int> Kills = new Dictionary<int, int>();
    public Dictionary<int, int> Death = new Dictionary<int, int>();

    [PunRPC]
    public void AddKill(int id)
    {
        // The first kill or death for an id adds an entry of 1; later ones increment it.
        if (Kills.ContainsKey(id))
        {
            Kills[id]+=1;
        }
        else
        {
            Kills.Add(id, 1);
        }
    }
    [PunRPC]
    public void AddDeath(int id)
    {
        if (Death.ContainsKey(id))
        {
            Death[id]+=1;
        }
        else
        {
            Death.Add(id, 1);
        }
    }

    public void SendKill(int id)
    {
        photonView.RPC("AddKill", PhotonTargets.All, id);
    }
    public void SendDeath(int id)
    {
        photonView.RPC("AddDeath", PhotonTargets.All, id);
    }

}
