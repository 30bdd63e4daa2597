/*
 * Keeps a character's six weapon ids and builds the matching weapon objects at the
 * CharacterMotor's right hand. The local human player loads ids from PlayerPrefs or starts with
 * only id 73. Each change is written into a Photon room property keyed "w" plus the view ID, and
 * OnPhotonCustomRoomPropertiesChanged applies incoming arrays. SetInventory turns an id array into
 * objects through DeleteWeapons and SetWeapon, then refreshes the GUI for the local player.
 */
using System.Collections;
using UnityEngine;
using CoverShooter;

public class Inventory : MonoBehaviour {

	/// <summary>
	/// -1 marks an empty slot; loops elsewhere always walk slots 0–5, so the array needs at least
	/// six entries.
	/// </summary>
	public int[] weapons = new int[6];

	CharacterMotor characterMotor;
   
    [SerializeField]
	Vector3 weaponOffset = new Vector3(0, 0, 0);
	[SerializeField]
	Vector3 weaponRotation = new Vector3(0, 0, 0);
	[SerializeField]
	float weaponScale = 1;
	[SerializeField]
	Transform WeaponPlaceTransform;
    [SerializeField]
    Vector3 LeftHandOffset;

    int pviewID;
    /// <summary>
    /// Editor hook: once initialised, rerunning Start rebuilds weapons so changed offset, rotation
    /// or scale values show up.
    /// </summary>
    void OnValidate()
	{
		if (characterMotor != null)
		{
			Start();
		}
	}

	/// <summary>
	/// CurrentWeapon is 1-based with 0 for none, so the default target is the held slot, or slot 0.
	/// Any empty slot takes precedence. A target holding 73 shifts to the next slot, wrapping from
	/// 5 to 0. Example: full slots with slot 0 held and holding 73 make slot 1 the target; its
	/// weapon is dropped and replaced.
	/// </summary>
	public void PickUpWeapon(int weaponID, int allclip, int clip, bool autoPickUp = true)
	{
		int index = (characterMotor.CurrentWeapon - 1);
		if(index == -1)
		{
			index = 0;
		}
		for (int x = 0; x < weapons.Length; x++)
		{
			if(weapons[x] == -1)
			{
				index = x;
				break;
			}
		}
		if (weapons[index] != -1)
		{
			if (weapons[index] == 73)
			{
				index++;
				if (index >= weapons.Length)
					index = 0;

				characterMotor.DropWeapon(index);
			}
			else
			{
				characterMotor.DropWeapon(index);
            }
		}


		weapons[index] = weaponID;

        // Publishing the whole array lets every client rebuild this character via the property
        // callback.
        if (PhotonNetwork.room != null)
        {
            ExitGames.Client.Photon.Hashtable propsToSet = new ExitGames.Client.Photon.Hashtable() { { "w" + pviewID, weapons } };
            PhotonNetwork.room.SetCustomProperties(propsToSet);
        }
		SetInventory (weapons);

		// allclip -1 keeps the ammo the new gun was built with; otherwise clip and reserve are
		// copied into the new slot's Gun.
		if (allclip != -1)
		{
			Gun gun = characterMotor.Weapons[index].Gun;
			gun.AllClip = allclip;
			gun.Clip = clip;

            if (characterMotor.isMyPlayer)
            {
                AmmoGui.Show();
                AmmoGui.Set(clip, allclip);
                       

            }
        }


       
        // The new slot is selected only when auto pick-up is off, nothing is held, or the held
        // slot contains 73; id 74 is never selected.
        if (!autoPickUp || characterMotor.CurrentWeapon == 0 || weapons[characterMotor.CurrentWeapon - 1] == 73)
        {
            if (weaponID != 74)
                characterMotor.InputWeapon(index + 1);
        }
	}

	/// <summary>
	/// id is a slot index, not a weapon id; after clearing and republishing, the motor switches
	/// back to its lastWeapon.
	/// </summary>
	public void DeleteWeapon(int id)
	{
		weapons[id] = -1;
		if (PhotonNetwork.room != null)
		{
			ExitGames.Client.Photon.Hashtable propsToSet = new ExitGames.Client.Photon.Hashtable() { { "w" + pviewID, weapons } };
			PhotonNetwork.room.SetCustomProperties(propsToSet);
		}
		SetInventory(weapons);
		characterMotor.InputWeapon(characterMotor.lastWeapon);
	}

