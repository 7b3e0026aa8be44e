/*
 * Shows one card per room seat for the panic effect, lets the table flip the seats listed in
 * Cardeffect_Panic.TurnCards, and then plays a shuffle sequence. Start builds the cards a second
 * after load. SelectPrefabTurnCards flips the chosen ones. PanicSetActive and the end of
 * AnimShuffle each toggle the panel under child 1, so the two calls must come in pairs. When the
 * shuffle ends, exactly one client reports it through GameManager.PanicEndShuffle: the owner of
 * the panic player, or the master client when that player is an AI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanicCards : MonoBehaviour {
    public static PanicCards Instance;
    public GameObject PanicPrefab;
    public GameObject PanicListPrefab;
    public GameObject ShuffleBG;
    public Animator PanicShuffle;

    /// <summary>
    /// Row number of the card that was placed last; it is compared with i / 4 to decide when a new
    /// row is needed.
    /// </summary>
    int ListIndex = 0;
    Transform nowList;
    /// <summary>
    /// The index in this list is ChildID - 1, which SelectPrefabTurnCards relies on.
    /// </summary>
    List<PanicChild> PanicList = new List<PanicChild>();

    private void Awake() {
        if (Instance == null) {
            Instance = this;
        }
        else {
            // Only the duplicate component is removed, not its GameObject.
            Destroy(this);
        }
    }

    IEnumerator Start() {
        yield return new WaitForSeconds(1);
        // The first row is created before the loop, so seats 0 to 3 go into it without starting a
        // new one.
        nowList = Instantiate(PanicListPrefab, this.gameObject.transform.GetChild(1)).transform;
        for (int i = 0; i < PhotonNetwork.room.MaxPlayers; i++) {
            // Cards go in rows of four: with MaxPlayers 6, i = 0..3 fills row 0, and at i = 4
            // ListIndex becomes 1 and a second row takes seats 5 and 6.
            if (i / 4 == ListIndex) {
                PanicChild PanicObject = Instantiate(PanicPrefab, nowList).GetComponent<PanicChild>();
                PanicObject.ChildID = i + 1; //每個牌都有自己的玩家ID作區別
                PanicList.Add(PanicObject);
            }
            else {
                ListIndex = i / 4;
                nowList = Instantiate(PanicListPrefab, this.gameObject.transform.GetChild(1)).transform;
                PanicChild PanicObject = Instantiate(PanicPrefab, nowList).GetComponent<PanicChild>();
                PanicObject.ChildID = i + 1;
                PanicList.Add(PanicObject);
            }
        }
    }
    /// <summary>
    /// For each card, the position i + 1 equals its ChildID; any card whose ID appears in TurnCards
    /// is flipped. A repeated ID only flips the same card twice.
    /// </summary>
    public void SelectPrefabTurnCards() {
        for (int i = 0; i < PanicList.Count; i++) {
            for (int j = 0; j < Cardeffect_Panic.Instance.TurnCards.Count; j++) {
                if (i + 1 == Cardeffect_Panic.Instance.TurnCards[j]) {
                    PanicList[i].StartTurnCard();
                }
            }
        }
    }
    void ResetPrefabTurnCards() {
        for (int i = 0; i < PanicList.Count; i++) {
            PanicList[i].CloseCard();
        }
    }



    public void PanicSetActive() {
        gameObject.transform.GetChild(1).gameObject.SetActive(!gameObject.transform.GetChild(1).gameObject.activeSelf);
        ShuffleBG.SetActive(true);
    }
    public void PublicAnimShuffle() {
        StartCoroutine(AnimShuffle());
    }
    IEnumerator AnimShuffle() {
        yield return new WaitForSeconds(.2f);
        // Hides the first child of each card; PanicChild.OnEnable shows it again the next time the
        // card is enabled.
        foreach (PanicChild panic in PanicList) {
            panic.transform.GetChild(0).gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(1);
        for (int i = 0; i < PanicList.Count; i++) {
            // Each card slides to the world origin over one second, with each start 0.1 s after
            // the previous one.
            iTween.MoveTo(PanicList[i].gameObject, iTween.Hash("position", new Vector3(0, 0, 0), "isLocal", false, "time", 1));
            yield return new WaitForSeconds(.1f);
        }
        yield return new WaitForSeconds(1);
        ResetPrefabTurnCards();
        GameManager.Instance.PanicUI.SetActive(false);
        gameObject.transform.GetChild(1).gameObject.SetActive(!gameObject.transform.GetChild(1).gameObject.activeSelf);
        // TurnCards is cleared only after ResetPrefabTurnCards has closed every flipped card.
        Cardeffect_Panic.Instance.TurnCards.Clear();
        PanicShuffle.gameObject.SetActive(true);
        AudioManager.Manager.PlaySoundEffect("AUDIO_PANIC");
        // ShuffleBG is hidden once the shuffle clip is 60% through, then the code waits for the
        // clip to finish plus one more second.
        yield return new WaitUntil(() => PanicShuffle.GetCurrentAnimatorStateInfo(0).normalizedTime > .6);
        ShuffleBG.SetActive(false);
        yield return new WaitUntil(() => PanicShuffle.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f);
        yield return new WaitForSeconds(1f);
        PanicShuffle.gameObject.SetActive(false);
        yield return new WaitForSeconds(.5f);
        // A human panic player is reported by its own client with its Photon ID. An AI panic
        // player is reported only by the master client, so no client sends it twice.
        for (int i = 0; i < GameManager.Instance.PlayerList.Count; i++) {
            if (GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().PlayerID == Cardeffect_Panic.Instance.PanicPlayerID &&
                GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().isMine) {
                GameManager.Instance.PanicEndShuffle(PhotonNetwork.player.ID);
            }
            else if (GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().PlayerID == Cardeffect_Panic.Instance.PanicPlayerID &&
                GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().isAIPlayer)
            {
                if (PhotonNetwork.isMasterClient)
                    GameManager.Instance.PanicEndShuffle(GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().PlayerID);
            }
        }
    }
}
