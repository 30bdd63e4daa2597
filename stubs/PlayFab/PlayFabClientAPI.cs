// Stand-in for the PlayFab SDK's client API and its backend: not the service, but an in-process
// store that computes every answer from what it was sent. Answers arrive on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    /// <summary>
    /// Only the message is kept here; the SDK's error also carries an Error code, the HTTP code and
    /// error details.
    /// </summary>
    public class PlayFabError
    {
        public string ErrorMessage;

        public string GenerateErrorReport() { return "PlayFab error: " + ErrorMessage; }
    }

    /// <summary>The backend, in process: accounts by Android device id, with their statistics.</summary>
    public static class PlayFabServer
    {
        public class Account
        {
            public string DeviceId, PlayFabId, DisplayName;
            public readonly Dictionary<string, int> Statistics = new Dictionary<string, int>();
        }

        public static readonly List<Account> accounts = new List<Account>();
        /// <summary>Host settings: every call fails as with no network, or gets no answer at all.</summary>
        public static bool noNetwork, noAnswer;
        internal static Account session;

        public static void Reset()
        {
            accounts.Clear();
            noNetwork = noAnswer = false;
            session = null;
        }

        public static Account AddAccount(string deviceId, string displayName = null)
        {
            // Ids here are eight hex digits made from the number of accounts so far; PlayFab's own
            // player ids have sixteen.
            var account = new Account { DeviceId = deviceId, DisplayName = displayName, PlayFabId = (0x3F1A0000 + accounts.Count * 7919).ToString("X8") };
            accounts.Add(account);
            return account;
        }
    }

    public static class PlayFabClientAPI
    {
        /// <summary>Sends the request: the answer is worked out and delivered on the next frame.</summary>
        static void Send<TResult>(Func<object> answer, Action<TResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (PlayFabServer.noAnswer)
            {
                return;
            }
            bool noNetwork = PlayFabServer.noNetwork;
            Engine.later.Add(() =>
            {
                object reply = noNetwork ? new PlayFabError { ErrorMessage = "Cannot resolve destination host" } : answer();
                if (reply is PlayFabError error) errorCallback?.Invoke(error);
                else resultCallback?.Invoke((TResult)reply);
            });
        }

        /// <summary>
        /// A call made before login fails here through the error callback on the next frame; the
        /// SDK instead throws a PlayFabException at the call itself.
        /// </summary>
        static object LoggedIn(Func<PlayFabServer.Account, object> answer)
        {
            return PlayFabServer.session == null ? new PlayFabError { ErrorMessage = "Must be logged in to call this method" } : answer(PlayFabServer.session);
        }

        public static bool IsClientLoggedIn() { return PlayFabServer.session != null; }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                PlayFabServer.Account account = PlayFabServer.accounts.FirstOrDefault(a => a.DeviceId == request.AndroidDeviceId);
                if (account == null && request.CreateAccount != true)
                {
                    return new PlayFabError { ErrorMessage = "User not found" };
                }
                PlayFabServer.session = account = account ?? PlayFabServer.AddAccount(request.AndroidDeviceId);
                var profile = request.InfoRequestParameters?.GetPlayerProfile == true ? new PlayerProfileModel { DisplayName = account.DisplayName } : null;
                return new LoginResult { PlayFabId = account.PlayFabId, InfoResultPayload = new GetPlayerCombinedInfoResultPayload { PlayerProfile = profile } };
            }, resultCallback, errorCallback);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() => LoggedIn(account =>
            {
                // Only the length is checked here; the service also refuses a display name that
                // another player of the title already uses.
                if (request.DisplayName == null || request.DisplayName.Length < 3 || request.DisplayName.Length > 25)
                {
                    return new PlayFabError { ErrorMessage = "Display names have 3 to 25 characters." };
                }
                account.DisplayName = request.DisplayName;
                return new UpdateUserTitleDisplayNameResult();
            }), resultCallback, errorCallback);
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() => LoggedIn(account =>
            {
                foreach (StatisticUpdate update in request.Statistics)
                {
                    account.Statistics[update.StatisticName] = update.Value;
                }
                return new UpdatePlayerStatisticsResult();
            }), resultCallback, errorCallback);
        }

        /// <summary>The accounts with that statistic, highest first, Position counted from 0.</summary>
        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() => LoggedIn(account => new GetLeaderboardResult
            {
                Leaderboard = PlayFabServer.accounts.Where(a => a.Statistics.ContainsKey(request.StatisticName))
                    .OrderByDescending(a => a.Statistics[request.StatisticName]).Take(request.MaxResultsCount ?? 10)
                    .Select((a, i) => new PlayerLeaderboardEntry { PlayFabId = a.PlayFabId, DisplayName = a.DisplayName, StatValue = a.Statistics[request.StatisticName], Position = i })
                    .ToList()
            }), resultCallback, errorCallback);
        }
    }
}
