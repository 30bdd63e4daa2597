/*
 * Shows and toggles the saved tap-mode setting, where a stored 0 means "Tap Anywhere".
 */
using UnityEngine;
using UnityEngine.UI;

public class TapModeMenu : MonoBehaviour {

	public Text text;

	bool TapMode;

	// Use this for initialization
	void Start () {
		// An unset key reads as 1, so the default label is "Dedicated Button".
		TapMode = PlayerPrefs.GetInt("TapMode", 1) == 0;
		if(TapMode) {
			text.text = "Tap Anywhere";
		}
		else {
			text.text = "Dedicated Button";
		}
	}

	public void Press() {
		PlayerPrefs.SetInt ("AskedTapMode", 1);
		if (!TapMode) {
			PlayerPrefs.SetInt ("TapMode", 0);
		} else {
			PlayerPrefs.SetInt ("TapMode", 1);
		}
		// Re-running Start reloads the setting just written and refreshes the label.
		Start ();
	}

}
