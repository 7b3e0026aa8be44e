/*
 * Creates the local player's card objects, hands them to MyCard and then starts the first turn.
 * StartCards holds boxed card values that are set from outside. Each value indexes both sprite
 * arrays and is cast to CardType, so the sprite order must follow the enum. Start deals the
 * opening four cards. After that, the current player's client shows its turn and countdown, while
 * the other clients show whose turn it is. BigPanicReDeal deals every entry of StartCards the same
 * way but does no turn handling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DealController : MonoBehaviour {
    public static DealController Instance;
    public GameObject cardPrefab;
    public Transform fromCard;
    public Sprite[] CardSprite; //牌面圖片小
    public Sprite[] CardSprite_Big; //牌面圖片大
    public Sprite[] CardBackSprite; //卡背圖片
    public object[] StartCards = new object[0];

    void Awake() {
        if (Instance == null)
            Instance = this;
        else
            Destroy(this);
    }

    // Use this for initialization
    void Start() {
        StartCoroutine(DealCardToPlayer());
    }

    /// <summary>
    /// Only instantiates cardPrefab under this object at fromCard's local position; the caller sets
    /// its face and type.
    /// </summary>
    public GameObject RandomCenerateCard() {
        var RandomCard = Instantiate(cardPrefab, gameObject.transform);
        RandomCard.transform.localPosition = fromCard.localPosition;
        return RandomCard;
    }

    IEnumerator DealCardToPlayer() {
        // Checks StartCards every frame until its length reaches three, so nothing is dealt before
        // StartCards is replaced.
        yield return new WaitUntil(() => StartCards.Length >= 3);
        for (int i = 0; i < 4; i++) {
            GameObject card = RandomCenerateCard();
            card.GetComponent<Card>().card_s.sprite = CardSprite[(int)StartCards[i]];
            card.GetComponent<Card>().card_b.sprite = CardSprite_Big[(int)StartCards[i]];
            card.GetComponent<Card>().SetCardInfo(i, (CardType)StartCards[i]);
            yield return new WaitForSeconds(0.8f);
            MyCard.Instance.AddCard(card);
        }
        GameManager.Instance.StartPanel.SetActive(true);
        if (GameManager.Instance.NowPlayer == PhotonNetwork.player.ID) {
            // Each wait lets an animation reach 95% before the next step, so the turn banner
            // follows the start panel, and the countdown and card selection follow the banner.
            yield return new WaitUntil(() => GameManager.Instance.StartPanel.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f);
            GameManager.Instance.yourTurn.SetActive(true);
            yield return new WaitUntil(() => GameManager.Instance.yourTurn.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f);
            TimeManager.manager.Countdown();
            GameManager.Instance.CanShowCards = true;
            MyCard.Instance.SelectCards();
        }
        else {
            GameManager.Instance.ShowCardRotation(GameManager.Instance.NowPlayer);
            // Only the master client starts an AI turn, so it runs once, while every client starts
            // the current player's show-card timer.
            if (PhotonNetwork.player.IsMasterClient) {
                for (int i = 0; i < GameManager.Instance.PlayerList.Count; i++) {
                    if (GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().PlayerID == GameManager.Instance.NowPlayer && GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().isAIPlayer == true) {
                        GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().AIPlayer();
                    }
                    if (GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().PlayerID == GameManager.Instance.NowPlayer) {
                        GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().StartShowCardTime();
                    }
                }
            }
            else {
                for (int i = 0; i < GameManager.Instance.PlayerList.Count; i++) {
                    if (GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().PlayerID == GameManager.Instance.NowPlayer) {
                        GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().StartShowCardTime();
                    }
                }
            }
        }
    }

    public IEnumerator BigPanicReDeal() {
        // Callers must run this with StartCoroutine; it waits one frame before dealing.
        yield return null;
        for (int i = 0; i < StartCards.Length; i++) {
            GameObject card = RandomCenerateCard();
            card.GetComponent<Card>().card_s.sprite = CardSprite[(int)StartCards[i]];
            card.GetComponent<Card>().card_b.sprite = CardSprite_Big[(int)StartCards[i]];
            card.GetComponent<Card>().SetCardInfo(i, (CardType)StartCards[i]);
            yield return new WaitForSeconds(0.8f);
            MyCard.Instance.AddCard(card);
        }
    }
}
