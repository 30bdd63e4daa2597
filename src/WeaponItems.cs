using System.Linq;
using UnityEngine;
using CoverShooter;

/// <summary>
/// Every item the game knows, by id. ItemBgs holds the empty slot's background, then one for each
/// rarity: common, uncommon, rare.
/// </summary>
public class WeaponItems : ScriptableObject
{
    public Item[] Items;
    public Sprite[] ItemBgs;

    public Sprite GetItemBG(int id)
    {
        string rarity = Items[id].rarity;
        return ItemBgs[rarity == "Uncommon" ? 2 : rarity == "Rare" ? 3 : 1];
    }

    public Sprite GetItemSprite(int id)
    {
        return Items[id].sprite;
    }

    public Sprite GetItemSpritebyName(string name)
    {
        return Items.First(item => item.name == name).sprite;
    }
}

[System.Serializable]
public class Item
{
    public string name;
    public GameObject prefab;
    public WeaponType type;
    public string rarity;
    public Sprite sprite;
}
