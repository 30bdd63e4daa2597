/*
 * Keeps one persistent PlayFab client session for the game: logs in by Android device ID, derives
 * a display name, and uploads record statistics, fetches leaderboards and renames the player.
 * Requests made while logged out, or after a timeout, are parked in fixed per-kind slots of
 * SuccessEvent and FailEvent, run by Login's callbacks, then cleared. Every request shares one
 * CTimeout coroutine; if no reply arrives within four seconds, Relogin is set and the same call is
 * repeated, which routes it through a fresh login.
 */
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Events;

public class PlayFabManager : MonoBehaviour
{
    /// <summary>
    /// The surviving instance; duplicates created on scene reloads forward work to it.
    /// </summary>
    public static PlayFabManager instatiate;
    public bool PlayerDataChanged = false;
    Coroutine CTimeout;
    bool Relogin = false;
    public List<PlayerLeaderboardEntry> currentTop100LB = new List<PlayerLeaderboardEntry>();
    public List<PlayerLeaderboardEntry> currentTop10LB = new List<PlayerLeaderboardEntry>();

    /// <summary>
    /// Slot 0 holds a pending display-name retry, slot 1 a leaderboard retry, slot 2 a statistics
    /// retry; a new call of the same kind overwrites its slot.
    /// </summary>
    private System.Action[] SuccessEvent = new System.Action[3];
    private System.Action<PlayFabError>[] FailEvent = new System.Action<PlayFabError>[3];

    void Awake()
    {
        // Set before any Start, so that scripts reading it in their own Start find it.
        if (instatiate == null)
        {
            instatiate = this;
        }
    }

    public void Start()
    {
        // A duplicate still triggers a sync check through the surviving instance before destroying
        // itself.
        if(instatiate != this)
        {
            CheckSync();
            Destroy(gameObject);
            return;
        }

        instatiate = this;
        DontDestroyOnLoad(gameObject);
        Login();
    }

    public void CheckSync()
    {
        // A missing sync key reads as -2000, so unless the saved record is also -2000, a record
        // never uploaded counts as out of sync.
        if (PlayerPrefs.GetInt("sync_multirecord", -2000) != SaveSystem.GetInt("multirecord", 0) || PlayerPrefs.GetInt("sync_offlinerecord", -2000) != SaveSystem.GetInt("offlinerecord", 0))
        {
            instatiate.UpdatePlayerStatistics();
        }
    }

    public void Login()
    {
        // Cleared here so that retried calls made after this login take the normal request path
        // instead of logging in again.
        Relogin = false;

        if (string.IsNullOrEmpty(PlayFabSettings.TitleId))
        {
            // Fallback title ID, used only when none is configured.
            PlayFabSettings.TitleId = "C100";
        }

        var infoRequest = new GetPlayerCombinedInfoRequestParams();
        infoRequest.GetPlayerProfile = true;
        var request = new LoginWithAndroidDeviceIDRequest { TitleId = PlayFabSettings.TitleId, AndroidDeviceId = SystemInfo.deviceUniqueIdentifier, OS = SystemInfo.operatingSystem, AndroidDevice = SystemInfo.deviceModel, InfoRequestParameters = infoRequest, CreateAccount = true };
        PlayFabClientAPI.LoginWithAndroidDeviceID(request, OnLoginSuccess, OnLoginFailure);
    }

    private void OnLoginSuccess(LoginResult result)
    { 
        CheckSync();
        StopTimeOut();
        PlayerPrefs.SetString("PlayFabId", result.PlayFabId);

        var profile = result.InfoResultPayload.PlayerProfile;
        if (profile != null && !string.IsNullOrEmpty(profile.DisplayName))
        {
            PlayerPrefs.SetString("yourname", profile.DisplayName);
        }
        else
        {
            // Fallback name from the sum of the ID's character codes, kept below 10000: an ID "AB"
            // gives 65 + 66 = 131, so "Player 131".
            int num = 0;
            foreach(char i in result.PlayFabId)
            {
                num += i;
            }
            num %= 10000;
            PlayerPrefs.SetString("yourname", "Player "+num);
        }

        Debug.Log("Playfab Logined");
        // Pending retries run once; each may start its own request and timeout.
        for(int i = 0; i < SuccessEvent.Length; i++)
        {
            if (SuccessEvent[i] != null)
            {
                SuccessEvent[i].Invoke();
                SuccessEvent[i] = null;
            }
        }
        // Failure handlers from the same parked calls are dropped, since their calls are now
        // retried.
        for (int i = 0; i < FailEvent.Length; i++)
        {
            FailEvent[i] = null;
        }

        // Refreshes a name input field in the loaded scene, if any, so it shows the name just
        // stored.
        var inp = FindObjectOfType<InputFieldName>();
        if (inp)
        {
            inp.UpdateName();
        }
    }
    private void OnLoginFailure(PlayFabError error)
    {
        Debug.LogError(error.ErrorMessage);
        Debug.LogError(error.GenerateErrorReport());
        StopTimeOut();

        // Each parked call reports this login error to its own handler, and its retry is
        // discarded.
        for (int i = 0; i < FailEvent.Length; i++)
        {
            if (FailEvent[i] != null)
            {
                FailEvent[i].Invoke(error);
                FailEvent[i] = null;
            }
        }
        for (int i = 0; i < SuccessEvent.Length; i++)
        {
            SuccessEvent[i] = null;
        }
    }

