/*
 * Tests for sign-in, renaming and leaderboards against the PlayFabServer stub, whose accounts list
 * and noNetwork and noAnswer switches decide each reply. Me picks the account for this device,
 * Popup reads the error popup's text only while its panel is shown, and Rows reads one column of a
 * LeaderSpawn board. Most tests run 0.2 s after loading so the sign-in reply has arrived.
 */
using System.Linq;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayFabTests : SceneTest
{
    /// <summary>
    /// Returns null when no account has this device's ID, so it is read only after sign-in has
    /// created the account.
    /// </summary>
    static PlayFabServer.Account Me { get { return PlayFabServer.accounts.FirstOrDefault(a => a.DeviceId == SystemInfo.deviceUniqueIdentifier); } }

    static string Popup()
    {
        ErrorPopUp popUp = Find<ErrorPopUp>();
        // null means the panel is hidden, so a test can tell no popup apart from an empty one.
        return Get<GameObject>(popUp, "panel").activeSelf ? Get<Text>(popUp, "text").text : null;
    }

    static Text Rows(LeaderSpawn board, int column)
    {
        return board.item.transform.GetChild(column).GetComponent<Text>();
    }

    [Fact]
    public void SignInMakesTheAccountNamesThePlayerAndUploadsTheRecords()
    {
        SaveSystem.SetInt("offlinerecord", 9);
        Engine.Load("Lobby");
        PlayFabManager manager = Find<PlayFabManager>();
        Engine.Run(0.2f);
        Assert.Equal(Me.PlayFabId, PlayerPrefs.GetString("PlayFabId"));
        // The default name is "Player " plus the sum of the PlayFabId's character codes modulo
        // 10000.
        Assert.Equal("Player " + Me.PlayFabId.Sum(c => c) % 10000, PlayerPrefs.GetString("yourname"));
        // Sign-in uploads the stored offline record 9 to "offline monthly" and 0 to "online
        // weekly".
        Assert.Equal(9, Me.Statistics["offline monthly"]);
        Assert.Equal(0, Me.Statistics["online weekly"]);

        SaveSystem.SetInt("multirecord", 4);
        // With noNetwork the multirecord 4 is not uploaded; once the network returns a later lobby
        // load uploads it, and the original PlayFabManager survives both reloads as the only
        // instance.
        PlayFabServer.noNetwork = true;
        Engine.Load("Lobby");
        Engine.Run(0.2f);
        Assert.Equal(0, Me.Statistics["online alltime"]);
        PlayFabServer.noNetwork = false;
        Engine.Load("Lobby");
        Engine.Run(0.2f);
        Assert.Same(manager, PlayFabManager.instatiate);
        Assert.Single(Object.FindObjectsOfType<PlayFabManager>());
        Assert.Equal(4, Me.Statistics["online alltime"]);
    }

    [Fact]
    public void SignInTakesTheProfileName()
    {
        PlayFabServer.AddAccount(SystemInfo.deviceUniqueIdentifier, "Lasso");
        Engine.Load("Lobby");
        Engine.Run(0.2f);
        Assert.Equal("Lasso", PlayerPrefs.GetString("yourname"));
        Assert.Equal("Lasso", Find<InputFieldName>().GetComponent<InputField>().text);
    }

    [Fact]
    public void RenameWaitsForTheSignInAndIsStored()
    {
        Engine.Load("Lobby");
        Engine.Step();
        string id = PlayerPrefs.GetString("yourID");
        // yourID is a 4-character value set on the first step and left unchanged by renaming.
        Assert.Equal(4, id.Length);
        InputField field = Find<InputFieldName>().GetComponent<InputField>();
        field.text = "Buckaroo";
        // The rename is issued one step after loading and completes during the 0.2 s run, setting
        // the account's DisplayName, the local name and PlayerDataChanged.
        Find<InputFieldName>().OnEndEdit(field.text);
        Engine.Run(0.2f);
        Assert.Equal("Buckaroo", Me.DisplayName);
        Assert.Equal("Buckaroo", PlayerPrefs.GetString("yourname"));
        Assert.Equal(id, PlayerPrefs.GetString("yourID"));
        Assert.True(PlayFabManager.instatiate.PlayerDataChanged);
    }

    [Fact]
    public void RenameErrorsShowTheStoredNameAndThePopup()
    {
        Engine.Load("Lobby");
        Engine.Run(0.2f);
        InputFieldName name = Find<InputFieldName>();
        InputField field = name.GetComponent<InputField>();
        string stored = PlayerPrefs.GetString("yourname");

        // "Al" is shorter than the 3–15 character range, so the popup shows the length rule; a
        // network failure instead restores the stored name in both field and preference.
        field.text = "Al";
        name.OnEndEdit(field.text);
        Assert.Equal("Must be between 3 and 15 characters", Popup());

        PlayFabServer.noNetwork = true;
        field.text = "Buckaroo";
        name.OnEndEdit(field.text);
        Engine.Step();
        Assert.Equal("Cannot resolve destination host\nPlease check your internet connection!", Popup());
        Assert.Equal(stored, field.text);
        Assert.Equal(stored, PlayerPrefs.GetString("yourname"));
    }

    [Fact]
    public void LobbyBoardShowsThirteenRowsAndReusesThem()
    {
        Engine.Load("Lobby");
        Engine.Run(0.2f);
        LeaderSpawn board = Find<LeaderSpawn>();
        // Column 0 holds newline-separated rows of rank and name: 13 rows, the first "1 Sheriff"
        // and a nameless account shown by its generated "Player" name; column 1 starts with 49 and
        // 47, and column 2 holds one "_" line per row.
        string[] names = Rows(board, 0).text.TrimEnd('\n').Split('\n');
        Assert.Equal(13, names.Length);
        Assert.Equal("1 Sheriff", names[0]);
        PlayFabServer.Account nameless = PlayFabServer.accounts.Single(a => a.DeviceId == "rider-14");
        Assert.Contains("Player " + nameless.PlayFabId.Sum(c => c) % 10000, names[10]);
        Assert.StartsWith("49\n47\n", Rows(board, 1).text);
        Assert.Equal(13, Rows(board, 2).text.Split("_\n").Length - 1);
        // The item's height is set to the name column's preferred height, and the loading panel is
        // hidden once rows arrive.
        Assert.Equal(Rows(board, 0).preferredHeight, board.item.GetComponent<RectTransform>().sizeDelta.y);
        Assert.False(board.Loading.activeSelf);

        // With PlayerDataChanged false and the server not answering, a reload still shows "1
        // Sheriff" first after one step, so the earlier rows are reused.
        PlayFabManager.instatiate.PlayerDataChanged = false;
        PlayFabServer.noAnswer = true;
        Engine.Load("Lobby");
        Engine.Step();
        Assert.StartsWith("1 Sheriff\n", Rows(Find<LeaderSpawn>(), 0).text);
    }

    [Fact]
    public void MatchBoardPicksTheStatisticAndItsButton()
    {
        Engine.Load("Lobby");
        Engine.Run(0.2f);
        Engine.Load("Western");
        GuiManager.instance.ShowEndScreen();
        Engine.Run(0.2f);
        LeaderSpawn board = Find<LeaderSpawn>();
        // The end-screen board inside a match lists 16 rows.
        Assert.Equal(16, Rows(board, 0).text.TrimEnd('\n').Split('\n').Length);

        Me.Statistics.Remove("offline monthly");
        // SetState(3) outlines only the fourth button and shows "Loading..." until the reply; with
        // "offline monthly" removed first, that reply is empty and shows "No data available!".
        board.SetState(3);
        Assert.Equal("Loading...", board.Loading.GetComponentInChildren<Text>().text);
        Assert.Equal(new[] { false, false, false, true }, Get<GameObject[]>(board, "Buttons").Select(b => b.GetComponent<Outline>().enabled));
        Engine.Step();
        Assert.Equal("No data available!", board.Loading.GetComponentInChildren<Text>().text);

        // A network failure shows the failed-load text on the board and the connection-error
        // popup.
        PlayFabServer.noNetwork = true;
        board.SetState(0);
        Engine.Step();
        Assert.Equal("Upps.. Failed to load!", board.Loading.GetComponentInChildren<Text>().text);
        Assert.Equal("Cannot resolve destination host\nPlease check your internet connection!", Popup());
    }

    [Fact]
    public void UnansweredRequestSignsInAgainAfterFourSeconds()
    {
        Engine.Load("Lobby");
        Engine.Run(0.2f);
        int logins = Engine.log.Count(l => l == "Playfab Logined");
        PlayFabServer.noAnswer = true;
        bool answered = false;
        // The request is sent while noAnswer is set, so it stays unanswered: nothing arrives by
        // 3.9 s, but just after 4 s the manager signs in again and the callback runs, adding
        // exactly one "Playfab Logined" entry, and five more seconds add none.
        PlayFabManager.instatiate.GetPlayerLeaderboard("online weekly", true, () => answered = true);
        PlayFabServer.noAnswer = false;
        Engine.Run(3.9f);
        Assert.False(answered);
        Engine.Run(0.2f);
        Assert.True(answered);
        Assert.Equal(logins + 1, Engine.log.Count(l => l == "Playfab Logined"));
        Engine.Run(5);
        Assert.Equal(logins + 1, Engine.log.Count(l => l == "Playfab Logined"));
    }
}
