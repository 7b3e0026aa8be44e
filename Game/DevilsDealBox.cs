/*
 * Acts as the drop target for giving a card in the devil's deal. When a dragged card enters the
 * box, a coroutine waits for the mouse release. If the effect timer is still on, it then sends the
 * card's type to every client, removes the card from the hand and stops the effect countdown.
 * StartWait marks that a dragged card is over the box, and waitMouse carries the release from
 * Update to the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DevilsDealBox : MonoBehaviour {
    public static DevilsDealBox Instance;
    private bool waitMouse;
    private bool StartWait;
    public GameObject FireCard;

    void Awake() {
        if (Instance == null)
            Instance = this;
    }

    void Update() {
        if (StartWait) {
            if (Input.GetMouseButtonUp(0)) {
                waitMouse = true;
            }
        }
        else if (Input.GetMouseButtonUp(0)) {
            MyCard.Instance.ResetCardNumber();
        }
    }

    void OnMouseEnter() {
        if (MyCard.Instance.DragCard != null) {
            FireCard = MyCard.Instance.DragCard.gameObject;
            // Each time a dragged card enters, a new waiter takes the place of any older one.
            waitMouse = false;
            StopAllCoroutines();
            StartCoroutine(waitMouseUP(MyCard.Instance.DragCard));
            StartWait = true;
        }
    }

    void OnMouseExit() {
        StartWait = false;
        // The drag reference is dropped on exit, so a release outside the box gives nothing.
        if (MyCard.Instance.DragCard != null)
            MyCard.Instance.DragCard = null;
    }

    IEnumerator waitMouseUP(Card DragCard) {
        yield return new WaitUntil(() => waitMouse == true);
        if (TimeManager.manager.Effect_bool) {
            waitMouse = false;
            StartWait = false;
            //影響自己的事件
            DragCard.ShowCard = false;
            GameManager.Instance.photonView.RPC("ClosePlayerTime", PhotonTargets.All, PhotonNetwork.player.ID);
            GameManager.Instance.photonView.RPC("DevilsDealChangeCard", PhotonTargets.All, GameManager.Instance.DevilsDealPlayerID, (int)DragCard.cardType);
            GameManager.Instance.DevilsDealChangeFinsh = true;
            MyCard.Instance.LoseCard(DragCard);
            MyCard.Instance.SelectCardsWhite();
            TimeManager.manager.StopEffectCD();
            RotateBGCam.Instance.deltaX = 0;
        }
    }
}
