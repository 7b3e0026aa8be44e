/*
 * While enabled, animates a matchmaking label with dots, counts the elapsed wait time, and shows
 * the room's player count. On the master client it adds to photonManager's room time. At 15
 * seconds it steps the shown count up to MaxPlayers, one per second, and then sends an RPC to
 * every client; AllLoadGameUI makes only the master load the GameUI scene. The Q key and onClick
 * send the same RPC at any time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class waitPanel : MonoBehaviour
{
    [SerializeField] public Text pair_txt;  //配對中動畫
    [SerializeField] public Text waitTime_txt; //等待時間
    [SerializeField] public Text waitPlayer_txt; //等待人數
    public PhotonView photonView;
    [HideInInspector]
    public int roomtype;  //募集房間類型

    private float waitTime;
    private float waitTimeMin;
    private bool isGoToGameRoom;  //拼房間
  
    private void OnEnable()
    {
        waitPlayer_txt.text = string.Empty;
        waitTime = 0;
        waitTimeMin = 0;
        isGoToGameRoom = false;
        // Each enable resets the counters and starts a new label loop; coroutines stop when the
        // object is deactivated.
        StartCoroutine(DelayLeaveRoom());
    }

    /// <summary>
    /// 配對延遲離開函式
    /// </summary>
    /// <returns></returns>
    IEnumerator DelayLeaveRoom()
    {
        pair_txt.text = "配對中";
        for (int i = 0; i < 4; i++)
        {
            yield return new WaitForSeconds(0.5f);
            pair_txt.text += ".";
        }
        // Restarts itself after four dots, so the label goes from no dots to four every two
        // seconds while the object stays active.
        StartCoroutine(DelayLeaveRoom());
    }

    private void Update()
    {

        #region 等待時間
            // waitTime holds seconds within the current minute and waitTimeMin holds whole
            // minutes, both shown zero-padded to two digits.
            if (waitTime <= 59)
            {
                waitTime += Time.deltaTime;
            }
            else
            {
                waitTimeMin++;
                waitTime = 0;
            }
            waitTime_txt.text = "等待時間 " + waitTimeMin.ToString("00") + ":" + waitTime.ToString("00");
        #endregion

        #region 等待人數 & 進入遊戲流程
        if (PhotonNetwork.inRoom)
        {
            // Once the fill starts, DelayJoinRoom writes this label, so the live count stops
            // overwriting it.
            if (!isGoToGameRoom)
            {
                waitPlayer_txt.text = "等待人數 " + PhotonNetwork.room.PlayerCount + "/" + PhotonNetwork.room.MaxPlayers;
            }

            if (Input.GetKeyDown(KeyCode.Q))
            {
                photonView.RPC("AllLoadGameUI", PhotonTargets.All);
            }

            if (PhotonNetwork.isMasterClient)
            {
                // Room time accumulates only on the master, and the (int) == 15 check plus
                // isGoToGameRoom makes the fill start once a wait.
                photonManager.Manager._RoomTime += Time.deltaTime;
                if ((int)photonManager.Manager._RoomTime == 15 && !isGoToGameRoom)
                {
                    isGoToGameRoom = true;
                    StartCoroutine(DelayJoinRoom());
                }


            }

        }

        #endregion
    }

    IEnumerator DelayJoinRoom()
    {
        // Shows the count climbing one per second from the players in the room when the fill
        // starts, e.g. 2/4 goes to 3/4 then 4/4; the game loads when the shown count reaches
        // MaxPlayers.
        int playerCount = PhotonNetwork.room.PlayerCount;
        for (int i = 1; i <= PhotonNetwork.room.MaxPlayers - playerCount; i++)
        {
            yield return new WaitForSeconds(1);
            if (playerCount + i == PhotonNetwork.room.MaxPlayers)
            {
                photonView.RPC("AllLoadGameUI", PhotonTargets.All);
            }
            waitPlayer_txt.text = "等待人數 " + (playerCount + i) + "/" + PhotonNetwork.room.MaxPlayers;
        }
    }

    public void onClick()
    {
        photonView.RPC("AllLoadGameUI", PhotonTargets.All);
    }

    [PunRPC]
    void AllLoadGameUI(PhotonMessageInfo info)
    {
        // Every client receives the call, but only the master calls LoadLevel.
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.LoadLevel("GameUI");
        }    
    }
}
