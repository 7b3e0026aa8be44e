/*
 * Shows one seat's card with that player's nickname, and can show or hide its flip face when
 * PanicCards asks.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanicChild : MonoBehaviour {
    public GameObject TurnCard;
    public Text Child_txt;
    [HideInInspector] public int ChildID;
    /// <summary>
    /// ChildID is set by PanicCards right after Instantiate, before this Start runs; if no player
    /// has that ID, the text stays as it was.
    /// </summary>
    private void Start() {
        for (int i = 0; i < GameManager.Instance.PlayerList.Count; i++) {
            if(GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().PlayerID == ChildID) {
                Child_txt.text = GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().PlayerNickname;
            }
        }
    }
    void OnEnable() {
        transform.GetChild(0).gameObject.SetActive(true);
    }
    public void StartTurnCard() {
        TurnCard.SetActive(true);
    }
    public void CloseCard() {
        TurnCard.SetActive(false);
    }
}
