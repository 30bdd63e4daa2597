using UnityEngine;

/// <summary>
/// Keeps the online session across scene loads; a second one, from a reloaded lobby, removes itself.
/// </summary>
public class PlayerNetwork : MonoBehaviour
{
    public static PlayerNetwork Instance;

    void Awake()
    {
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
