/*
 * Match tests built on StartMatch and StartOnline, which start an offline or online match and
 * return its IngameManager. They cover setup (bounds, shuffled spawns, bots, timing), the storm's
 * phased shrinking and countdown, online win, disconnect and feed rules, cameras and scope,
 * kill-cam cycling, point and weapon queries, quality-level render settings and the in-game menu.
 * Every timing check depends on simulated seconds from Engine.Run and Engine.Step, not on wall
 * time.
 */
using System.IO;
using System.Linq;
using CoverShooter;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.Utility;
using Xunit;

public class MatchTests : SceneTest
{
    [Fact]
    public void OfflineMatchSetsUpSpawnsAndScattersItems()
    {
        PlayerPrefs.SetInt("gametime", 5);
        IngameManager manager = StartMatch(0);
        // The four bounds are -500 and 500 on each axis; CheckBound below clamps (700, 0, -800) to
        // (500, 0, -500) within them.
        Assert.Equal(new float[] { -500, 500, -500, 500 }, manager.MapBounds);
        Assert.True(PhotonNetwork.offlineMode);
        Assert.Equal("fde", PhotonNetwork.room.Name);
        Vector3[] shuffled = manager.GetComponent<IngameScript>().SpawnPoints;
        // Both sides are sorted by x then z, so this only requires the spawn points to be a
        // permutation of Scenes.SpawnPoints, whatever their order.
        Assert.Equal(Scenes.SpawnPoints.OrderBy(p => p.x).ThenBy(p => p.z), shuffled.OrderBy(p => p.x).ThenBy(p => p.z));
        Assert.Equal(10, manager.CharacterMotors.Count);
        Assert.Equal(9, manager.CharacterMotors.Count(m => m.isBot));
        Assert.Equal(10, Find<PlayerCounterGui>().counts.Count);
        Assert.True(IngameManager.isBattleRoyale);
        // gametime 5 yields fullTime 300, five times sixty seconds; the storm test's gametime 2
        // likewise gives a 120-second clock.
        Assert.Equal(300, manager.fullTime);
        Assert.Equal("Player0(Clone)", IngameManager.myPlayer.name);
        Assert.Same(CharacterMotor.myPlayerT, IngameManager.myPlayer);
        // The local rider stands on shuffled[1], the second spawn point, not the first.
        Assert.Equal(shuffled[1], IngameManager.myPlayer.position);
        Assert.NotEqual(0, manager.StartTime);
        Assert.Equal(manager.StormCylinder.position, new Vector3(IngameManager.StormOrigin.x, manager.StormCylinder.position.y, IngameManager.StormOrigin.z));

        // After 3 seconds there are 124 weapon pickups (60 + 15 + 49) and 16 Wood2 objects; 12
        // more seconds leave 124, so scattering is complete within the first 3 seconds.
        Engine.Run(3);
        Assert.Equal(60 + 15 + 49, manager.PickUpWeapons.Count);
        Assert.Equal(16, Object.FindObjectsOfType<PhotonView>().Count(v => v.name == "Wood2(Clone)"));
        Engine.Run(12);
        Assert.Equal(124, manager.PickUpWeapons.Count);
    }

    [Fact]
    public void OnlineMatchNeedsItsSessionAndSeedsFromTheRoom()
    {
        StartOnline(6);
        Vector3[] first = Find<IngameScript>().SpawnPoints;
        Assert.False(PhotonNetwork.offlineMode);
        // Reseeding the global generator and reloading Western still yields the same spawn order
        // as the first load, so the online shuffle does not follow the global random state.
        Random.InitState(42);
        Engine.Load("Western");
        Assert.Equal(first, Find<IngameScript>().SpawnPoints);
        Assert.DoesNotContain(IngameManager.instance.CharacterMotors, m => m.isBot);

        // Without PlayerNetwork, loading Western leads to the JoinPrivateRoom screen after one
        // step, so an online match needs that session object.
        Object.Destroy(PlayerNetwork.Instance.gameObject);
        Engine.Load("Western");
        Engine.Step();
        Assert.NotNull(Find<JoinPrivateRoom>());
    }

