/*
 * Loads a leaderboard through PlayFabManager and renders it as three text columns of rank with
 * name, score, and underline. SetState requests the board named by Names[state], shows Loading and
 * highlights the matching button. GetScore serves both as the success callback and as a direct
 * redraw from cached data. Lobby instances read the cached top-10 list and others the top-100
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;


public class LeaderSpawn : MonoBehaviour {

    public GameObject item;

    public GameObject Loading;

    private string code = string.Empty;
    
    public string privateCode = string.Empty;
    public string publicCode = string.Empty;

    int totalScore = 0;
    public static LeaderSpawn instatiate;

    public string[] Names = new string[] {
        "online weekly"
    };

    [SerializeField]
    GameObject[] Buttons;
    [SerializeField]
    bool isLobby;

    
    [SerializeField]
    int state;
    Transform itemT;
    bool valt;
	/// <summary>
	/// Outside the lobby, the board is re-requested on re-enable only when PlayFabManager reports
	/// changed player data; the first show is handled by Start.
	/// </summary>
	private void OnEnable()
	{
        instatiate = this;
        if (!isLobby &&PlayFabManager.instatiate!=null && PlayFabManager.instatiate.PlayerDataChanged)
        {
            SetState(state);
        }

    }


    /// <summary>
    /// id must index Names, and Buttons when any exist. Without a PlayFabManager nothing happens.
    /// </summary>
    public void SetState(int id)
    {
        if(PlayFabManager.instatiate == null)
        {
            return;
        }
        state = id;

        // Resetting valt lets the next GetScore hide Loading once.
        valt = false;
        Loading.SetActive(true);
        Loading.GetComponentInChildren<Text>().text = "Loading...";
        
        
    
        item.gameObject.SetActive(false);
        PlayFabManager.instatiate.GetPlayerLeaderboard(Names[state],isLobby,GetScore, Error);

     

        if (Buttons.Length > 0)
        {
            foreach (GameObject go in Buttons)
            {
                go.GetComponent<Outline>().enabled = false;
            }
            Buttons[state].GetComponent<Outline>().enabled = true;
        }
    }
    private void Start()
    {
        if (isLobby)
        {
            // The lobby reuses the cached top-10 data unless it is empty or player data changed.
            if (PlayFabManager.instatiate.currentTop10LB.Count <= 0 || PlayFabManager.instatiate.PlayerDataChanged)
            {
                SetState(state);
            }
            else
            {
                GetScore();
            }
        }
        else
        {
            SetState(state);
        }

    }

    void Error(PlayFabError error)
    {
        Loading.GetComponentInChildren<Text>().text = "Upps.. Failed to load!";

        // Only this exact message gets the connection hint before the popup.
        if ("Cannot resolve destination host" == error.ErrorMessage)
        {
            error.ErrorMessage += "\nPlease check your internet connection!";
        }
        ErrorPopUp.Show(error.ErrorMessage);
    }

    string playerName;
    public void GetScore() {
        
        PlayFabManager playFabManager = PlayFabManager.instatiate;
        List<PlayerLeaderboardEntry> lb;
        if (isLobby)
        {
            lb = playFabManager.currentTop10LB;
        }
        else
        {
            lb = playFabManager.currentTop100LB;
        }
        // An empty list leaves Loading visible with a no-data message.
        if (lb.Count > 0)
        {
            if (!valt)
            {
                Loading.SetActive( false);
                valt = true;
            }
            itemT = item.transform;
            item.gameObject.SetActive(true);

            System.Text.StringBuilder userstringBuilder = new System.Text.StringBuilder();
            System.Text.StringBuilder pointstringBuilder = new System.Text.StringBuilder();
            System.Text.StringBuilder linestringBuilder = new System.Text.StringBuilder();
            foreach (PlayerLeaderboardEntry entry in lb)
            {
                Debug.Log((entry.Position + 1) + ", " + (string.IsNullOrEmpty(entry.DisplayName) ? entry.PlayFabId : entry.DisplayName) + ", " + entry.StatValue);
                // Players without a display name get a stable label from the sum of their id's
                // character codes mod 10000; for example, "AB" gives 65 + 66 = 131, which becomes
                // "Player 131".
                if (string.IsNullOrEmpty(entry.DisplayName))
                {
                    int n = 0;
                    foreach (char c in entry.PlayFabId)
                    {
                        n += c;
                    }
                    n %= 10000;
                    playerName = "Player " + (n);
                }
                else
                {
                    playerName = entry.DisplayName;
                }

                // Position is zero-based, so position 0 is shown as rank 1.
                userstringBuilder.Append(entry.Position + 1);
                userstringBuilder.Append(" ");
                userstringBuilder.Append(playerName);
                userstringBuilder.Append("\n");


                pointstringBuilder.Append(entry.StatValue);
                pointstringBuilder.Append("\n");
                // Each entry adds one underscore line so the third column stays aligned row by row
                // with the others.
                linestringBuilder.Append("_\n");
            }
            itemT.GetChild(0).GetComponent<Text>().text = userstringBuilder.ToString();
            itemT.GetChild(1).GetComponent<Text>().text = pointstringBuilder.ToString();
            itemT.GetChild(2).GetComponent<Text>().text = linestringBuilder.ToString();
            Vector2 sizeDelta = itemT.GetComponent<RectTransform>().sizeDelta;
            // The item height follows the name column's preferred height, so all rows fit.
            sizeDelta.y = itemT.GetChild(0).GetComponent<Text>().preferredHeight;
            itemT.GetComponent<RectTransform>().sizeDelta = sizeDelta;
        }
        else
        {
            Loading.GetComponentInChildren<Text>().text = "No data available!";
        }
    }
}
