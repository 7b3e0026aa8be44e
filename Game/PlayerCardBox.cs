/*
 * Acts as a drop target that sends the dragged card to the panic player. While the pointer is over
 * this collider with a card being dragged, a mouse release sets waitMouse, and that wakes
 * waitMouseUP. The card is only played if the effect timer is still active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerCardBox : MonoBehaviour {
    public static PlayerCardBox Instance;
    public GameObject PlayerShowPanel;
    public GameObject FireCard;
    /// <summary>
    /// waitMouse is the release signal the coroutine waits on; StartWait is true only while a
    /// dragged card is over the box.
    /// </summary>
    bool waitMouse;
    bool StartWait;

    private void Awake() {
        if (Instance == null) {
            Instance = this;
        }
    }
    void Update() {
        if (StartWait) {
            if (Input.GetMouseButtonUp(0)) {
                waitMouse = true;
            }
        }
        else {
            // A release anywhere else resets the hand's card numbers.
            if (Input.GetMouseButtonUp(0)) {
                MyCard.Instance.ResetCardNumber();
            }
        }
    }
    void OnEnable() {
        transform.GetChild(0).gameObject.SetActive(true);
    }
    /// <summary>
    /// A new wait coroutine starts every time a dragged card enters, in place of any older wait.
    /// </summary>
    private void OnMouseEnter() {
        if (MyCard.Instance.DragCard != null) {
            FireCard = MyCard.Instance.DragCard.gameObject;
            waitMouse = false;
            StopAllCoroutines();
            StartCoroutine(waitMouseUP(MyCard.Instance.DragCard));
            StartWait = true;
        }
    }
    private void OnMouseExit() {
        // Leaving clears only StartWait, so the pending coroutine keeps waiting until a release
        // over the box.
        StartWait = false;
    }
    IEnumerator waitMouseUP(Card DragCard) {
        yield return new WaitUntil(() => waitMouse == true);
        // If the effect timer has ended, the coroutine exits and nothing is sent.
        if (TimeManager.manager.Effect_bool) {
            TimeManager.manager.StopEffectCD();
            RotateBGCam.Instance.deltaX = 0;
            waitMouse = false;
            StartWait = false;
            // The RPC carries the panic player's ID, the card type as an int and the sender's ID,
            // and goes to every client.
            GameManager.Instance.photonView.RPC("PanicSendCardToFirstPlayer", PhotonTargets.All,
                Cardeffect_Panic.Instance.PanicPlayerID,(int)DragCard.cardType,PhotonNetwork.player.ID);
            // The card is taken from the cover cards if there are any, otherwise from the normal
            // hand.
            if (MyCard.Instance.CoverCards.Count == 0) {
                MyCard.Instance.LoseCard(DragCard);
            }
            else {
                MyCard.Instance.LoseCoverCard(DragCard);
            }
            MyCard.Instance.SelectCardsWhite();
            gameObject.transform.GetChild(0).gameObject.SetActive(false);
            PlayerShowPanel.GetComponent<PanicCards>().PanicSetActive();
        }
    }
}