    [Fact]
    public void StormClosesByItsPhasesAndTheTimerCountsDown()
    {
        PlayerPrefs.SetInt("gametime", 2);
        IngameManager manager = StartMatch(0);
        // start is Time.time shifted back 0.3 s and forward one 1/30 s frame; each Step advances
        // by exactly the gap to start + elapsed[i], so the checks sample fixed offsets into the
        // match.
        float start = Time.time - 0.3f + 1 / 30f;
        float[] elapsed = { 15, 36, 48, 66, 84, 108, 121 };
        float[] widths = { 770, 660, 559.5f, 410, 264.8f, 80, 0 };
        // With a 120-second clock, 15 s elapsed shows 1:45 (105 s left) and 108 s shows 0:12; the
        // storm's x scale falls from 770 to 0 by 121 s, after the clock reaches 0:00.
        string[] texts = { "1:45", "1:24", "1:12", "0:54", "0:36", "0:12", "0:00" };
        for (int i = 0; i < elapsed.Length; i++)
        {
            Engine.Step(start + elapsed[i] - Time.time);
            Assert.Equal(widths[i], manager.StormCylinder.localScale.x, 0);
            Assert.Equal(texts[i], manager.TimeText.text);
            // The revival-end panel appears from the fourth sample (66 s) onward, and the
            // cylinder's y is -123.78 only at the first sample and 1.22 afterwards.
            Assert.Equal(i >= 3, GuiManager.instance.EndRevival.activeSelf);
            Assert.Equal(i == 0 ? -123.78f : 1.22f, manager.StormCylinder.position.y, 2);
        }

        // With CylinderSize 100 the safe radius around StormOrigin is 50: 49 units out is inside
        // even 30 units up, 51 is in the storm, and a second argument of 5 makes the same 51-unit
        // point not count as in the storm.
        IngameManager.CylinderSize = 100;
        Assert.False(IngameManager.isOnStorm(IngameManager.StormOrigin + new Vector3(49, 30, 0)));
        Assert.True(IngameManager.isOnStorm(IngameManager.StormOrigin + new Vector3(51, 0, 0)));
        Assert.False(IngameManager.isOnStorm(IngameManager.StormOrigin + new Vector3(51, 0, 0), 5));
    }

    [Fact]
    public void OnlineLastRiderWinsAfterFiveChecksAndIsSpawnedFirstIfNeeded()
    {
        // The "(7)" prefix in the rival's name is left out of the disconnect message, which reads
        // "Rival Disconnected".
        var rival = new PhotonPlayer(2, "(7)Rival");
        IngameManager manager = StartOnline(5, rival);
        // The local player object is destroyed before the win, yet myPlayer is set again once the
        // win is declared.
        Object.Destroy(IngameManager.myPlayer.gameObject);
        PlayerCounterGui counter = Find<PlayerCounterGui>();
        // counts starts at {1, 2}; removing the rival from the room and raising the disconnect
        // callback drops it to {1} and records a death time under the rival's ID 2.
        Assert.Equal(new[] { 1, 2 }, counter.counts);

        PhotonNetwork.room.players.Remove(rival);
        manager.OnPhotonPlayerDisconnected(rival);
        Assert.Equal(new[] { 1 }, counter.counts);
        Assert.True(manager.DeathTimes.ContainsKey(2));
        Assert.Equal("Rival Disconnected", Get<Text>(EventDisp.instance, "text").text);
        // The win is not yet declared after 4.5 s but is after 5.5 s, and the winner text uses the
        // local player's name.
        Engine.Run(4.5f);
        Assert.False(counter.win);
        Engine.Run(1);
        Assert.True(counter.win);
        Assert.NotNull(IngameManager.myPlayer);
        Assert.Equal(CharacterMotor.myPlayer.PlayerName + " won!", Get<Text>(GuiManager.instance, "WinnerText").text);
        Assert.True(Get<GameObject>(GuiManager.instance, "EndScreen").activeSelf);
    }

    [Fact]
    public void OnlineRiderWhoJumpedAndLeftIsStillCounted()
    {
        var rival = new PhotonPlayer(2, "Rival");
        IngameManager manager = StartOnline(5, rival);
        GameObject rider = RemoteRider(rival);
        // A rider whose Jumped RPC was sent before leaving stays in counts and gets no death time,
        // unlike a rider who left without jumping.
        rider.GetComponent<PhotonView>().RPC("Jumped", PhotonTargets.AllBuffered);

        manager.OnPhotonPlayerDisconnected(rival);
        Assert.Equal(new[] { 1, 2 }, Find<PlayerCounterGui>().counts);
        Assert.False(manager.DeathTimes.ContainsKey(2));
    }

