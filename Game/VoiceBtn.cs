/*
 * Push-to-talk button: holding it makes the local player's voice recorder transmit, and releasing
 * it stops transmission. The recorder is found once the room is full, taking the PlayerList entry
 * marked as the local player's.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class VoiceBtn : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private PhotonVoiceSettings PVS;
    private PhotonVoiceRecorder PVR;

    void Start ()
    {
        StartCoroutine(WaitPlayerList());
    }

    IEnumerator WaitPlayerList()
    {
        // Waits until every seat has a player object, so the local player's entry is sure to be in
        // PlayerList.
        yield return new WaitUntil(() => GameManager.Instance.PlayerList.Count == PhotonNetwork.room.MaxPlayers);
        PVS = photonManager.Manager.GetComponent<PhotonVoiceSettings>();
        for (int i = 0; i < GameManager.Instance.PlayerList.Count; i++)
        {
            if (GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().isMine) //如果是自己的Player
            {
                PVR = GameManager.Instance.PlayerList[i].GetComponent<PhotonVoiceRecorder>();
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // PVR stays unset until the room is full and the local player is found; a press before
        // then does nothing.
        if (PVR != null) PVR.Transmit = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (PVR != null) PVR.Transmit = false;
    }
}
