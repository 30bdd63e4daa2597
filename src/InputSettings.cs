/*
 * Shows one of two object groups depending on the stored TapMode setting; Awake registers the
 * static instance and applies the setting, and SetTapMode saves a choice and reapplies it.
 */
using UnityEngine;
using UnityEngine.UI;
using CoverShooter;
public class InputSettings : MonoBehaviour {
    public static InputSettings instantiate;

    public GameObject AskTapMode;

    public GameObject[] TapModeShow;
    public GameObject[] NoTapModeShow;
    public GameObject TutorialImage;
    private void Awake()
    {
        instantiate = this;
        CheckMode();
    }
    public void CheckMode()
    {
        // The static TapMode is true only when the stored value is 0, so a missing key, defaulting
        // to 1, gives false.
        TapMode = PlayerPrefs.GetInt("TapMode", 1) == 0;
        if (TapMode)
        {
            foreach (GameObject go in TapModeShow)
                go.SetActive(true);
            foreach (GameObject go in NoTapModeShow)
                go.SetActive(false);
        }
        else
        {
            foreach (GameObject go in TapModeShow)
                go.SetActive(false);
            foreach (GameObject go in NoTapModeShow)
                go.SetActive(true);
        }
    }
	/// <summary>
	/// Marks AskedTapMode, stores the choice, shows the tutorial image, then calls CheckMode so the
	/// groups follow the new value at once.
	/// </summary>
	public void SetTapMode(bool _tapMode)
    {
        PlayerPrefs.SetInt("AskedTapMode", 1);
        if (_tapMode)
        {
            
            PlayerPrefs.SetInt("TapMode", 1);
            
        }
        else
        {
            PlayerPrefs.SetInt("TapMode", 0);
        }
        TutorialImage.SetActive(true);
        CheckMode();
    }

    
    public static bool TapMode;
}
