/*
 * Tests for the lobby's settings screens: tap-mode control layout, numeric preference fields that
 * clamp and store their values, and the supporter-bonus panel. The panel sends a typed link, waits
 * for an HTTP answer, then posts to the leaderboard and pays money. The supporter tests share
 * Panel, which loads the lobby and checks the panel's starting state before returning its parts.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using CoverShooter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbySettingsTests : SceneTest
{
    [Fact]
    public void InputSettingsShowsTheModesControlsAndStoresTheChoice()
    {
        PlayerPrefs.SetInt("TapMode", 0);
        Engine.Load("Lobby");
        InputSettings settings = Find<InputSettings>();
        // With TapMode 0 every TapModeShow object is active and every NoTapModeShow object hidden;
        // SetTapMode(true) inverts both sets and also shows the tutorial image.
        Assert.True(settings.TapModeShow.All(go => go.activeSelf));
        Assert.True(settings.NoTapModeShow.All(go => !go.activeSelf));

        settings.SetTapMode(true);
        Assert.Equal(1, PlayerPrefs.GetInt("AskedTapMode"));
        Assert.Equal(1, PlayerPrefs.GetInt("TapMode"));
        Assert.True(settings.TutorialImage.activeSelf);
        Assert.True(settings.TapModeShow.All(go => !go.activeSelf));
        Assert.True(settings.NoTapModeShow.All(go => go.activeSelf));
    }

    [Fact]
    public void InputFieldPlayerPrefsClampsAndStores()
    {
        PlayerPrefs.SetInt("gametime", 12);
        Engine.Load("Lobby");
        Engine.Step();
        InputFieldPlayerPrefs[] fields = Object.FindObjectsOfType<InputFieldPlayerPrefs>();
        InputFieldPlayerPrefs sensitivity = fields.Single(f => f.PlayerPrefname == "camerasens2");
        InputFieldPlayerPrefs gameTime = fields.Single(f => f.PlayerPrefname == "gametime");
        // camerasens2 shows 10 with no stored value, while gametime shows the 12 stored before
        // loading.
        Assert.Equal("10", sensitivity.GetComponent<InputField>().text);
        Assert.Equal("12", gameTime.GetComponent<InputField>().text);

        // 500 is clamped to 100 in both the field and the preference and pushed to
        // ThirdPersonInput.HorizontalRotateSpeed; 0 is raised to 1, and unparseable text leaves
        // the stored 1 unchanged.
        sensitivity.ValueChanged("500");
        Assert.Equal("100", sensitivity.GetComponent<InputField>().text);
        Assert.Equal(100, PlayerPrefs.GetInt("camerasens2"));
        Assert.Equal(100, ThirdPersonInput.HorizontalRotateSpeed);
        sensitivity.ValueChanged("0");
        Assert.Equal(1, PlayerPrefs.GetInt("camerasens2"));
        sensitivity.ValueChanged("fast");
        Assert.Equal(1, PlayerPrefs.GetInt("camerasens2"));

        // gametime accepts 999 without clamping, and because it is a different preference the
        // rotate speed keeps the 1 set earlier.
        gameTime.ValueChanged("999");
        Assert.Equal(999, PlayerPrefs.GetInt("gametime"));
        Assert.Equal(1, ThirdPersonInput.HorizontalRotateSpeed);
    }

    static (SupporterBonusPanel, InputField, dreamloLeaderBoard) Panel()
    {
        Engine.Load("Lobby");
        Engine.Step();
        SupporterBonusPanel panel = Find<SupporterBonusPanel>();
        Assert.True(Get<GameObject>(panel, "PopUp").activeSelf);
        Assert.False(Get<GameObject>(panel, "LinkChacker").activeSelf);
        return (panel, panel.GetComponent<InputField>(), Find<dreamloLeaderBoard>());
    }

    [Fact]
    public void SupporterLinkThatAnswersPaysTheBonus()
    {
        var (panel, field, board) = Panel();
        // With the field still empty, Send posts nothing to the board.
        panel.Send();
        Assert.Empty(board.sent);

        // Binding to port 0 obtains a free loopback port, which is released so HttpListener can
        // serve it; the continuation closes the first request's response, and that reply is what
        // makes the link count as answering.
        var port = new TcpListener(IPAddress.Loopback, 0);
        port.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/post";
        port.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add(url + "/");
        listener.Start();
        listener.GetContextAsync().ContinueWith(t => t.Result.Response.Close());

        field.text = url + "/";
        panel.Send();
        // Two steps give the request time to complete and the panel time to act on the answer.
        Engine.Step();
        Engine.Step();
        string encoded = (string)typeof(SupporterBonusPanel).GetMethod("Encrypt", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(panel, new object[] { url.Substring(7).Replace(":", "") + "/" });
        string[] sent = Assert.Single(board.sent);
        Assert.Equal(new[] { "board-private", "board-public", encoded }, sent.Take(3));
        // The fourth posted value must parse as an integer from 1 to 9999.
        Assert.InRange(int.Parse(sent[3]), 1, 9999);
        Assert.Equal(1, PlayerPrefs.GetInt("supported"));
        Assert.Equal(300, SaveSystem.GetInt("Money"));
        Assert.False(Get<GameObject>(Find<SupporterBonus>(), "entry").activeSelf);
        Assert.Null(Find<SupporterBonusPanel>());
        Text money = Get<Text>(Find<MoneyPanelScript>(), "text");
        // Right after the payout the money text still reads 0 and shows 300 only after a second of
        // running, so the display catches up over time.
        Assert.Equal("0", money.text);
        Engine.Run(1);
        Assert.Equal("300", money.text);
    }

    [Fact]
    public void SupporterLinkThatFailsAsksAgainAndBackCloses()
    {
        var (panel, field, board) = Panel();
        // Loopback port 1 is expected to refuse the connection, so this request fails.
        field.text = "http://127.0.0.1:1/post";
        panel.Send();
        Engine.Step();
        Engine.Step();
        Text error = Get<Text>(panel, "errorText");
        Assert.Equal("The link is not valid or no Internet connection.", error.text);
        // On failure the error text turns partly green (0.4), the panel returns to PopUp with
        // LinkChacker hidden, supported stays unset and the entry stays visible.
        Assert.Equal(0.4f, error.color.g);
        Assert.True(Get<GameObject>(panel, "PopUp").activeSelf);
        Assert.False(Get<GameObject>(panel, "LinkChacker").activeSelf);
        Assert.NotEqual(1, PlayerPrefs.GetInt("supported"));
        Assert.True(Get<GameObject>(Find<SupporterBonus>(), "entry").activeSelf);

        panel.Back();
        Assert.Null(Find<SupporterBonusPanel>());
    }
}
