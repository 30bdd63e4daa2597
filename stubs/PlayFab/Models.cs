// Stand-in for the PlayFab SDK's models: the requests and results that the game sends and reads.
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.SharedModels
{
    public class PlayFabRequestCommon { }

    public class PlayFabResultCommon { }
}

namespace PlayFab.ClientModels
{
    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetPlayerProfile;
    }

    public class LoginWithAndroidDeviceIDRequest : PlayFabRequestCommon
    {
        public string TitleId, AndroidDeviceId, OS, AndroidDevice;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
        public bool? CreateAccount;
    }

    public class PlayerProfileModel
    {
        public string DisplayName;
    }

    public class GetPlayerCombinedInfoResultPayload
    {
        public PlayerProfileModel PlayerProfile;
    }

    public class LoginResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class UpdateUserTitleDisplayNameRequest : PlayFabRequestCommon
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameResult : PlayFabResultCommon { }

    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
    }

    public class UpdatePlayerStatisticsRequest : PlayFabRequestCommon
    {
        public List<StatisticUpdate> Statistics;
    }

    public class UpdatePlayerStatisticsResult : PlayFabResultCommon { }

    /// <summary>
    /// The SDK's request also has StartPosition, the rank to start from; without it here, every
    /// leaderboard read starts at the top.
    /// </summary>
    public class GetLeaderboardRequest : PlayFabRequestCommon
    {
        public string StatisticName;
        public int? MaxResultsCount;
    }

    public class PlayerLeaderboardEntry
    {
        public string PlayFabId, DisplayName;
        public int StatValue, Position;
    }

    public class GetLeaderboardResult : PlayFabResultCommon
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }
}
