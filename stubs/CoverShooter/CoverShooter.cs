// Stand-in for the character kit (CoverShooter): the weapon, hit, cover, actor, AI and camera types the
// game's scripts use, as plain state plus what their callers rely on.
using UnityEngine;

namespace CoverShooter
{
    [System.Serializable]
    public class CharacterIK
    {
        public Transform RightHand;
    }

    public struct WeaponDescription
    {
        public GameObject Item;
        public int Id;
        public WeaponType Type;

        public Gun Gun { get { return Item ? Item.GetComponent<Gun>() : null; } }
    }

    public enum WeaponType { Pistol, Rifle, Shotgun, Sniper, ChainSaw, Medkit }

    public class Gun : MonoBehaviour
    {
        public int AllClip = 90, Clip = 30, weaponID;
    }

    public struct Hit
    {
        public GameObject Attacker;
        public float Damage;
    }

    public class Cover : MonoBehaviour { }

    public class Actor : MonoBehaviour
    {
        public Cover Cover;
    }

    /// <summary>The bots' AI: it keeps the threat it was given.</summary>
    public class FighterBrain : MonoBehaviour
    {
        public Actor Threat;

        public void setThreat(Actor threat, Vector3 position, Cover cover)
        {
            Threat = threat;
        }
    }

    /// <summary>The kit's camera: what the game sets on it. Following and rendering are not here.</summary>
    public class ThirdPersonCamera : MonoBehaviour
    {
        public CharacterMotor Target;
        public bool IsCrosshairEnabled = true, isKillCam;
        public float Vertical;
    }
}

// Stand-in for DG.Tweening, a tweening library that CharacterHealth imports and doesn't call.
namespace DG.Tweening { }