    public void UpdateDisplayName(string displayName, System.Action<UpdateUserTitleDisplayNameResult> callback = null, System.Action<PlayFabError> errorcallback = null)
    {
        // Names of zero to two characters are rejected without a request; the error is reported
        // only when errorcallback is given.
        if(displayName.Length <= 2)
        {
            if (errorcallback != null)
            {
                PlayFabError fb = new PlayFabError();
                fb.ErrorMessage = "Must be between 3 and 15 characters";
                errorcallback.Invoke(fb);
            }
            return;
        }
        // After a timeout Relogin is true, so the repeated call lands here and waits for a new
        // login before retrying.
        if(!PlayFabClientAPI.IsClientLoggedIn() || Relogin)
        {
            SuccessEvent[0] = () => UpdateDisplayName(displayName, callback, errorcallback);
            FailEvent[0] = errorcallback;
            Login();
            return;
        }
        var request = new UpdateUserTitleDisplayNameRequest
        {
            DisplayName = displayName,
        };
        PlayFabClientAPI.UpdateUserTitleDisplayName(request, (result) =>
        {
            StopTimeOut();
            if (callback != null)
            {
                callback.Invoke(result);
            }
            PlayerDataChanged = true;
        }, (error) =>
        {
            StopTimeOut();
            if (errorcallback != null)
            {
                errorcallback.Invoke(error);
            }
        });
        // Only one timeout runs at a time; starting this one cancels any earlier pending timeout,
        // and a reply to any request stops whichever is current.
        StopTimeOut();
        CTimeout = StartCoroutine(TimeOut(delegate { UpdateDisplayName(displayName, callback, errorcallback); }));
    }

    public void GetPlayerLeaderboard(string stat, bool isLobby, UnityAction callback = null, System.Action<PlayFabError> errorcallback = null)
    {
        if (!PlayFabClientAPI.IsClientLoggedIn() || Relogin)
        {
            SuccessEvent[1] = () => GetPlayerLeaderboard(stat, isLobby, callback, errorcallback);
            FailEvent[1] = errorcallback;
            Login();
            return;
        }

        var request = new GetLeaderboardRequest();
        if (isLobby)
        {
            // Lobby requests fetch 13 entries into currentTop10LB; others fetch 100 into
            // currentTop100LB.
            request.MaxResultsCount = 13;
        }else
        {
            request.MaxResultsCount = 100;
        }
        request.StatisticName = stat;
        PlayFabClientAPI.GetLeaderboard(request,
        (result) =>
        {
            StopTimeOut();
            if (isLobby)
            {
                currentTop10LB = result.Leaderboard;
            }
            else
            {
                currentTop100LB = result.Leaderboard;
            }

            if (callback != null)
            {
                callback.Invoke();
            }
        }, (error) =>
        {
            StopTimeOut();
            if (errorcallback != null)
            {
                errorcallback.Invoke(error);
            }
        });
        StopTimeOut();
        CTimeout = StartCoroutine(TimeOut(delegate { GetPlayerLeaderboard(stat, isLobby, callback, errorcallback); }));
    }

    IEnumerator TimeOut(System.Action callback)
    {
        // Four seconds without a reply counts as a timeout.
        yield return new WaitForSeconds(4);
        Relogin = true;
        callback.Invoke();
    }

    void StopTimeOut()
    {
        if (CTimeout != null)
        {
            StopCoroutine(CTimeout);
            CTimeout = null;
        }
    }
    public void UpdatePlayerStatistics()
    {
        if (!PlayFabClientAPI.IsClientLoggedIn() || Relogin)
        {
            // No failure handler is parked for this slot; if the login fails, this retry is simply
            // dropped.
            SuccessEvent[2] = UpdatePlayerStatistics;
            Login();
            return;
        }
        var request = new UpdatePlayerStatisticsRequest
        {
            // request.Statistics is a list, so multiple StatisticUpdate objects can be defined if required.
            Statistics = new List<StatisticUpdate> {
            new StatisticUpdate { StatisticName = "online weekly", Value = SaveSystem.GetInt("multirecord", 0) },
            new StatisticUpdate { StatisticName = "online alltime", Value = SaveSystem.GetInt("multirecord", 0) },
            new StatisticUpdate { StatisticName = "offline weekly", Value = SaveSystem.GetInt("offlinerecord", 0) },
            new StatisticUpdate { StatisticName = "offline monthly", Value = SaveSystem.GetInt("offlinerecord", 0) },
            }
        };
        PlayFabClientAPI.UpdatePlayerStatistics(request, (result) =>
        {
            StopTimeOut();
            // The sent values are marked as synced only once the upload succeeds. CheckSync
            // compares against these.
            PlayerPrefs.SetInt("sync_multirecord", request.Statistics[0].Value);
            // Index 0 holds the multirecord value and index 2 the offlinerecord value, matching
            // the keys CheckSync reads.
            PlayerPrefs.SetInt("sync_offlinerecord", request.Statistics[2].Value);
            Debug.Log("Complete");
            PlayerDataChanged = true;
        }, (error) => {
            StopTimeOut();
            Debug.LogError(error.GenerateErrorReport());
        });
        StopTimeOut();
        // A timed-out upload repeats itself through a new login, with no limit on attempts.
        CTimeout = StartCoroutine(TimeOut(UpdatePlayerStatistics));
    }
}
