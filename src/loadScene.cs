using UnityEngine;
using UnityEngine.SceneManagement;
public class loadScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Goes through Photon so that other clients can load the same level.
        PhotonNetwork.LoadLevel("Western");
	}

}
