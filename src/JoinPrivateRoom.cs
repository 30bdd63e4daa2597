/*
 * Joins a Photon room by a code the player types, remembering the last code in PlayerPrefs and
 * showing failure text in NotExisit.
 */
using UnityEngine;
using UnityEngine.UI;

public class JoinPrivateRoom : MonoBehaviour {

    [SerializeField]
    InputField inputField;
    [SerializeField]
    Text NotExisit;
	void Start () {
        inputField.text = PlayerPrefs.GetString("JoinPriv");
	}
    public void Join()
    {
        PlayerPrefs.SetString("JoinPriv", inputField.text);
        // The code is upper-cased before joining. A false return means the request was not sent;
        // server-side refusals arrive later in OnPhotonJoinRoomFailed.
        if (PhotonNetwork.JoinRoom(inputField.text.ToUpper()))
        {
        }
        else
        {
            this.NotExisit.gameObject.SetActive(true);
            this.NotExisit.text = "Join room failed.";
        }
    }
    public void OnPhotonJoinRoomFailed(object[] cause)
    {
        this.NotExisit.gameObject.SetActive(true);
        // cause[1] carries the server's message; one known message is reworded before display.
        string error = cause[1].ToString();
        if (error == "Game does not exist")
        {
            error = "Room does not exist";
        }

        this.NotExisit.text = error;
    }
}
