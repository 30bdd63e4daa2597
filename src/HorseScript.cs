using UnityEngine;
using CoverShooter;

/// <summary>
/// The rider's horse. The kick launches it from the mountain; from then on its rider has jumped.
/// </summary>
public class HorseScript : MonoBehaviour
{
    /// <summary>
    /// Pushes the horse along direction, tilted up by vertical degrees.
    /// </summary>
    public void Kick(Vector3 direction, float vertical, float force)
    {
        float angle = vertical * Mathf.PI / 180;
        GetComponent<Rigidbody>().AddForce((direction.normalized * Mathf.Cos(angle) + Vector3.up * Mathf.Sin(angle)) * force);
        GetComponent<PhotonView>().RPC("Jumped", PhotonTargets.AllBuffered);
    }

    /// <summary>
    /// Every client records that this rider has jumped.
    /// </summary>
    [PunRPC]
    void Jumped()
    {
        IngameManager.instance.Jumped.Add(GetComponent<CharacterMotor>().GetMyID());
    }
}
