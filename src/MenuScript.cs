using UnityEngine;

/// <summary>
/// The lobby's menu. Disconnected tells it that the last match lost its connection.
/// </summary>
public class MenuScript : MonoBehaviour
{
    public static bool Disconnected;
}
