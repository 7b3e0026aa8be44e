/*
 * Drives the game through guest signup, matchmaking and the table against a simulated Photon
 * server, then checks push-to-talk, voice groups and what happens when players or the connection
 * drop. Each test signs up a guest first. PhotonServer then adds, drops or disconnects players
 * while Engine advances frames or seconds, and the asserts check the scene, the room, the voice
 * groups and the scores that result.
 */
using UnityEngine;
using Xunit;

/// <summary>Push-to-talk and the room's voice group; a player leaving; the connection dropping.</summary>
public class VoiceTests : GameTest
{
    [Fact]
    public void VoiceButtonTransmitsWhileHeldAndTheRoomsGroupIsJoinedUntilLeaving()
    {
        SignUpGuest("說話者");
        MatchIntoNewTable(7);
        // The room property holds a boxed int, so it is unboxed to int before being narrowed to
        // the byte voice group.
        var voice = (byte)(int)PhotonNetwork.room.CustomProperties["RoomVoice"];
        WaitFor(() => GameManager.Instance.PlayerList.Count == 3, 5, "the seats");
        // One more frame after the seats fill lets the voice client take up the room's group
        // before it is checked.
        Engine.Step();
        Assert.Equal(voice, PhotonVoiceNetwork.Client.GlobalAudioGroup);
        Assert.Contains(voice, PhotonVoiceNetwork.Client.Groups);
        var mine = Seat(1).GetComponent<PhotonVoiceRecorder>();

        // Only the local seat's recorder should react to the button, so seat 2 must stay silent
        // while it is held.
        Pointer.MoveTo(GameHost.Find("VoiceBtn"));
        Pointer.Press();
        Engine.Step();
        Assert.True(mine.Transmit);
        Assert.False(Seat(2).GetComponent<PhotonVoiceRecorder>().Transmit);
        Pointer.Release();
        Engine.Step();
        Assert.False(mine.Transmit);

        // Two frames after leaving, every joined voice group must be gone.
        PhotonNetwork.LeaveRoom();
        Engine.Step(2);
        Assert.Empty(PhotonVoiceNetwork.Client.Groups);
    }

    [Fact]
    public void APlayerDroppingDuringAGameSendsEveryoneBackToTheLobby()
    {
        SignUpGuest("留下者");
        GameHost.Click("Room");
        WaitFor(() => PhotonNetwork.inRoom);
        var remote = PhotonServer.AddRemotePlayer("遠方");
        WaitForScene("GameUI", 20);
        Engine.Wait(3);
        // A nonzero score is planted so that reading zero later proves the drop reset it.
        GamePlayerScore.Instance.TotalPoint[TotalPointName.WitchTotalPoint] = 4;
        PhotonServer.DropRemotePlayer(remote.ID);
        WaitForScene("MainUI", 2);
        WaitFor(() => !PhotonNetwork.inRoom, 2);
        Assert.Equal(0, GamePlayerScore.Instance.TotalPoint[TotalPointName.WitchTotalPoint]);
        Assert.Empty(PhotonVoiceNetwork.Client.Groups);
    }

    [Fact]
    public void APlayerDroppingWhileWaitingRejoinsMatchmakingOnce()
    {
        SignUpGuest("等待者");
        GameHost.Click("Room");
        WaitFor(() => PhotonNetwork.inRoom);
        var firstRoom = PhotonNetwork.room.Name;
        // Adding a remote player and dropping it at once while waiting makes the client rematch
        // into a different room.
        PhotonServer.DropRemotePlayer(PhotonServer.AddRemotePlayer("甲").ID);
        WaitFor(() => PhotonNetwork.inRoom && PhotonNetwork.room.Name != firstRoom, 6, "the new room");
        var secondRoom = PhotonNetwork.room.Name;
        Assert.True(Active("WaitingDialog"));

        // A second drop in the new room must not start another rematch, so after six seconds the
        // client is still in the second room. The null-conditional keeps the check from throwing
        // if the client has left.
        PhotonServer.DropRemotePlayer(PhotonServer.AddRemotePlayer("乙").ID);
        Engine.Wait(6);
        Assert.Equal(secondRoom, PhotonNetwork.room?.Name);
    }

    [Fact]
    public void APlayerLeavingDuringTheAIFillRejoinsAndTheNewRoomFillsItsTable()
    {
        SignUpGuest("補位者");
        GameHost.Click("RoomType");
        GameHost.Click("RoomType");
        GameHost.Click("Room");
        WaitFor(() => PhotonNetwork.inRoom);
        var firstRoom = PhotonNetwork.room.Name;
        var remote = PhotonServer.AddRemotePlayer("丙");
        // The sixteen-second wait places the drop during the AI fill that the test name describes.
        Engine.Wait(16);
        PhotonServer.DropRemotePlayer(remote.ID);
        WaitFor(() => PhotonNetwork.inRoom && PhotonNetwork.room.Name != firstRoom, 6, "the new room");
        Engine.Step();
        // In the new room only the local player is counted, so the waiting label shows 1 of 5.
        Assert.Equal("等待人數 1/5", Text("WaitingDialog/WaitPlayer"));
        WaitForScene("GameUI", 20);
    }

    [Fact]
    public void ALostConnectionAtTheTableShowsLoadingUIAndEndsTheMatch()
    {
        SignUpGuest("桌邊斷線");
        MatchIntoNewTable(8);
        Engine.Wait(4);
        PhotonServer.DropConnection();
        Engine.Step(2);
        Assert.Equal("LoadingUI", GameHost.Scene);
        // ThisGameTimes back at zero shows the match was ended.
        Assert.Equal(0, GamePlayerScore.Instance.ThisGameTimes);
        // The master's wait for the players' gems reads the room that is gone; Unity logs that and ends the wait.
        Assert.IsType<NullReferenceException>(Assert.Single(Engine.Errors));
        // The expected error is cleared so that only unexpected ones stay in Engine.Errors.
        Engine.Errors.Clear();
        WaitFor(() => PhotonNetwork.connected && PhotonNetwork.insideLobby, 6, "the reconnection");
        GameHost.Click("Guest");
        WaitForScene("MainUI");
    }

    [Fact]
    public void ALostConnectionShowsLoadingUIAndReconnectsAfterFiveSeconds()
    {
        SignUpGuest("斷線者");
        PhotonServer.DropConnection();
        Engine.Step(2);
        Assert.Equal("LoadingUI", GameHost.Scene);
        Assert.False(PhotonNetwork.connected);
        // The client is still offline at 4.5 seconds and must reconnect within the next second,
        // which bounds the retry delay near five seconds.
        Engine.Wait(4.5f);
        Assert.False(PhotonNetwork.connected);
        WaitFor(() => PhotonNetwork.connected && PhotonNetwork.insideLobby, 1, "the reconnection");
    }
}
