/*
 * Opens the configured url from a button and counts presses in the SaveSystem key Insta. With a
 * count of 0, the button returns after two seconds and the follow-up panel opens. With a higher
 * count, the reward is paid after two seconds and the button is destroyed. Awake removes the
 * button outright once the count exceeds 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;

public class InstagramLike : MonoBehaviour {
    [SerializeField]
    string url;
    [SerializeField]
    int reward=50;
    /// <summary>
    /// Reset per instance, so it marks the first press of each new object.
    /// </summary>
    bool added = false;

    [SerializeField]
    GameObject InstaPanel;

    void Awake()
    {
        if (SaveSystem.GetInt("Insta") > 1)
        {
            Destroy(gameObject);
        }
    }
    public void PressInstagram()
    {
        if (!added)
        {
            added = true;
        }
        if (SaveSystem.GetInt("Insta") > 0)
        {
            Application.OpenURL(url);
            // The button stays non-interactable during the wait, so repeated taps cannot start
            // extra coroutines.
            GetComponent<Button>().interactable = false;
            StartCoroutine(Wait2());
        }
        else
        {
            Application.OpenURL(url);
            GetComponent<Button>().interactable = false;
            StartCoroutine(Wait());
        }
    }
	IEnumerator Wait () {
        yield return new WaitForSeconds(2f);
        // Example: the first press moves Insta from 0 to 1. The next press moves it to 2 and pays
        // the reward, and later Awake calls destroy the button.
        SaveSystem.SetInt("Insta", SaveSystem.GetInt("Insta") + 1);
        this.GetComponent<Button>().interactable = true;
        InstaPanel.SetActive(true);
    }

    IEnumerator Wait2()
    {
        yield return new WaitForSeconds(2f);

        SaveSystem.SetInt("Insta", SaveSystem.GetInt("Insta") + 1);
        MoneyPanelScript.AddMoney(reward,0);

        Destroy(gameObject);
        
    }
}
