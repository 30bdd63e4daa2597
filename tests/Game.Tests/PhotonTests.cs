/*
 * Tests for Photon-driven flows: the Reset scene loading the match, joining a private room by
 * name, and kill and death tallies sent through an RPC in offline mode.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PhotonTests : SceneTest
{
    [Fact]
    public void ResetLoadsTheMatchThroughPhoton()
    {
        Engine.Load("Reset");
        Engine.Step();
        // After one step the Reset scene has been replaced by one holding KillAndDeathCounter,
        // with no loadScene left.
        Assert.Null(Find<loadScene>());
        Assert.NotNull(Find<KillAndDeathCounter>());
    }

    [Fact]
    public void JoinPrivateRoomJoinsTheUpperCaseNameOrSaysWhyNot()
    {
        PlayerPrefs.SetString("JoinPriv", "nope");
        Engine.Load("Lobby");
        Engine.Step();
        JoinPrivateRoom join = Find<JoinPrivateRoom>();
        InputField field = Get<InputField>(join, "inputField");
        Text notExist = Get<Text>(join, "NotExisit");
        Assert.Equal("nope", field.text);

        join.Join();
        Engine.Step();
        Assert.True(notExist.gameObject.activeSelf);
        Assert.Equal("Room does not exist", notExist.text);
        Assert.Null(PhotonNetwork.room);

        // The name is stored in JoinPriv as typed but the room joined is its upper-case form; a
        // later failed join keeps the current room.
        field.text = "west2";
        join.Join();
        Assert.Equal("west2", PlayerPrefs.GetString("JoinPriv"));
        Assert.Equal("WEST2", PhotonNetwork.room.Name);
        Assert.Equal(2, PhotonNetwork.playerList.Length);

        field.text = "west1";
        join.Join();
        Assert.Equal("Join room failed.", notExist.text);
        Assert.Equal("WEST2", PhotonNetwork.room.Name);
    }

    [Fact]
    public void KillAndDeathTalliesArriveThroughTheRpc()
    {
        // Offline mode with a created room runs the RPCs locally, so tallies update at once: two
        // kills for 7, one death for 3, and no kill entry for 3.
        PhotonNetwork.offlineMode = true;
        PhotonNetwork.CreateRoom("local");
        Engine.Load("Western");
        KillAndDeathCounter counter = KillAndDeathCounter.instance;
        counter.SendKill(7);
        counter.SendKill(7);
        counter.SendDeath(3);
        Assert.Equal(2, counter.Kills[7]);
        Assert.Equal(1, counter.Death[3]);
        Assert.False(counter.Kills.ContainsKey(3));
    }
}
