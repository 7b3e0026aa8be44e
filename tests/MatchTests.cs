/*
 * Checks how the lobby's Room button finds or creates a Photon room on PhotonServer. It also
 * checks how a waiting room ends: filled by players, left, or filled with AI seats once the wait
 * runs out. ListedRoom builds the options for a listed room of a given type, so tests can place
 * rooms that the lobby may or may not join.
 */
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

/// <summary>Matchmaking from the lobby's Room button to the table.</summary>
public class MatchTests : GameTest
{
    /// <summary>
    /// Seats are type + 2, so type 1 gives a three-seat room. Only the type, time and round count
    /// are listed for the lobby.
    /// </summary>
    static RoomOptions ListedRoom(int type, bool open = true) => new RoomOptions
    {
        IsOpen = open,
        MaxPlayers = (byte)(type + 2),
        CustomRoomProperties = new Hashtable { { "RoomType", type }, { "RoomTime", 20 }, { "RoomRandomCards", (int)RoomRandomCards.Level1 }, { "RoomVoice", 10001 }, { "GameTimes", 2 } },
        CustomRoomPropertiesForLobby = new[] { "RoomType", "RoomTime", "GameTimes" },
    };

    [Fact]
    public void RoomJoinsAnOpenListedRoomOfTheTypeAndAFullRoomStartsAtOnce()
    {
        SignUpGuest("小明");
        // Of the three rooms, one is another type and one is closed, so only Room10001 may be
        // joined. The joining player is therefore not master.
        PhotonServer.AddRoom("Room20001", ListedRoom(2));
        PhotonServer.AddRoom("Room10002", ListedRoom(1, open: false));
        PhotonServer.AddRoom("Room10001", ListedRoom(1));
        GameHost.Click("Room");
        WaitFor(() => PhotonNetwork.inRoom, what: "the room");
        Assert.Equal("Room10001", PhotonNetwork.room.Name);
        Assert.False(PhotonNetwork.isMasterClient);
        WaitFor(() => Text("WaitPlayer") == "等待人數 2/3", 2, "the player count");

        // The third player fills the room, and the table opens at once, with no waiting time.
        PhotonServer.AddRemotePlayer("Remote2");
        Engine.Step(2);
        Assert.Equal("GameUI", GameHost.Scene);
    }

    [Fact]
    public void RoomCreatesARoomThatCanBeLeftOrFillsWithAiSeatsAfter15Seconds()
    {
        SignUpGuest("小明");
        // A listed room of the type that is already full is not picked.
        PhotonServer.AddRoom("Room10003", ListedRoom(1), remotePlayers: 3);
        GameHost.Click("Room");
        WaitFor(() => PhotonNetwork.inRoom, what: "the room");
        var room = PhotonNetwork.room;
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.Equal(3, room.MaxPlayers);
        // The created room is named "Room" followed by its RoomVoice, and its properties match
        // ListedRoom's type-1 values.
        Assert.Equal("Room" + room.CustomProperties["RoomVoice"], room.Name);
        Assert.Equal((1, 20, (int)RoomRandomCards.Level1, 2), ((int)room.CustomProperties["RoomType"], (int)room.CustomProperties["RoomTime"],
            (int)room.CustomProperties["RoomRandomCards"], (int)room.CustomProperties["GameTimes"]));
        WaitFor(() => Text("WaitTime") == "等待時間 00:05", 6, "the waiting time");
        Assert.Equal("等待人數 1/3", Text("WaitPlayer"));

        // Leaving removes the created room, so only the full room stays listed.
        GameHost.Click("LeaveRoom");
        Assert.False(Active("WaitingDialog"));
        WaitFor(() => PhotonNetwork.insideLobby, 2, "the lobby");
        Assert.Equal(new[] { "Room10003" }, PhotonNetwork.GetRoomList().Select(r => r.Name));

        GameHost.Click("Room");
        WaitFor(() => PhotonNetwork.inRoom, what: "the room");
        // At 14.5 seconds the player is still in the lobby, and the first AI seat joins shortly
        // after the 15-second wait.
        Engine.Wait(14.5f);
        Assert.Equal("MainUI", GameHost.Scene);
        WaitFor(() => Text("WaitPlayer") == "等待人數 2/3", 2, "the first AI seat");

        // Left while the AI seats fill: the next wait fills them again.
        GameHost.Click("LeaveRoom");
        WaitFor(() => PhotonNetwork.insideLobby, 2, "the lobby");
        GameHost.Click("Room");
        WaitFor(() => PhotonNetwork.inRoom, what: "the room");
        Engine.Wait(14.5f);
        WaitFor(() => Text("WaitPlayer") == "等待人數 2/3", 2, "the first AI seat again");
        WaitForScene("GameUI", 2);
        WaitFor(() => GameManager.Instance.PlayerList.Count == 3, 5, "the AI seats");

        // Four seats: a player who joins while the AI seats fill does not stop the table opening.
        GameHost.Start();
        Boot();
        GameHost.Click("Guest");
        WaitForScene("MainUI");
        GameHost.Click("RoomType");
        GameHost.Click("Room");
        WaitFor(() => PhotonNetwork.inRoom, what: "the room");
        Engine.Wait(14.5f);
        WaitFor(() => Text("WaitPlayer") == "等待人數 3/4", 3, "two AI seats");
        PhotonServer.AddRemotePlayer("Remote2");
        WaitForScene("GameUI", 2);
    }
}
