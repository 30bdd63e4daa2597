// Stand-in for the character kit's (CoverShooter) character motor, with the game's additions to it:
// the rider's state, weapon slots and life; movement, animation and aiming are not here.
using System.Collections;
using UnityEngine;

namespace CoverShooter
{
    public class CharacterMotor : MonoBehaviour
    {
        /// <summary>The local human player's character.</summary>
        public static CharacterMotor myPlayer;
        public static Transform myPlayerT;

        public PhotonView photonView;
        public bool hasPhoton, isBot, isRun, isEmoji, VehicleMode, emptySlot;
        public bool IsAlive = true;
        public int VehicleID = -1, CurrentWeapon, lastWeapon, potions;
        public string PlayerName;
        public WeaponDescription[] Weapons = new WeaponDescription[6];
        public CharacterIK IK = new CharacterIK();
        public Actor _actor;
        public HorseScript HorseScript;

        /// <summary>Owned here and no bot.</summary>
        public bool isMyPlayer { get { return photonView.isMine && !isBot; } }

        void Awake()
        {
            photonView = GetComponent<PhotonView>();
            hasPhoton = photonView != null;
            _actor = GetComponent<Actor>();
            HorseScript = GetComponent<HorseScript>();
            if (!isBot && photonView.owner != null)
            {
                PlayerName = photonView.isMine ? PlayerPrefs.GetString("yourname") : photonView.owner.NickName;
            }
            if (isMyPlayer)
            {
                myPlayer = this;
                myPlayerT = transform;
            }
        }

        void Start()
        {
            IngameManager.instance.CharacterMotors.Add(this);
            IngameManager.instance.CharacterOwners[GetMyID()] = transform;
            if (PhotonNetwork.offlineMode && !IngameManager.instance.isLobby)
            {
                FindObjectOfType<PlayerCounterGui>().Add(GetMyID());
            }
        }

        /// <summary>The owner's player id; a bot, or a character no player owns, goes by its view id, which no player has.</summary>
        public int GetMyID() { return isBot || photonView.owner == null ? photonView.viewID : photonView.owner.ID; }

        void OnDead() { IsAlive = false; }

        public IEnumerator RespawnWait()
        {
            yield return new WaitForSeconds(3);
            CharacterHealth health = GetComponent<CharacterHealth>();
            health.Health = health.MaxHealth;
            IsAlive = true;
        }

        /// <summary>Takes slot index (from 1; 0 is none) in hand and puts the others away.</summary>
        public void InputWeapon(int index)
        {
            lastWeapon = CurrentWeapon;
            CurrentWeapon = index;
            for (int i = 0; i < Weapons.Length; i++)
            {
                if (Weapons[i].Item) Weapons[i].Item.SetActive(i + 1 == index);
            }
        }

        /// <summary>The slot's item leaves the hand and lies here as its pickup, with its ammo.</summary>
        public void DropWeapon(int index)
        {
            WeaponDescription weapon = Weapons[index];
            if (!weapon.Item) return;
            Gun gun = weapon.Gun;
            object[] data = { 0, gun ? gun.AllClip : -1, gun ? gun.Clip : -1 };
            PhotonNetwork.Instantiate(IngameScript.weaponItems.Items[weapon.Id].name, transform.position, Quaternion.identity, 0, data);
            Destroy(weapon.Item);
            Weapons[index] = new WeaponDescription();
            if (CurrentWeapon == index + 1) CurrentWeapon = 0;
        }

        public void AddPotion() { potions++; }

        public void OffEmoji() { isEmoji = false; }
    }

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

namespace DG.Tweening { }
