// Stand-in for Unity's Standard Assets: the camera helpers the match uses.
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class FollowTarget : MonoBehaviour
    {
        public Transform target;

        void LateUpdate()
        {
            transform.position = target.position;
        }
    }
}

namespace UnityStandardAssets.Cameras
{
    public class AutoCam : MonoBehaviour
    {
        public Transform Target;
    }
}
