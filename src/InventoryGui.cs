/*
 * Draws six inventory slots. Each slot is a child of this object whose first child holds the
 * weapon icon. OnEnable reloads the shared weapon table and, in Mode 0 or 4, fills slots from
 * PlayerPrefs, while Inventory.SetInventory passes live ids to the array overload. Press asks the
 * local CharacterMotor to switch to a slot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CoverShooter;

public class InventoryGui : MonoBehaviour { 
    public static InventoryGui instatiate;
    private void Awake()
    {
        instatiate = this;

    }

    void OnEnable () {
        // Reloads the static table shared with IngameScript so SetItem can read it.
        IngameScript.weaponItems = Resources.Load("WeaponItems") as WeaponItems;
        if (PlayerPrefs.GetInt("Mode",1) == 0 || PlayerPrefs.GetInt("Mode", 1) == 4)
        {
            RefreshInventory();
        }
    }

    void SetItem(int id,int index)
    {
        // Child order must match slot order 0–5.
        Transform magTransform = transform.GetChild(index);
        Transform weaponTransform = magTransform.GetChild(0);

        // An empty slot shows the first background from ItemBgs and hides its icon.
        if (id == -1)
        {
            magTransform.GetComponent<Image>().sprite = IngameScript.weaponItems.ItemBgs[0];
            weaponTransform.gameObject.SetActive(false);
        }
        else
        {
            magTransform.GetComponent<Image>().sprite = IngameScript.weaponItems.GetItemBG(id);
            weaponTransform.gameObject.SetActive(true);

            // For id 73 the sprite follows the saved ChainS count: below 5 gives HandHeld_0, 5–9
            // gives HandHeld_1, and 10 or more gives HandHeld_2; for example, 7 gives HandHeld_1.
            if(id == 73)
            {
                Sprite sprite;
                int chainSword = SaveSystem.GetInt("ChainS");
                if(chainSword < 5)
                {
                    sprite = IngameScript.weaponItems.GetItemSpritebyName("HandHeld_0");
                }
                else if (chainSword < 10)
                {
                    sprite = IngameScript.weaponItems.GetItemSpritebyName("HandHeld_1");
                }
                else
                {
                    sprite = IngameScript.weaponItems.GetItemSpritebyName("HandHeld_2");
                }
                weaponTransform.GetComponent<Image>().sprite = sprite;
            }
            else
            {
                weaponTransform.GetComponent<Image>().sprite = IngameScript.weaponItems.GetItemSprite(id);
            }
        }
        

      

    }

	public void Press(int index)
    {
        // Slots are 0-based here and 1-based in CharacterMotor; no input is sent if the slot is
        // already held.
        if (CharacterMotor.myPlayer.CurrentWeapon != index + 1)
        {
            CharacterMotor.myPlayer.InputWeapon(index + 1);
        }
    }

    public void RefreshInventory()
    {
        for (int x = 0; x < 6; x++)
        {
            int weaponid = PlayerPrefs.GetInt("inventory" + x, -1);
            SetItem(weaponid, x);
        }
    }
    public void RefreshInventory(int[] weapons)
    {
        for (int x = 0; x < 6; x++)
        {
            int weaponid = weapons[x];
            SetItem(weaponid, x);
        }
    }

    // Update is called once per frame
    void Update () {
		
	}
}
