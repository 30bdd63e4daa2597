/*
 * Pause-menu actions: reset loads the scene named Reset, and leave stores 0 under showAds, shows a
 * default ad, then leaves the Photon room, disconnects and loads level 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
public class IngameMenu : MonoBehaviour {
    public void PressReset()
    {
        SceneManager.LoadScene("Reset");
    }
    public void PressLeave()
    {
        PlayerPrefs.SetInt("showAds", 0);
        UnityAds.ShowDefaultAd();
        PhotonNetwork.LeaveRoom(true);
        PhotonNetwork.Disconnect();
        PhotonNetwork.LoadLevel(0);
    }
  
    /// <summary>
    /// OnEnable and OnDisable together keep the camera crosshair hidden exactly while this menu
    /// object is active.
    /// </summary>
    private void OnEnable()
    {
        IngameManager.instance.Camera.IsCrosshairEnabled = false;
    
    }
    private void OnDisable()
    {
        IngameManager.instance.Camera.IsCrosshairEnabled = true;
     
    }
}
