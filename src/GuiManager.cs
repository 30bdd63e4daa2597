using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match's HUD: the buttons, the notices, the hit marker and the end screen.
/// </summary>
public class GuiManager : MonoBehaviour
{
    public static GuiManager instance;

    public InventoryGui inventoryGui;
    public GameObject ResetButton;
    public GameObject MenuButton;
    public GameObject EndRevival;
    [SerializeField]
    GameObject EndScreen;
    [SerializeField]
    Text KilledText;
    [SerializeField]
    Text WinnerText;
    [SerializeField]
    Transform Hitmarker;

    void Awake()
    {
        instance = this;
    }

    public void ShowEndScreen()
    {
        EndScreen.SetActive(true);
    }

    /// <summary>
    /// Puts the kill cam away and brings the end screen back.
    /// </summary>
    public void EndScreenHider()
    {
        IngameManager.instance.KillCamOff();
        ShowEndScreen();
    }

    public void ShowKilled(string name)
    {
        StartCoroutine(Notice(KilledText.gameObject));
        KilledText.text = "You killed " + name.Substring(name.IndexOf(")") + 1);
    }

    public void ShowWinner(string name)
    {
        WinnerText.gameObject.SetActive(true);
        WinnerText.text = name.Substring(name.IndexOf(")") + 1) + " won!";
    }

    /// <summary>
    /// Turns the marker toward the attacker, as seen from the local player.
    /// </summary>
    public void ShowHitmarker(Transform attacker)
    {
        Vector3 direction = IngameManager.myPlayer.InverseTransformDirection(attacker.position - IngameManager.myPlayer.position);
        Hitmarker.localEulerAngles = new Vector3(0, 0, -Mathf.Atan2(direction.x, direction.z) * 180 / Mathf.PI);
        StartCoroutine(Notice(Hitmarker.gameObject));
    }

    IEnumerator Notice(GameObject notice)
    {
        notice.SetActive(true);
        yield return new WaitForSeconds(2);
        notice.SetActive(false);
    }
}