    [Fact]
    public void OnlineFeedNamesTheLocalRiderByTheSavedName()
    {
        PlayerPrefs.SetString("yourname", "Doc");
        StartOnline(5);
        // Dealing 1000 damage kills the local rider, and the feed names it by the yourname
        // preference "Doc".
        CharacterMotor.myPlayer.GetComponent<CharacterHealth>().Deal(1000, false, -1);
        Assert.Equal("Doc Died", Get<Text>(EventDisp.instance, "text").text);
    }

    [Fact]
    public void OnlineMatchWhoseConnectionDropsGoesBackToTheMenu()
    {
        StartOnline(5);
        // The static flag is reset first so the assertion proves Disconnect itself set it; the
        // room is cleared at once and Loading appears one step later.
        MenuScript.Disconnected = false;
        PhotonNetwork.Disconnect();
        Assert.True(MenuScript.Disconnected);
        Assert.Null(PhotonNetwork.room);
        Engine.Step();
        Assert.NotNull(Find<Loading>());
    }

    [Fact]
    public void JumpCamerasAndScope()
    {
        IngameManager manager = StartMatch(4);
        manager.Camera.Vertical = 90;
        Assert.False(manager.FireButton.activeSelf);
        // The jump swaps the jump button for the fire button, gives an upward velocity of 1000 and
        // records the local player's ID in Jumped.
        manager.JumpBtnPress();
        Assert.True(manager.FireButton.activeSelf);
        Assert.False(Get<GameObject>(manager, "JumpButton").activeSelf);
        Assert.Equal(1000, IngameManager.myPlayer.GetComponent<Rigidbody>().velocity.y, 1);
        Assert.Contains(PhotonNetwork.player.ID, manager.Jumped);

        // Sending OnTriggerEnter with the player's collider simulates entering the vehicle before
        // switching to the vehicle camera, which then targets that vehicle.
        Find<VehicleEnter>().SendMessage("OnTriggerEnter", IngameManager.myPlayer.GetComponent<Collider>());
        manager.VehicleCamera();
        AutoCam vehicleCamera = Get<AutoCam>(manager, "VehicleAutoCamera");
        Assert.False(manager.Camera.enabled);
        Assert.Same(vehicleCamera.transform.GetChild(0), manager.Camera.transform.parent);
        Assert.Equal(60, manager.Camera.GetComponent<Camera>().fieldOfView);
        Assert.True(manager.GetComponent<MSSceneControllerFree>().enabled);
        Assert.Same(Find<VehicleEnter>().transform, vehicleCamera.Target);
        // After 0.2 seconds the player camera sits at (0, 0, -4) under the vehicle camera's first
        // child.
        Engine.Run(0.2f);
        Assert.Equal(new Vector3(0, 0, -4), manager.Camera.transform.localPosition);
        // PlayerCamera undoes each change VehicleCamera made: parent cleared, camera enabled,
        // vehicle camera object hidden and MSSceneControllerFree disabled.
        manager.PlayerCamera();
        Assert.Null(manager.Camera.transform.parent);
        Assert.True(manager.Camera.enabled);
        Assert.False(vehicleCamera.gameObject.activeSelf);
        Assert.False(manager.GetComponent<MSSceneControllerFree>().enabled);

        // ScopeSetActive sets the fire button to the same state as the scope, turning it on from
        // off and back off again.
        manager.FireButton.SetActive(false);
        manager.ScopeSetActive(true);
        Assert.True(manager.FireButton.activeSelf);
        Assert.True(manager.Scope.gameObject.activeSelf);
        manager.ScopeSetActive(false);
        Assert.False(manager.FireButton.activeSelf);
        Assert.False(manager.Scope.gameObject.activeSelf);
    }

