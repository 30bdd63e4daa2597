// Stand-in for the character kit's (CoverShooter) third-person input: the touch and mouse input is not here.
using UnityEngine;

namespace CoverShooter
{
    public class ThirdPersonInput : MonoBehaviour
    {
        /// <summary>The camera's horizontal turn speed, set from the lobby's settings.</summary>
        public static float HorizontalRotateSpeed = 10;
    }
}
