using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's error popup: its panel opens with the message.
/// </summary>
public class ErrorPopUp : MonoBehaviour
{
    [SerializeField]
    GameObject panel;
    [SerializeField]
    Text text;

    public static void Show(string message)
    {
        ErrorPopUp popUp = FindObjectOfType<ErrorPopUp>();
        popUp.panel.SetActive(true);
        popUp.text.text = message;
    }
}
