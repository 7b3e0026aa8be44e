/*
 * Matches the local player into a Photon room. A room click joins a random listed room that has
 * the same RoomType, is open and has a free seat; if there is none, it creates a new room. Either
 * way the waiting dialog opens, tagged with the room type. Only one instance is kept in Manager.
 * The leave button, wired on Awake, removes the player's networked objects, leaves the room and
 * hides the dialog. The room type sets both the seat count and the card level.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class RoomManager : MonoBehaviour
{
    public static RoomManager Manager = null;

    public GameObject WaitingDialog;
    public Button LeaveRoom_btn;

    private void Awake()
    {
        if (Manager == null)
        {
            Manager = this;
        }
        else
        {
            Destroy(this);
        }

        LeaveRoom_btn.onClick.AddListener(() =>
        {
            OnClick_LeaveRoom();
        });
    }

    public void OnClick_Room(int roomtype, int GameNumber)
    {
        Debug.Log("OnClick_Room:" + roomtype);
        Debug.Log(PhotonNetwork.GetRoomList().Length);
        if (PhotonNetwork.GetRoomList().Length > 0)
        {
            // RoomType can be read from listed rooms because CreatNewRoom exposes it to the lobby.
            RoomInfo[] _room = PhotonNetwork.GetRoomList().Where(s => (int)s.CustomProperties["RoomType"] == roomtype && s.IsOpen == true && s.PlayerCount < s.MaxPlayers).ToArray();
            Debug.Log("Slect:" + _room.Length);
            if (_room.Length >= 1)
            {
                // Integer Random.Range excludes the upper bound, so each index from 0 to Length-1
                // can be picked.
                RoomInfo _hit = _room[Random.Range(0, _room.Length)];
                JoinRoom(_hit.Name, roomtype);
            }
            else
            {
                CreatNewRoom(roomtype, GameNumber);
            }
        }
        else
        {
            CreatNewRoom(roomtype, GameNumber);
        }
    }

    private void OnClick_LeaveRoom()
    {
        PhotonNetwork.DestroyPlayerObjects(PhotonNetwork.player);
        PhotonNetwork.LeaveRoom();
        WaitingDialog.SetActive(false);
    }

    public void CreatNewRoom(int RoomType,int GameNumber)
    {
        Debug.Log("CreatNewRoom Type:" + RoomType);

        // Integer Random.Range excludes the top, giving 10000 to 99998, and the same number names
        // the room and is stored as RoomVoice.
        int RandomRoomNumber = Random.Range(10000, 99999);
        RoomOptions Options = new RoomOptions();

        Options.IsOpen = true;
        // Room type 2 gives 4 seats, matching the "4 人局" label RoomItem shows for it.
        Options.MaxPlayers = (byte)(RoomType + 2);

        Options.Plugins= new string[] { "GameRoomPlugin"};

        ExitGames.Client.Photon.Hashtable Properties = new ExitGames.Client.Photon.Hashtable();
        Properties.Add("RoomType", RoomType);
        Properties.Add("RoomTime", 20); //遊戲時間 *可更改
        Properties.Add("RoomRandomCards", SelectRoom(RoomType));
        Properties.Add("RoomVoice", RandomRoomNumber);
        Properties.Add("GameTimes", GameNumber);
        Options.CustomRoomProperties = Properties;

        // Only these three keys are visible in the lobby room list, so RoomRandomCards and
        // RoomVoice are seen only inside the room.
        Options.CustomRoomPropertiesForLobby = new string[] { "RoomType", "RoomTime", "GameTimes" };

        // JoinOrCreateRoom joins the room if that name already exists, and the dialog opens at
        // once without waiting for the result.
        PhotonNetwork.JoinOrCreateRoom("Room" + RandomRoomNumber, Options, TypedLobby.Default);
        WaitingDialog.SetActive(true);
        WaitingDialog.GetComponent<waitPanel>().roomtype = RoomType;
        Debug.Log("CreateRoom " + RandomRoomNumber);
    }

    public void JoinRoom(string RoomName, int Roomtype)
    {
        Debug.Log("JoinRoom:" + RoomName);
        waitJoinRoom(RoomName, Roomtype);
    }

    public void waitJoinRoom(string RoomName, int Roomtype)
    {
        PhotonNetwork.JoinRoom(RoomName);
        WaitingDialog.SetActive(true);
        WaitingDialog.GetComponent<waitPanel>().roomtype = Roomtype;
    }

    /// <summary>
    /// Types 2 to 6 map to card levels, with 5 and 6 both giving Level5, and any other value,
    /// including 0 and 1, gets Level1.
    /// </summary>
    public RoomRandomCards SelectRoom(int RoomType)
    {
        switch (RoomType)
        {
            case 2:
                return RoomRandomCards.Level2;
            case 3:
                return RoomRandomCards.Level3;
            case 4:
                return RoomRandomCards.Level4;
            case 5:
                return RoomRandomCards.Level5;
            case 6:
                return RoomRandomCards.Level5;
            default:
                return RoomRandomCards.Level1;
        }
    }
}
