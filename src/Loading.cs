/*
 * Waits two seconds after start, then loads the scene named in loadname through SceneManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class Loading : MonoBehaviour {

	public string loadname;
	// Use this for initialization
	void Start () {
        StartCoroutine(wait());
	}
	
	IEnumerator wait () {
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene(loadname);
	}
}
