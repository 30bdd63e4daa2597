using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The local player's ammo: rounds in the clip and in all.
/// </summary>
public class AmmoGui : MonoBehaviour
{
    static AmmoGui instance;
    [SerializeField]
    GameObject panel;
    [SerializeField]
    Text text;

    void Awake()
    {
        instance = this;
    }

    public static void Show()
    {
        instance.panel.SetActive(true);
    }

    public static void Set(int clip, int all)
    {
        instance.text.text = clip + " / " + all;
    }
}
