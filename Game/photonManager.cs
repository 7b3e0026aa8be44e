/*
 * Keeps one persistent Photon connection and changes scenes from its callbacks. It connects on
 * Start. After a failure or disconnect it calls Reconnect five seconds later, and
 * IsReconnectConnectServer keeps only one retry waiting. When a room fills, clients already in it
 * load GameUI. If a player leaves mid-game, everyone left returns to MainUI and leaves the room.
 * If a player leaves a room that is still filling, this client leaves and searches again through
 * RoomManager. Leaving a room clears scores, the game count and voice groups.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class photonManager : Photon.PunBehaviour
{
    public static photonManager Manager = null;

    public float _RoomTime;

    private bool IsReconnectConnectServer = false;
    private bool IsReJoinRoomFirst = true;

    void Awake()
    {
        if (Manager == null)
        {
            Manager = this;
        }
        else
        {
            // A duplicate removes only this component, and its object is not kept across loads.
            Destroy(this);
            return;
        }
        // Keeping the component keeps its whole object alive across scene loads.
        DontDestroyOnLoad(this);

        // Makes the master client's LoadLevel calls move other clients in the room to the same
        // scene.
        PhotonNetwork.automaticallySyncScene = true;
        Application.targetFrameRate = 60;
    }

    void Start()
    {
        ConnectServer();
    }

    private void ConnectServer()
    {
        PhotonNetwork.ConnectUsingSettings(string.Empty);
    }

    private IEnumerator ReconnectConnectServer(float delaytime)
    {
        // Set for the whole wait, so failure callbacks that arrive meanwhile do not start a second
        // retry.
        IsReconnectConnectServer = true;
        yield return new WaitForSeconds(delaytime);
        PhotonNetwork.Reconnect();
        IsReconnectConnectServer = false;
    }

    //--------------------------Connect Server--------------------------

    public override void OnConnectedToPhoton()
    {
        Debug.Log("Scuesse Connect To Server:" + PhotonNetwork.ServerAddress);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public override void OnConnectionFail(DisconnectCause cause)
    {
        Debug.Log("Faile Connect To Server:" + PhotonNetwork.ServerAddress);
        if (!IsReconnectConnectServer)
            StartCoroutine(ReconnectConnectServer(5f));
    }

    public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Debug.Log("Faile Connect To Server:" + PhotonNetwork.ServerAddress);
        if (!IsReconnectConnectServer)
            StartCoroutine(ReconnectConnectServer(5f));
    }

    public override void OnDisconnectedFromPhoton()
    {
        Debug.Log("Server Disconnected:" + PhotonNetwork.ServerAddress);
        // Goes back to the loading scene, which waits for a login before opening MainUI.
        PhotonNetwork.LoadLevel("LoadingUI");
        if (!IsReconnectConnectServer)
            StartCoroutine(ReconnectConnectServer(5f));
    }

    //--------------------------Lobby--------------------------

    public override void OnJoinedLobby()
    {
        Debug.Log("JoinedLobby");
    }

    public override void OnLeftLobby()
    {
        Debug.Log("OnLeftLobby");
        // Re-arms the one-time rejoin that OnPhotonPlayerDisconnected makes from MainUI.
        IsReJoinRoomFirst = true;
    }

    public override void OnCreatedRoom()
    {
        Debug.Log("CreatedRoom");
    }
    //--------------------------Room--------------------------

    public override void OnJoinedRoom()
    {
        Debug.Log("JoinedRoom");
        _RoomTime = 0;
    }

    public override void OnLeftRoom()
    {
        Debug.Log("LeftRoom");
        GamePlayerScore.Instance.ZeroAllPoint();
        GamePlayerScore.Instance.ThisGameTimes = 0;
        // An empty removal array with nothing to add takes this client out of every voice interest
        // group.
        PhotonVoiceNetwork.Client.ChangeAudioGroups(new byte[0], null);
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        Debug.Log("OnPhotonPlayerConnected:" + newPlayer.NickName);
        // Only the arrival that fills the last seat starts the game; in a 4-seat room, that is the
        // fourth player.
        if (PhotonNetwork.room.PlayerCount == PhotonNetwork.room.MaxPlayers)
        {
            PhotonNetwork.LoadLevel("GameUI");
        }
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        Debug.Log("OnPhotonPlayerDisconnected:" + otherPlayer.ID);
        if (SceneManager.GetActiveScene().name == "GameUI")
        {
            // Cleared so a later departure seen in MainUI starts no rejoin until OnLeftLobby sets
            // it again.
            IsReJoinRoomFirst = false;
            GamePlayerScore.Instance.ZeroAllPoint();
            PhotonVoiceNetwork.Client.ChangeAudioGroups(new byte[0], null);
            PhotonNetwork.LoadLevel("MainUI");
            PhotonNetwork.LeaveRoom();
        }
        // While still waiting in MainUI, the first departure makes this client leave and search
        // again; the flag stops repeats.
        if (SceneManager.GetActiveScene().name == "MainUI" && PhotonNetwork.inRoom && IsReJoinRoomFirst)
        {
            IsReJoinRoomFirst = false;
            StartCoroutine(ReJoinRoom());
        }
    }

    public override void OnPhotonMaxCccuReached()
    {
        Debug.Log("OnPhotonMaxCccuReached");
    }

    IEnumerator ReJoinRoom()
    {
        PhotonNetwork.LeaveRoom();
        RoomManager.Manager.WaitingDialog.SetActive(false);
        // Waits to be back in the lobby, then waits a random 1 to 4 seconds, since integer Range
        // excludes 5, before searching again with the same type and game count.
        yield return new WaitUntil(() => PhotonNetwork.insideLobby);
        yield return new WaitForSeconds(UnityEngine.Random.Range(1, 5));
        RoomManager.Manager.OnClick_Room(MainManager.Manager.RoomType, MainManager.Manager.GameNumber);
    }
}
