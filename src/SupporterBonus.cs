using UnityEngine;

/// <summary>
/// The lobby's supporter-bonus entry, shown until the bonus has been claimed.
/// </summary>
public class SupporterBonus : MonoBehaviour
{
    [SerializeField]
    GameObject entry;

    public void OnEnable()
    {
        entry.SetActive(PlayerPrefs.GetInt("supported") != 1);
    }
}
