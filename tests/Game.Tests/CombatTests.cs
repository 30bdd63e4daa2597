/*
 * Drives the game's combat rules through whole matches. Each test starts a scene with StartMatch
 * or StartOnline and acts through the game's own damage, death, pickup and inventory methods. It
 * then moves time on with Engine.Run or Engine.Step and checks health, GUI objects, counters and
 * saved preferences. Get is handed member names as plain strings, which the compiler does not
 * check against the game's fields. Health is compared to two decimal places, and Vector3 equality
 * uses the stub's 1e-5 distance tolerance.
 */
using System.Linq;
using CoverShooter;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CombatTests : SceneTest
{
    static CharacterHealth Health(CharacterMotor motor) { return motor.GetComponent<CharacterHealth>(); }

    /// <summary>
    /// Counts only motors with isBot set, in the manager's order; ElementAt throws when there are
    /// fewer than index + 1 bots, so Bot(3) needs at least four.
    /// </summary>
    static CharacterMotor Bot(int index) { return IngameManager.instance.CharacterMotors.Where(m => m.isBot).ElementAt(index); }

    [Fact]
    public void HitsCostBotsMoreAndTheOfflinePlayerAThird()
    {
        StartMatch(1);
        CharacterMotor me = CharacterMotor.myPlayer, bot = Bot(0);
        for (int i = 0; i < 10; i++)
        {
            Health(bot).OnHit(new Hit { Attacker = me.gameObject, Damage = 3 });
        }
        // Ten hits of 3 make 30 damage, and bots take it times 1.33, so health falls to 100 - 39.9
        // = 60.1.
        Assert.Equal(100 - 30 * 1.33f, Health(bot).Health, 2);
        // Hits also set the bot brain's Threat to the attacker's actor, the very same object,
        // which Assert.Same checks by reference.
        Assert.Same(me._actor, bot.GetComponent<FighterBrain>().Threat);

        // The offline player takes a third: 30 damage costs 10, leaving 90.
        Health(me).OnHit(new Hit { Attacker = bot.gameObject, Damage = 30 });
        Assert.Equal(90, Health(me).Health, 2);
        // A local OnHit leaves the hit marker hidden; only the OnHitPhoton call below shows it.
        Assert.False(Get<Transform>(GuiManager.instance, "Hitmarker").gameObject.activeSelf);
        // Puts the bot 10 units along the player's own x axis, to its right, which the marker must
        // show as a z angle of 270 degrees.
        bot.transform.position = me.transform.position + me.transform.rotation * new Vector3(10, 0, 0);
        // The same third applies on this path: 30 costs 10, taking health from 90 to 80.
        Health(me).OnHitPhoton(new Vector3(0, 1, 0), 30, bot.GetMyID(), null);
        Assert.Equal(80, Health(me).Health, 2);
        Transform marker = Get<Transform>(GuiManager.instance, "Hitmarker");
        Assert.True(marker.gameObject.activeSelf);
        Assert.Equal(270, marker.localEulerAngles.z, 1);
        // The first pooled object must sit at the player's position plus the vector given to
        // OnHitPhoton; Assert.Equal goes through Vector3.Equals, so within 1e-5.
        Assert.Equal(me.transform.position + new Vector3(0, 1, 0), Find<Pool>().transform.GetChild(0).position);

        // Medkit brings health back to 100 from 80.
        Health(me).Medkit();
        Assert.Equal(100, Health(me).Health);
    }

    [Fact]
    public void StormCostsTenAndSixEachSecondOnTheOwnersClientAndShowsItsOverlayInBattleRoyaleOnly()
    {
        StartMatch(1);
        CharacterMotor me = CharacterMotor.myPlayer, bot = Bot(0);
        // Both stand 3000 units out on x, inside the storm's damage. After one second the player
        // has lost 10 / 3 ≈ 3.33 and the bot 6 × 1.33 = 7.98, the same scaling as hits.
        me.transform.position = bot.transform.position = new Vector3(3000, 0, 0);
        Engine.Run(1);
        Assert.Equal(100 - 10 / 3f, Health(me).Health, 2);
        Assert.Equal(100 - 6 * 1.33f, Health(bot).Health, 2);
        GameObject overlay = Get<GameObject>(IngameManager.instance, "stromImage");
        Assert.True(overlay.activeSelf);
        // The overlay shows while the player is out there and hides one step after the player is
        // back at StormOrigin.
        me.transform.position = IngameManager.StormOrigin;
        Engine.Step();
        Assert.False(overlay.activeSelf);

        // In mode 4 the same far point costs nothing over two seconds.
        StartMatch(4);
        CharacterMotor.myPlayer.transform.position = new Vector3(3000, 0, 0);
        Engine.Run(2);
        Assert.Equal(100, Health(CharacterMotor.myPlayer).Health);

        // Online, a remote rider owned by another player keeps full health on this client even in
        // the storm, so only the owner's client applies storm damage.
        var rival = new PhotonPlayer(2, "Rival");
        StartOnline(5, rival);
        GameObject remote = RemoteRider(rival);
        remote.transform.position = new Vector3(3000, 0, 0);
        Engine.Run(2);
        Assert.Equal(100, remote.GetComponent<CharacterHealth>().Health);
    }

    [Fact]
    public void KillsCountRespawnOnceAndTheLastBotNamesAWinner()
    {
        IngameManager manager = StartMatch(1);
        CharacterMotor me = CharacterMotor.myPlayer, bot = Bot(3);
        GameObject sword = bot.Weapons[0].Item;
        // The bot holds weapon 1 when it dies. Even so, its slot-0 sword is destroyed, so the stub
        // compares it equal to null, and it is left as a HandHeld_0 pickup. The 100 damage scales
        // to 133, above full health.
        bot.InputWeapon(1);
        Health(bot).OnHitPhoton(Vector3.zero, 100, me.GetMyID(), null);
        Assert.False(bot.IsAlive);
        Assert.Equal(me.GetMyID(), Health(bot).killerID);
        Assert.True(sword == null);
        Assert.Contains(manager.PickUpWeapons, p => p.name == "HandHeld_0(Clone)");
        Assert.Equal(1, Find<KillCounterGui>().count);
        // A kill also gives the killer one potion.
        Assert.Equal(1, me.potions);
        Assert.Equal("You killed " + bot.PlayerName, Get<Text>(GuiManager.instance, "KilledText").text);
        Assert.Equal(me.PlayerName + " Killed " + bot.PlayerName, Get<Text>(EventDisp.instance, "text").text);
        Assert.Equal(1, KillAndDeathCounter.instance.Kills[me.GetMyID()]);
        Assert.Equal(1, KillAndDeathCounter.instance.Death[bot.GetMyID()]);
        // After a first death the bot is still among the player counter's 10 entries, and it
        // respawns at full health once just over 3 seconds pass.
        Assert.Equal(10, Find<PlayerCounterGui>().counts.Count);
        Engine.Run(3.1f);
        Assert.True(bot.IsAlive);
        Assert.Equal(100, Health(bot).Health);

        // With only this bot left in the counter, its next death empties the counter and puts its
        // name in the winner field. It does not respawn after that.
        Find<PlayerCounterGui>().counts.RemoveAll(id => id != bot.GetMyID());
        Health(bot).Deal(200, false, -1);
        // The event display holds several lines, so only the last one is checked.
        Assert.Equal(bot.PlayerName + " Died", Get<Text>(EventDisp.instance, "text").text.Split('\n').Last());
        Assert.True(manager.DeathTimes.ContainsKey(bot.GetMyID()));
        Assert.Empty(Find<PlayerCounterGui>().counts);
        Assert.Equal(bot.PlayerName, Get<string>(manager, "winner"));
        Engine.Run(3.1f);
        Assert.False(bot.IsAlive);
    }

    [Fact]
    public void LocalPlayersSecondDeathShowsTheEndScreenAndTheKillCam()
    {
        // Slot 0 of the saved loadout is set before the match. In mode 0 the player's first death
        // respawns and the second ends the game.
        PlayerPrefs.SetInt("inventory0", 5);
        IngameManager manager = StartMatch(0);
        CharacterMotor me = CharacterMotor.myPlayer;
        GameObject gun = me.Weapons[0].Item;
        Health(me).Deal(1000, false, -1);
        Assert.False(me.IsAlive);
        Assert.False(manager.GameEnded);
        Engine.Run(3.1f);
        Assert.True(me.IsAlive);

        me.InputWeapon(1);
        Health(me).Deal(1000, false, -1);
        // On this death the gun model is kept but deactivated, unlike the bot's sword above, which
        // was destroyed.
        Assert.True(gun);
        Assert.False(gun.activeSelf);
        Assert.True(manager.DeathTimes.ContainsKey(me.GetMyID()));
        Assert.True(manager.GameEnded);
        // Banner, hidden reset button and kill cam are checked only after one more step, and the
        // end screen appears between 2.8 and 3.0 further seconds.
        Engine.Step();
        Assert.True(AdScript.bannerShown);
        Assert.False(GuiManager.instance.ResetButton.activeSelf);
        Assert.True(manager.Camera.isKillCam);
        Engine.Run(2.8f);
        Assert.False(Get<GameObject>(GuiManager.instance, "EndScreen").activeSelf);
        Engine.Run(0.2f);
        Assert.True(Get<GameObject>(GuiManager.instance, "EndScreen").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("showAds"));
    }

    [Fact]
    public void ModeFourAlwaysRespawnsAndDeathEmptiesTheSlots()
    {
        PlayerPrefs.SetInt("inventory0", 5);
        StartMatch(4);
        CharacterMotor me = CharacterMotor.myPlayer;
        Health(me).Deal(1000, false, -1);
        // Death in mode 4 empties all six slots to -1 and resets slot 0's background to
        // ItemBgs[0]. Three deaths in a row still end in a respawn with no death time recorded.
        Assert.Equal(new[] { -1, -1, -1, -1, -1, -1 }, me.GetComponent<Inventory>().weapons);
        Assert.Same(IngameScript.weaponItems.ItemBgs[0], GuiManager.instance.inventoryGui.transform.GetChild(0).GetComponent<Image>().sprite);
        Health(me).Deal(1000, false, -1);
        Engine.Run(3.1f);
        Health(me).Deal(1000, false, -1);
        Engine.Run(3.1f);
        Assert.True(me.IsAlive);
        Assert.Empty(IngameManager.instance.DeathTimes);
    }

    [Fact]
    public void LivingRidersPickUpWhatTheyStandAtAndTheDroppedAmmo()
    {
        IngameManager manager = StartMatch(1);
        CharacterMotor me = CharacterMotor.myPlayer;
        Inventory inventory = me.GetComponent<Inventory>();
        Engine.Run(3);
        // After 3 seconds the player stands on a pickup whose id is below 73, the starting
        // weapon's id. One step later the pickup is gone and its id fills the first free slot.
        Transform pickup = manager.PickUpWeapons.First(p => p.GetComponent<PickUpWeapon>().weaponID < 73);
        int id = pickup.GetComponent<PickUpWeapon>().weaponID;
        me.transform.position = pickup.position;
        Engine.Step();
        Assert.True(pickup == null);
        Assert.Equal(new[] { 73, id, -1, -1, -1, -1 }, inventory.weapons);

        // Ammo is set to 20 and 7, then death drops two pickups at that spot. After the respawn,
        // standing there takes both back, restoring the same slots and ammo.
        me.Weapons[1].Gun.AllClip = 20;
        me.Weapons[1].Gun.Clip = 7;
        Health(me).Deal(1000, false, -1);
        Engine.Step();
        Assert.Equal(2, manager.PickUpWeapons.Count(p => p.position == me.transform.position));
        Engine.Run(3.1f);
        Assert.Equal(new[] { 73, id, -1, -1, -1, -1 }, inventory.weapons);
        Assert.Equal(20, me.Weapons[1].Gun.AllClip);
        Assert.Equal(7, me.Weapons[1].Gun.Clip);
    }

    [Fact]
    public void InventoryPicksUpDropsSwitchesAndSyncs()
    {
        StartMatch(1);
        CharacterMotor me = CharacterMotor.myPlayer;
        Inventory inventory = me.GetComponent<Inventory>();
        // A new player holds only weapon 73, and -1 marks an empty slot. The same array object,
        // not a copy, is published under "w" plus the view id.
        Assert.Equal(new[] { 73, -1, -1, -1, -1, -1 }, inventory.weapons);
        string key = "w" + me.photonView.viewID;
        Assert.Same(inventory.weapons, PhotonNetwork.room.CustomProperties[key]);
        GameObject sword = me.Weapons[0].Item;
        // The sword hangs from IK.RightHand, 0.1 up and turned 270 degrees about y.
        Assert.Same(me.IK.RightHand, sword.transform.parent);
        Assert.Equal(new Vector3(0, 0.1f, 0), sword.transform.localPosition);
        Assert.Equal(270, sword.transform.localEulerAngles.y, 2);

        // PickUpWeapon(5, 40, 10) fills slot 1 with AllClip 40 and shows "10 / 40". CurrentWeapon
        // becomes 2, and only the new gun's model is active.
        inventory.PickUpWeapon(5, 40, 10);
        Assert.Equal(2, me.CurrentWeapon);
        Assert.Equal("10 / 40", Get<Text>(Find<AmmoGui>(), "text").text);
        Assert.Equal(40, me.Weapons[1].Gun.AllClip);
        Assert.True(me.Weapons[1].Item.activeSelf);
        Assert.False(me.Weapons[0].Item.activeSelf);
        // These pickups fill slots 2 to 5 in order without changing the held weapon.
        foreach (int id in new[] { 6, 7, 8, 9 })
        {
            inventory.PickUpWeapon(id, -1, -1);
        }
        Assert.Equal(new[] { 73, 5, 6, 7, 8, 9 }, inventory.weapons);
        Assert.Equal(2, me.CurrentWeapon);

        me.Weapons[1].Gun.AllClip = 40;
        me.Weapons[1].Gun.Clip = 10;
        // With every slot full, the pickup replaces slot 1. The old rifle drops as a pickup whose
        // instantiation data ends with the 40 and 10 set just before.
        inventory.PickUpWeapon(10, -1, -1);
        Assert.Equal(new[] { 73, 10, 6, 7, 8, 9 }, inventory.weapons);
        Assert.Equal(new object[] { 0, 40, 10 }, IngameManager.instance.PickUpWeapons.Single(p => p.name == "Rifle_5(Clone)").GetComponent<PhotonView>().instantiationData);
        // Which slot gives way depends on the selection. After InputWeapon(1) and after
        // InputWeapon(0) it is slot 1, with CurrentWeapon 2 and 0. With the fourth argument false
        // after InputWeapon(4), slot 3 takes weapon 12.
        me.InputWeapon(1);
        inventory.PickUpWeapon(11, -1, -1);
        Assert.Equal(new[] { 73, 11, 6, 7, 8, 9 }, inventory.weapons);
        Assert.Equal(2, me.CurrentWeapon);
        me.InputWeapon(0);
        inventory.PickUpWeapon(74, -1, -1);
        Assert.Equal(74, inventory.weapons[1]);
        Assert.Equal(0, me.CurrentWeapon);
        me.InputWeapon(4);
        inventory.PickUpWeapon(12, -1, -1, false);
        Assert.Equal(new[] { 73, 74, 6, 12, 8, 9 }, inventory.weapons);
        Assert.Equal(4, me.CurrentWeapon);

        me.InputWeapon(5);
        // DeleteWeapon(4) empties slot 4, and that slot's background returns to ItemBgs[0].
        inventory.DeleteWeapon(4);
        Assert.Equal(-1, inventory.weapons[4]);
        Assert.Equal(4, me.CurrentWeapon);
        Assert.Same(IngameScript.weaponItems.ItemBgs[0], GuiManager.instance.inventoryGui.transform.GetChild(4).GetComponent<Image>().sprite);

        GameObject model = me.Weapons[0].Item;
        // Room updates under this player's key behave as follows. A two-entry array changes
        // nothing, the first full copy rebuilds the slot-0 model and an identical copy keeps it.
        // An array holding 99 leaves it too, and 1 to 5 sets slot 1's id to 1.
        inventory.OnPhotonCustomRoomPropertiesChanged(new Hashtable { { key, new[] { 73, 74 } } });
        Assert.Same(model, me.Weapons[0].Item);
        inventory.OnPhotonCustomRoomPropertiesChanged(new Hashtable { { key, inventory.weapons.ToArray() } });
        Assert.True(model == null);
        model = me.Weapons[0].Item;
        inventory.OnPhotonCustomRoomPropertiesChanged(new Hashtable { { key, inventory.weapons.ToArray() } });
        Assert.Same(model, me.Weapons[0].Item);
        inventory.OnPhotonCustomRoomPropertiesChanged(new Hashtable { { key, new[] { 73, 1, 2, 3, 4, 99 } } });
        Assert.Same(model, me.Weapons[0].Item);
        inventory.OnPhotonCustomRoomPropertiesChanged(new Hashtable { { key, new[] { 73, 1, 2, 3, 4, 5 } } });
        Assert.Equal(1, me.Weapons[1].Id);
    }

    [Fact]
    public void InventoryGuiShowsTheSavedLoadoutAndSwitches()
    {
        // ChainS picks slot 0's model: 7 gives HandHeld_1, 4 gives HandHeld_0 and 10 gives
        // HandHeld_2. Slot 0 gets background ItemBgs[2], slot 1 gets ItemBgs[3], and the empty
        // slot 2 hides its icon.
        PlayerPrefs.SetInt("inventory0", 73);
        PlayerPrefs.SetInt("inventory1", 5);
        SaveSystem.SetInt("ChainS", 7);
        StartMatch(0);
        InventoryGui gui = InventoryGui.instatiate;
        WeaponItems items = IngameScript.weaponItems;
        Sprite Icon(int slot) { return gui.transform.GetChild(slot).GetChild(0).GetComponent<Image>().sprite; }
        Assert.Equal("HandHeld_1", Icon(0).name);
        Assert.Same(items.ItemBgs[2], gui.transform.GetChild(0).GetComponent<Image>().sprite);
        Assert.Same(items.Items[5].sprite, Icon(1));
        Assert.Same(items.ItemBgs[3], gui.transform.GetChild(1).GetComponent<Image>().sprite);
        Assert.False(gui.transform.GetChild(2).GetChild(0).gameObject.activeSelf);

        SaveSystem.SetInt("ChainS", 4);
        gui.RefreshInventory(new[] { 73, -1, -1, -1, -1, -1 });
        Assert.Equal("HandHeld_0", Icon(0).name);
        SaveSystem.SetInt("ChainS", 10);
        gui.RefreshInventory(new[] { 73, -1, -1, -1, -1, -1 });
        Assert.Equal("HandHeld_2", Icon(0).name);

        // Pressing slot button 1 makes CurrentWeapon 2, and pressing it again sets lastWeapon to
        // 0.
        gui.Press(1);
        Assert.Equal(2, CharacterMotor.myPlayer.CurrentWeapon);
        gui.Press(1);
        Assert.Equal(0, CharacterMotor.myPlayer.lastWeapon);
    }
}
