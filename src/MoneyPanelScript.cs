using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lobby's money panel. Rewards are saved at once and shown after their delay.
/// </summary>
public class MoneyPanelScript : MonoBehaviour
{
    [SerializeField]
    Text text;

    void Start()
    {
        text.text = SaveSystem.GetInt("Money").ToString();
    }

    public static void AddMoney(int amount, float delay)
    {
        SaveSystem.SetInt("Money", SaveSystem.GetInt("Money") + amount);
        MoneyPanelScript panel = FindObjectOfType<MoneyPanelScript>();
        if (panel)
        {
            panel.StartCoroutine(panel.Show(delay));
        }
    }

    IEnumerator Show(float delay)
    {
        yield return new WaitForSeconds(delay);
        Start();
    }
}
