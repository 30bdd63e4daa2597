/*
 * Binds an InputField to one integer PlayerPrefs key: Start shows the stored value or
 * DefaultValue, and each parsable change is clamped, written back if clamped, and saved.
 */
using UnityEngine;
using UnityEngine.UI;
using CoverShooter;
public class InputFieldPlayerPrefs : MonoBehaviour {

    public string PlayerPrefname;

    public int DefaultValue;
 

    /// <summary>
    /// -1 turns a limit off, so -1 itself cannot serve as a bound.
    /// </summary>
    public int limitUp = -1;
    public int limitDown = -1;
    // Use this for initialization
    void Start () {
        GetComponent<InputField>().text = PlayerPrefs.GetInt(PlayerPrefname, DefaultValue).ToString();
    }
	
	public void ValueChanged(string s)
    {
        int value;
        // Text that does not parse as int, including an empty field, saves nothing.
        if (int.TryParse(s, out value))
        {
            // Example: with limitUp 10, typing 25 rewrites the field to 10 and saves 10.
            if (limitUp != -1 && limitUp < value)
            {
                value = limitUp;
                GetComponent<InputField>().text = value.ToString();
            }
            if (limitDown != -1 && limitDown > value)
            {
                value = limitDown;
                GetComponent<InputField>().text = value.ToString();
            }


            PlayerPrefs.SetInt(PlayerPrefname, value);
           // This key also updates ThirdPersonInput's horizontal rotate speed at once, without
           // waiting for a reload.
           if (PlayerPrefname == "camerasens2")
            {
                ThirdPersonInput.HorizontalRotateSpeed = value;
            }
           

        }
    }
}
