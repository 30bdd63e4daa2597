/*
 * Scene tests that load a scene through Engine, advance simulated time with Run or Step, and
 * inspect components with Find and private fields with Get. Each test checks one timed or stored
 * behaviour, ending with a reward flow whose result survives a scene reload.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EngineJobsTests : SceneTest
{
    [Fact]
    public void LoadingHandsOverToTheLobbyAfterTwoSeconds()
    {
        Engine.Load("Loading");
        // After two seconds Loading still exists; only the next Step swaps in the lobby's
        // TapModeMenu, so the hand-off comes strictly after the two-second mark.
        Engine.Run(2);
        Assert.NotNull(Find<Loading>());
        Engine.Step();
        Assert.Null(Find<Loading>());
        Assert.NotNull(Find<TapModeMenu>());
    }

    [Fact]
    public void TapModeMenuShowsAndFlipsTheStoredMode()
    {
        PlayerPrefs.SetInt("TapMode", 0);
        Engine.Load("Lobby");
        Engine.Step();
        TapModeMenu menu = Find<TapModeMenu>();
        Assert.Equal("Tap Anywhere", menu.text.text);
        // Each Press flips TapMode between 0 and 1, updates the label and sets AskedTapMode, so a
        // second Press returns the mode to 0.
        menu.Press();
        Assert.Equal(1, PlayerPrefs.GetInt("AskedTapMode"));
        Assert.Equal(1, PlayerPrefs.GetInt("TapMode"));
        Assert.Equal("Dedicated Button", menu.text.text);
        menu.Press();
        Assert.Equal(0, PlayerPrefs.GetInt("TapMode"));
    }

    [Fact]
    public void KillCounterFindsTheSceneCounterAndCounts()
    {
        Engine.Load("Western");
        // Clearing the private static instance by reflection makes Add and Del find the Western
        // scene's counter instead of reusing one left by an earlier test.
        typeof(KillCounterGui).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        KillCounterGui.Add();
        KillCounterGui.Add();
        KillCounterGui.Del();
        Assert.Equal(1, Find<KillCounterGui>().count);
        Assert.Equal("1", Get<Text>(Find<KillCounterGui>(), "text").text);
    }

    [Fact]
    public void ScrollingUVsWritesTheOffsetOnlyWhileTheRendererIsOn()
    {
        Engine.Load("Lobby");
        Renderer renderer = Find<ScrollingUVs_Layers>().GetComponent<Renderer>();
        Engine.Step(0.5f);
        Assert.Equal(0.5f, renderer.sharedMaterial.offsets["_MainTex"].x, 3);
        renderer.enabled = false;
        // While disabled the offset holds at 0.5; once re-enabled, the next half-second step gives
        // 1.5, the total elapsed time, rather than 1.0.
        Engine.Step(0.5f);
        Assert.Equal(0.5f, renderer.sharedMaterial.offsets["_MainTex"].x, 3);
        renderer.enabled = true;
        Engine.Step(0.5f);
        Assert.Equal(1.5f, renderer.sharedMaterial.offsets["_MainTex"].x, 3);
    }

    [Fact]
    public void LigoSetsTheLightmapSlot()
    {
        Engine.Load("Lobby");
        Engine.Step();
        Assert.Equal(14, Find<ligo>().GetComponent<Renderer>().lightmapIndex);
    }

    [Fact]
    public void InstagramPaysOnTheSecondPressAndThenStaysAway()
    {
        Engine.Load("Lobby");
        InstagramLike like = Find<InstagramLike>();
        GameObject panel = Get<GameObject>(like, "InstaPanel");
        like.PressInstagram();
        Assert.Contains("OpenURL: https://www.instagram.com/", Engine.log);
        Assert.False(like.GetComponent<Button>().interactable);
        // The reward is counted only after two seconds: at 1.9 s nothing has changed, and 0.2 s
        // more sets Insta to 1, makes the button usable again and shows the panel.
        Engine.Run(1.9f);
        Assert.False(panel.activeSelf);
        Engine.Run(0.2f);
        Assert.Equal(1, SaveSystem.GetInt("Insta"));
        Assert.True(like.GetComponent<Button>().interactable);
        Assert.True(panel.activeSelf);

        panel.GetComponent<InstagramPanel>().Later();
        Assert.False(panel.activeSelf);
        panel.GetComponent<InstagramPanel>().OpenInstagram();
        // The second open through the panel, after the same delay, sets Insta to 2, pays 50 money
        // (shown at once) and removes InstagramLike, which stays gone after the lobby is reloaded.
        Engine.Run(2.1f);
        Assert.Equal(2, SaveSystem.GetInt("Insta"));
        Assert.Equal(50, SaveSystem.GetInt("Money"));
        Assert.Equal("50", Get<Text>(Find<MoneyPanelScript>(), "text").text);
        Assert.Null(Find<InstagramLike>());

        Engine.Load("Lobby");
        Assert.Null(Find<InstagramLike>());
    }
}
