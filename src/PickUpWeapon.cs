using UnityEngine;

/// <summary>
/// An item lying in the world. While it is there, it is among the match's pickups.
/// </summary>
public class PickUpWeapon : MonoBehaviour
{
    public int weaponID = -1;

    void OnEnable()
    {
        IngameManager.instance.PickUpWeapons.Add(transform);
    }

    void OnDisable()
    {
        IngameManager.instance.PickUpWeapons.Remove(transform);
    }
}
