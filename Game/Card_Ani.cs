/*
 * Drives one face-down card slot in the Panic, Whisper and witch temptation choices, with its type
 * set by GetCardSprite and its position by PlayerCardsNumber. A click shows a tip when itsCanShow
 * is false. Otherwise the click acts by tag: a WitchTemptation pick is sent to all players and
 * ends the turn. Panic and Whisper picks first run the flip coroutine. After the flip, the picked
 * type goes to the local hand, and the choice is passed on or closed through RPCs.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Card_Ani : MonoBehaviour
{
    public int PlayerCardsNumber;
    public bool itsCanShow;
    public bool itsOnlyOne;
    public int CardSpriteIndex;//0不知 1魔女的誘惑 2瘋狂 3魔女指控 4憑 5偷窺
    private bool isFaceUp;
    private int fps = 100;
    private float rotationSecoend = 180f;
    private const float FLIP_LIMT_DEGREE = 180f;
    private float waitTime;
    private bool isAnimataionProcessing;

    private void Awake()
    {
        // With fps at 100 the pause between flip steps is 0.01 s.
        waitTime = 1f / fps;
    }

    private void OnEnable()
    {
        // Each enable resets the slot to zero rotation and face down, so flip starts near 0 and
        // its 180 degree limit holds.
        gameObject.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        isFaceUp = false;
    }

    //傳海報
    public void GetCardSprite(int cardSpriteindex)
    {
        CardSpriteIndex = cardSpriteindex;
    }
    //拿海報
    public int GetCardType()
    {
        return CardSpriteIndex;
    }

    public void StartFlip(GameObject card)
    {
        StartCoroutine(flip(card));
    }

    //爆牌翻牌
    private IEnumerator flip(GameObject card)
    {
        isAnimataionProcessing = true;
        bool done = false;
        while (!done)
        {
            // The step scales with the frame's deltaTime, so the card turns about 180 degrees per
            // second; at a deltaTime of 0.02 each step is 3.6 degrees.
            float degree = rotationSecoend * Time.deltaTime;

            if (isFaceUp)
            {
                degree = -degree;
            }

            card.transform.Rotate(new Vector3(0f, degree, 0f));

            // eulerAngles.y reads back in 0 to 360, so passing 180 ends the turn and the last step
            // is undone: 51 steps of 3.6 reach 183.6, which is rolled back to 180. When face up
            // the steps are negative, and the loop ends once the angle wraps below 0 to near 360,
            // which is undone to near 0.
            if (FLIP_LIMT_DEGREE < card.transform.eulerAngles.y)
            {
                card.transform.Rotate(0f, -degree, 0f);
                done = true;
            }

            yield return new WaitForSeconds(waitTime);
        }

        isFaceUp = !isFaceUp;
        isAnimataionProcessing = false;

        if (this.gameObject.tag == "Panic")
        {

            GameObject card_obj = Instantiate(DealController.Instance.cardPrefab, DealController.Instance.transform);
            card_obj.GetComponent<Image>().sprite = DealController.Instance.CardSprite[CardSpriteIndex];
            card_obj.GetComponent<Card>().SetCardInfo(MyCard.Instance.GetCardsCount() - 1, (CardType)CardSpriteIndex);
            MyCard.Instance.AddCard(card_obj);
            // The slot index equals the position in PanicCardList, since WaitSprite numbers the
            // slots in list order.
            Cardeffect_Panic.Instance.PanicCardList.RemoveAt(PlayerCardsNumber);
            if (Cardeffect_Panic.Instance.PanicCardList.Count != 0)
            {

                // ToArray copies the remaining types before CloseAllCard below clears the list;
                // the next player receives them, while an empty list instead ends the Panic for
                // PanicPlayerID.
                var array = Cardeffect_Panic.Instance.PanicCardList.ToArray();
                GameManager.Instance.photonView.RPC("PanicSendSelectCards", PhotonTargets.All, GameManager.Instance.NextPlayer(), array);
            }
            else
            {
                Debug.Log("Panic is End!!!");
                GameManager.Instance.photonView.RPC("PanicSendPlayerPanicEnd", PhotonTargets.All, Cardeffect_Panic.Instance.PanicPlayerID);
            }
            Cardeffect_Panic.Instance.CloseAllCard(PlayerCardsNumber);
        }
        else if (gameObject.tag == "Whisper")
        {
            MyCard.Instance.WhisperGetCards(CardSpriteIndex);
            Cardeffect_Whisper.Instance.CloseAllCard(PlayerCardsNumber);
            GameManager.Instance.photonView.RPC("WhisperPlayerLoseCard", PhotonTargets.All, Cardeffect_Whisper.Instance.Whisper_LosePlayerID, PlayerCardsNumber);
            GameManager.Instance.photonView.RPC("WhisperReturnFirstPlayer", PhotonTargets.All, Cardeffect_Whisper.Instance.Whisper_PlayerID);

        }
    }

    //遮罩
    private void OnMouseDown()
    {
        // When itsCanShow is false, a click only shows a tip and picks nothing. An accusation and
        // the witch each get their own message.
        if (!itsCanShow)
        {
            if (CardSpriteIndex == (int)CardType.Allegations)
            {
                Cardeffect_WitchT.Instance.WitchT_tips.SetActive(true);
                Cardeffect_WitchT.Instance.WitchT_tips.transform.GetChild(0).GetComponent<TextMeshPro>().text = "目標手牌超過 2 張，不能鎖定指控！";
            }
            if (CardSpriteIndex == (int)CardType.Witch)
            {
                // With itsOnlyOne set, the tip is shown by WaitTips, which also ends the turn once
                // the tip animation is nearly done.
                if (!itsOnlyOne)
                {
                    Cardeffect_WitchT.Instance.WitchT_tips.SetActive(true);
                    Cardeffect_WitchT.Instance.WitchT_tips.transform.GetChild(0).GetComponent<TextMeshPro>().text = "魔女的誘惑對魔女無效！";
                }
                else
                {
                    StartCoroutine(WaitTips());
                }
            }
        }
        else
        {
            TimeManager.manager.StopEffectCD();
            switch (this.gameObject.tag)
            {
                case "WitchTemptation":
                    GameManager.Instance.photonView.RPC("ClosePlayerTime", PhotonTargets.All, PhotonNetwork.player.ID);
                    GameManager.Instance.photonView.RPC("WitchTemptationPlayerCover", PhotonTargets.All, Cardeffect_WitchT.Instance.WitchT_PlayerID, PlayerCardsNumber);
                    // NextPlayerTurn runs locally before the NextPlayer RPC, so the broadcast
                    // carries the already advanced NowPlayer.
                    GameManager.Instance.NextPlayerTurn();
                    GameManager.Instance.photonView.RPC("NextPlayer", PhotonTargets.All, GameManager.Instance.NowPlayer);
                    GameManager.Instance.photonView.RPC("StatusGaming", PhotonTargets.All);
                    Cardeffect_WitchT.Instance.CloseAllCard(PlayerCardsNumber);
                    break;

                case "Panic":
                case "Whisper":
                    // A Panic or Whisper pick only starts the flip here; taking the card and the
                    // RPCs wait until the flip coroutine ends.
                    StartCoroutine(flip(this.gameObject));
                    Cardeffect_Whisper.Instance.CloseAllCardsCollider();
                    break;
            }
        }
    }

    IEnumerator WaitTips()
    {
        TimeManager.manager.StopEffectCD();
        Cardeffect_WitchT.Instance.WitchT_tips.SetActive(true);
        Cardeffect_WitchT.Instance.WitchT_tips.transform.GetChild(0).GetComponent<TextMeshPro>().text = "魔女的誘惑對魔女無效！";
        // Polls each frame until layer 0 of the tip's Animator is past 95 percent of its current
        // state.
        yield return new WaitUntil(() => Cardeffect_WitchT.Instance.WitchT_tips.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95);
        GameManager.Instance.NextPlayerTurn();
        GameManager.Instance.photonView.RPC("NextPlayer", PhotonTargets.All, GameManager.Instance.NowPlayer);
        GameManager.Instance.photonView.RPC("StatusGaming", PhotonTargets.All);
        Cardeffect_WitchT.Instance.CloseAllCard(PlayerCardsNumber);
    }
}
