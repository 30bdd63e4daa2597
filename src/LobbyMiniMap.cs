/*
 * Turns a minimap arrow each LateUpdate to match the yaw of the camera's target, negated around z
 * for screen rotation.
 */
using UnityEngine;
using UnityEngine.UI;
using CoverShooter;
public class LobbyMiniMap : MonoBehaviour {
    ThirdPersonCamera tpc;

    [SerializeField]
    Transform Arrow;
    Vector3 rotation = Vector3.zero;
    void Start()
    {
        tpc = IngameManager.instance.Camera;
    }

    void LateUpdate()
    {
        // With no target the arrow keeps its last rotation.
        if (tpc.Target)
        {
            rotation.z = -tpc.Target.transform.rotation.eulerAngles.y;
            Arrow.rotation = Quaternion.Euler(rotation);
        }

    }
}
