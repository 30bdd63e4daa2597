/*
 * Shows and edits the player's display name. On start it creates a random ID and name in
 * PlayerPrefs if no name is stored, then fills the InputField. When editing ends, the name goes to
 * PlayFabManager and is saved locally only on success; on failure the field reverts and an error
 * popup appears.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using PlayFab;
using PlayFab.ClientModels;

public class InputFieldName : MonoBehaviour {

    InputField inf;
	// Use this for initialization
	void Start () {
        UpdateName();
	}
	
	public void UpdateName()
    {
        Debug.LogError("dew"+PlayerPrefs.HasKey("yourname"));
        if (!PlayerPrefs.HasKey("yourname"))
        {
           
            // Integer Random.Range excludes the top value, so the ID falls in 1000–9998 and the
            // name suffix in 1–9998.
            PlayerPrefs.SetString("yourID", Random.Range(1000, 9999).ToString());
            
            PlayerPrefs.SetString("yourname","Player" + Random.Range(1, 9999));

        }
        // OnEndEdit reads inf, so UpdateName must have run before the first edit ends.
        inf = GetComponent<InputField>();
        inf.text = PlayerPrefs.GetString("yourname");
    }

    public void OnValueChanged(string s)
    {
    }

    public void OnEndEdit(string s)
    {
        string name = inf.text;
        PlayFabManager.instatiate.UpdateDisplayName(name, result =>
        {
            PlayerPrefs.SetString("yourname", name);
            // The callback can arrive after this object is destroyed; Unity's boolean check on inf
            // skips the field then.
            if (inf)
            {
                inf.text = name;
            }
        }, error =>
        {
            if (inf)
            {
                inf.text = PlayerPrefs.GetString("yourname");
            }

            // Only this exact message gets the connection hint appended before it is shown.
            if ("Cannot resolve destination host" == error.ErrorMessage)
            {
                error.ErrorMessage += "\nPlease check your internet connection!";
            }
            ErrorPopUp.Show(error.ErrorMessage);
        });
    }
}