    [Fact]
    public void KillCamPrefersTheLivingKillerAndWraps()
    {
        IngameManager manager = StartMatch(4);
        CharacterMotor[] bots = manager.CharacterMotors.Where(m => m.isBot).ToArray();
        // Before any kill cam ShowWinner leaves the winner text hidden; the stored "(3)Bot 9"
        // later appears as "Bot 9 won!", without the parenthesised prefix.
        manager.ShowWinner("(3)Bot 9", null);
        Assert.False(Get<Text>(GuiManager.instance, "WinnerText").gameObject.activeSelf);
        IngameManager.myPlayer.GetComponent<CharacterHealth>().killerID = bots[4].GetMyID();
        // The killer bots[4] is dead, so KillCamOn falls back to bots[0] instead of the killer.
        bots[4].IsAlive = false;
        manager.KillCamOn();
        Assert.Same(bots[0], manager.Camera.Target);
        manager.KillCamOff();
        Assert.False(manager.Camera.isKillCam);
        Assert.False(Get<GameObject>(manager, "KillCamDisp").activeSelf);

        // With a living killer bots[2] the kill cam targets it, shows its name and points
        // HealthGui at its health.
        IngameManager.myPlayer.GetComponent<CharacterHealth>().killerID = bots[2].GetMyID();
        manager.KillCamOn();
        Assert.Same(bots[2], manager.Camera.Target);
        Assert.True(manager.Camera.isKillCam);
        Assert.Equal(bots[2].PlayerName, Get<GameObject>(manager, "KillCamDisp").GetComponent<Text>().text);
        Assert.Same(bots[2].GetComponent<CharacterHealth>(), HealthGui.characterHealth);
        Assert.Equal("Bot 9 won!", Get<Text>(GuiManager.instance, "WinnerText").text);
        manager.ShowWinner("Bot 8", null);
        Assert.Equal("Bot 8 won!", Get<Text>(GuiManager.instance, "WinnerText").text);

        // Dead bots[4] is skipped both ways: two NextCam calls go bots[2] to bots[3] to bots[5],
        // and PrevCam returns to bots[3]. Five more steps pass bots[5], [6], [7], [8] and reach
        // the local player, after which the cycle wraps to bots[0] and PrevCam wraps back.
        manager.NextCam();
        manager.NextCam();
        Assert.Same(bots[5], manager.Camera.Target);
        manager.PrevCam();
        Assert.Same(bots[3], manager.Camera.Target);
        for (int i = 0; i < 5; i++)
        {
            manager.NextCam();
        }
        Assert.Same(CharacterMotor.myPlayer, manager.Camera.Target);
        manager.NextCam();
        Assert.Same(bots[0], manager.Camera.Target);
        manager.PrevCam();
        Assert.Same(CharacterMotor.myPlayer, manager.Camera.Target);
    }

    [Fact]
    public void PointsStayInBoundsAndInTheStormAndFindWeapons()
    {
        IngameManager manager = StartMatch(1);
        // (700, 0, -800) lies outside the ±500 bounds; both overloads report it, the ref one also
        // clamps it to (500, 0, -500), which then passes.
        var outside = new Vector3(700, 0, -800);
        Assert.True(manager.CheckBound(outside));
        Assert.True(manager.CheckBound(ref outside));
        Assert.Equal(new Vector3(500, 0, -500), outside);
        Assert.False(manager.CheckBound(outside));

        for (int i = 0; i < 20; i++)
        {
            // Each of 20 random points within 300 of StormOrigin must fall outside the storm and
            // inside the bounds.
            Assert.True(manager.RandomPoint(IngameManager.StormOrigin, 300, out Vector3 point));
            Assert.False(IngameManager.isOnStorm(point) || manager.CheckBound(point));
        }
        // With CylinderSize 0 no safe area remains, so RandomPoint fails and GetRandomPoint
        // returns Vector3.zero.
        IngameManager.CylinderSize = 0;
        Assert.False(manager.RandomPoint(IngameManager.StormOrigin + new Vector3(10, 0, 0), 5, out Vector3 none));
        Assert.Equal(Vector3.zero, manager.GetRandomPoint());
        Engine.Run(3);

        Transform pickup = manager.PickUpWeapons[7];
        // A point 0.5 away from pickup 7 finds that pickup, while a point 30 away with a limit of
        // 10 finds none.
        Assert.Same(pickup, manager.GetClosestWeapon(pickup.position + new Vector3(0.5f, 0, 0)));
        Assert.Null(manager.GetClosestWeapon(pickup.position + new Vector3(0, 0, 30), 10));
        Engine.Run(0.1f);
        // Called at a pickup's own position with true, GetRandomWeaponPos returns exactly that
        // pickup's position.
        Vector3 weapon = manager.GetRandomWeaponPos(pickup.position, true);
        Assert.Equal(pickup.position, weapon);
    }

