// The character kit's motor as the game extends it: the rider's registration, name, weapon slots,
// pickups and life. The kit's movement, animation and aiming are not in it.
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

        /// <summary>The slot's item leaves the hand and the inventory, and lies here as its pickup, with its ammo.</summary>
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
            int[] slots = GetComponent<Inventory>().weapons;
            slots[index] = -1;
            emptySlot = true;
            if (PhotonNetwork.room != null)
            {
                PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "w" + photonView.viewID, slots } });
            }
            if (isMyPlayer) GuiManager.instance.inventoryGui.RefreshInventory(slots);
        }

        /// <summary>While a slot is free, a living rider picks up the pickup it stands at; a dropped weapon's data carries its ammo.</summary>
        void Update()
        {
            if (!IsAlive || !emptySlot || !photonView.isMine) return;
            Transform pickup = IngameManager.instance.GetClosestWeapon(transform.position);
            if (!pickup) return;
            object[] data = pickup.GetComponent<PhotonView>().instantiationData;
            bool ammo = data != null && data.Length > 2;
            GetComponent<Inventory>().PickUpWeapon(pickup.GetComponent<PickUpWeapon>().weaponID, ammo ? (int)data[1] : -1, ammo ? (int)data[2] : -1);
            PhotonNetwork.Destroy(pickup.gameObject);
        }

        public void AddPotion() { potions++; }

        public void OffEmoji() { isEmoji = false; }
    }
}