	void Start()
	{
        // In the lobby characterMotor stays null, so SetInventory does nothing for this object.
        if (IngameManager.instance.isLobby)
            return;

        characterMotor = GetComponent<CharacterMotor>();

		WeaponPlaceTransform = characterMotor.IK.RightHand;
		// The view ID makes the room property key unique to this character.
		pviewID = characterMotor.photonView.viewID;
		if (characterMotor.photonView.isMine &&!characterMotor.isBot)
		{
			
			// Modes 0 and 4 load the saved inventory0–inventory5 slots; other modes start with
			// only 73 in slot 0.
			if (PlayerPrefs.GetInt("Mode", 1) == 0 || PlayerPrefs.GetInt("Mode", 1) == 4)
			{
				for (int x = 0; x < 6; x++)
				{
					weapons[x] = PlayerPrefs.GetInt("inventory" + x, -1);
				}
			}
			else
			{
				for (int x = 0; x < 6; x++)
				{
					weapons[x] = -1;
				}
				weapons[0] = 73;
			}
		
			SetInventory (weapons);

			if(PhotonNetwork.room != null)
			{
				ExitGames.Client.Photon.Hashtable propsToSet = new ExitGames.Client.Photon.Hashtable() { { "w" + pviewID, weapons } };
				PhotonNetwork.room.SetCustomProperties(propsToSet);
			}
		}
		else if(!first)
		{
			for (int x = 0; x < 6; x++)
			{
				weapons[x] = -1;
			}
			
			weapons[0] = 73;
			
			SetInventory(weapons);
		}
	}

	private bool changed;
	private int[] newWeapons;
	/// <summary>
	/// Set once room data for this character has been applied, so Start no longer overwrites it.
	/// </summary>
	bool first;
	public void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
	{
		if (propertiesThatChanged.ContainsKey("w"+pviewID))
		{
			changed = false;

			newWeapons = propertiesThatChanged["w" + pviewID] as int[];
			if (!IsValidWeaponList(newWeapons))
				return;

			// The first valid array always applies; later ones apply only if some slot differs
			// from the current weapons array.
			if (!first)
				changed = true;
			else
				for (int x = 0; x < weapons.Length; x++)
				{
					if(weapons[x]!= newWeapons[x])
					{
						changed = true;
						break;
					}
				}

            first = true;
			if (changed)
			{
				SetInventory(newWeapons);
			}
		}
	}

	private bool IsValidWeaponList(int[] list)
	{
		// Rejects null or short arrays and ids outside -1 to the item count; if the table has no
		// Items, only the lower bound is checked.
		if (list == null || list.Length < 6 || list.Length < weapons.Length)
			return false;
		Item[] items = IngameScript.weaponItems.Items;
		for (int x = 0; x < list.Length; x++)
		{
			int id = list[x];
			if (id < -1 || (id != -1 && items != null && id >= items.Length))
				return false;
		}
		return true;
	}

	/// <summary>
	/// Instantiates the item prefab hidden under the hand, applies offset, subtracted rotation and
	/// scale, and shifts a direct child named LeftHand by -LeftHandOffset in world space. Any
	/// previous object in the slot is destroyed before the description is overwritten and the array
	/// assigned back.
	/// </summary>
	void SetWeapon(int id,int index)
	{
		Item it = IngameScript.weaponItems.Items[id];
		if (characterMotor == null)
		{
			characterMotor = GetComponent<CharacterMotor>();
		}
		WeaponDescription[] weaponDescriptions = characterMotor.Weapons;

		GameObject bagItem = Instantiate(it.prefab, WeaponPlaceTransform);
		bagItem.SetActive(false);
		bagItem.transform.localPosition += weaponOffset;

		bagItem.transform.localRotation = Quaternion.Euler(bagItem.transform.localRotation.eulerAngles - weaponRotation);
        bagItem.transform.localScale *= weaponScale;

        foreach(Transform t in bagItem.transform)
        {
            if(t.name == "LeftHand")
            {
                t.position -= LeftHandOffset;
                break;
            }
        }

		Gun gun = bagItem.GetComponent<Gun>();
		if (gun)
		{
			gun.weaponID = id;
        }

        bagItem.name = it.name;

		if (weaponDescriptions[index].Item != null)
			Destroy(weaponDescriptions[index].Item);

		weaponDescriptions[index].Item = bagItem;
		weaponDescriptions[index].Id = id;
		weaponDescriptions[index].Type = it.type;
        this.characterMotor.Weapons = weaponDescriptions;
    }

	void DeleteWeapons()
	{
		
		// Destroys the objects in slots 0–5 before SetInventory places new ones.
		WeaponDescription[] weaponDescriptions = characterMotor.Weapons;
		for(int x = 0; x < 6; x++)
		{
            if (weaponDescriptions[x].Item != null)
				Destroy(weaponDescriptions[x].Item);
		}
	}
	public void SetInventory(int[] weapons)
	{
		if (characterMotor)
		{
			DeleteWeapons();
			// The motor learns whether any slot is empty, which only SetInventory computes.
			bool emptySlot = false;
            for (int x = 0; x < 6; x++)
            {
                int weaponid = weapons[x];
               
                
                if (weaponid != -1)
                    SetWeapon(weaponid, x);
                else
                    emptySlot = true;

            }
            characterMotor.emptySlot = emptySlot;

            // Only the local human player's inventory reaches the on-screen slots.
            if(characterMotor.photonView.isMine && !characterMotor.isBot)
			    GuiManager.instance.inventoryGui.RefreshInventory(weapons);
        }
	}
}