    [Fact]
    public void QualityLevelsSetTheRenderCost()
    {
        // Per quality level 0–5: post effects only at 4 and 5, far clip 800 for levels 0–1 and
        // 1000 above, terrain pixel error 200, 100, 100, 60, 60, 30, and FollowTarget aimed at the
        // main camera only at level 5.
        bool[] effects = { false, false, false, false, true, true };
        float[] farClip = { 800, 800, 1000, 1000, 1000, 1000 };
        float[] pixelError = { 200, 100, 100, 60, 60, 30 };
        for (int level = 0; level < 6; level++)
        {
            QualitySettings.SetQualityLevel(level);
            Engine.Load("Western");
            IngameScript script = Find<IngameScript>();
            PostProcessLayer layer = Get<PostProcessLayer>(script, "processingLayer");
            Assert.Equal(effects[level], layer.enabled);
            Assert.Equal(effects[level], script.GetComponent<PostProcessVolume>().enabled);
            Assert.Equal(effects[level], layer.fastApproximateAntialiasing.fastMode);
            Assert.Equal(farClip[level], Camera.main.farClipPlane);
            Assert.Equal(pixelError[level], script.terrain.heightmapPixelError);
            Assert.Equal(level == 5, Find<FollowTarget>()?.target == Camera.main.transform);
            Assert.Same(Resources.Load("WeaponItems"), IngameScript.weaponItems);
        }
        // After the loop ends on level 5, the volume uses profile2.
        Assert.Same(Get<PostProcessProfile>(Find<IngameScript>(), "profile2"), Find<IngameScript>().GetComponent<PostProcessVolume>().profile);

        // Pressing T for one step writes exactly one Pic*.png in the working directory, which is
        // deleted so later runs again find a single match.
        Engine.Press(KeyCode.T);
        Engine.Step();
        string shot = Directory.GetFiles(".", "Pic*.png").Single();
        File.Delete(shot);
    }

    [Fact]
    public void IngameMenuHidesTheCrosshairResetsAndLeaves()
    {
        IngameManager manager = StartMatch(1);
        // The search includes inactive children, so the menu is found even while hidden.
        GameObject menu = Find<GuiManager>().transform.parent.gameObject.GetComponentsInChildren<IngameMenu>(true)[0].gameObject;
        menu.SetActive(true);
        // Opening the menu hides the crosshair and closing it restores it; PressReset brings up
        // loadScene on the next step.
        Assert.False(manager.Camera.IsCrosshairEnabled);
        menu.GetComponent<IngameMenu>().PressReset();
        menu.SetActive(false);
        Assert.True(manager.Camera.IsCrosshairEnabled);
        Engine.Step();
        Assert.NotNull(Find<loadScene>());

        manager = StartMatch(1);
        // PressLeave sets showAds to 0, logs the default ad, leaves the room and disconnects, and
        // Loading appears one step later.
        Find<GuiManager>().transform.parent.gameObject.GetComponentsInChildren<IngameMenu>(true)[0].PressLeave();
        Assert.Equal(0, PlayerPrefs.GetInt("showAds"));
        Assert.Contains("Ad: default ad shown", Engine.log);
        Assert.Null(PhotonNetwork.room);
        Assert.False(PhotonNetwork.connected);
        Engine.Step();
        Assert.NotNull(Find<Loading>());
    }

    [Fact]
    public void LobbyMiniMapTurnsWithTheRider()
    {
        Engine.Load("Lobby");
        // Turning the target 90 degrees about y turns the arrow to a z angle of 270, the negative
        // of the yaw.
        IngameManager.instance.Camera.Target.transform.rotation = Quaternion.Euler(0, 90, 0);
        Engine.Step();
        Assert.Equal(270, Get<Transform>(Find<LobbyMiniMap>(), "Arrow").rotation.eulerAngles.z, 2);
    }
}
