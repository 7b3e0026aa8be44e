/*
 * Manages the local player's cards as two lists: face-up hand cards in MyCards and face-down cover
 * cards in CoverCards. Each list is laid out in a row from an anchor transform, using a spacing
 * measured in Start. Cards join through AddCard or AddCoverCard. The four removal coroutines each
 * hide a card's overlay children, take it out of its list, re-lay the remaining cards and destroy
 * it once its Animator clip ends. Card-effect handlers read card types and send them to other
 * players as RPCs through GameManager's PhotonView, or build new cards from DealController's
 * prefab and sprite arrays. SelectCards and its siblings decide which cards are tinted, scaled and
 * draggable for the current turn and phase, and they update the player kind in GamePlayerScore.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using EZCameraShake;
using System.Linq;

public class MyCard : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake. The other managers and the RPC handlers reach the local hand through
    /// it.
    /// </summary>
    public static MyCard Instance;
    public Text MagicS_txt;
    public Text Argument_txt;

    /* 開始拖牌的牌 */
    public Card DragCard;

    /* 牌的起始(Layou的起始位置) */
    public Transform card01;
    public Transform card02;

    /* 蓋牌的起始(Layou的起始位置) */
    public Transform CoverCard1;
    public Transform CoverCard2;

    /* 當前玩家所有的牌 */
    public List<GameObject> MyCards = new List<GameObject>();

    ///////////////蓋牌
    public List<GameObject> CoverCards = new List<GameObject>();
    /// <summary>
    /// Boxed card-type value that must be assigned before DevilsDealAddCards runs. That method
    /// unboxes it with an (int) cast and then resets it to null, so it has to be assigned again
    /// before every later call.
    /// </summary>
    public object DevilsDealGetTheCardType;
    /// <summary>
    /// Horizontal gap between hand slots, and CxOffser below is the same for cover slots. Slot i
    /// sits at the first anchor plus i times the gap.
    /// </summary>
    private float xOffset;
    private float CxOffser;
    /// <summary>
    /// Card type received from a whisper and waiting to be added. Zero means nothing is pending,
    /// and WhisperEndAddCards sets it back to zero after adding the card.
    /// </summary>
    private int WhisperGetTheCardNumber;
    /// <summary>
    /// True while a removal coroutine is animating a card out, and reset to false once that card is
    /// destroyed.
    /// </summary>
    private bool FireCard;
    private bool AllisCantShowCards;

    /// <summary>
    /// Reusable buffer for building RPC payloads. Every sender clears it first and sends
    /// data.ToArray(), which is a copy, so reusing the buffer does not change an array that has
    /// already been sent.
    /// </summary>
    private List<object> data = new List<object>();


    private void Awake()
    {
        // A second instance removes only this component and leaves its GameObject in place, so the
        // first instance stays in Instance.
        if (Instance == null)
            Instance = this;
        else
            Destroy(this);
    }

    // Use this for initialization
    void Start()
    {
        // Spacing comes from the two anchor positions, so moving the anchors in the scene changes
        // the layout. For example, anchors at x=100 and x=160 give xOffset 60, which puts slot 3
        // at x=280.
        xOffset = card02.position.x - card01.position.x;
        CxOffser = CoverCard2.position.x - CoverCard1.position.x;
        /*
         * 計算牌與牌的間距
         */
    }

    /* 取得 Index 指定的牌 */
    public Card GetMyCards(int CardNumber)
    {
        // CardNumber is an index into MyCards, which matches Card.MyCardNumber only while the
        // numbering is kept up to date by ResetCardNumber or the reindex loops.
        return MyCards[CardNumber].GetComponent<Card>();
    }

    public int GetCardsCount()
    {
        // Counts hand and cover cards together, so a player whose cards are all face-down still
        // reports a non-zero count.
        return MyCards.Count + CoverCards.Count;
    }

    /* 增加牌到 MyCards */
    public void AddCard(GameObject NewCard)
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_PLACE_CARD");
        NewCard.transform.SetParent(gameObject.transform, false);
        // The target slot is computed from the count before the Add, so the new card goes in the
        // next free slot. With three cards in hand it goes to card01 + 3 * xOffset.
        Vector3 TempPosition = card01.position + new Vector3(xOffset, 0, 0) * MyCards.Count;
        iTween.MoveTo(NewCard, TempPosition, 1.0f);
        MyCards.Add(NewCard);
        // Renumbers every hand card and re-tweens the whole row, so index-based methods such as
        // GetMyCards see the new card at the end.
        ResetCardNumber();

        // Recomputes the player kind after each added card, using the same order as
        // SelectPlayerType. A Witch in the hand wins, then the IamMS flag, and otherwise the
        // player is CountryPeople.
        if (IHaveWitch())
        {
            GamePlayerScore.Instance.PlayerKind = GamePlayerKind.Witch;
            GameManager.Instance.PlayerID_te.text = PhotonNetwork.player.NickName + " - 女巫";
        }
        else if (GamePlayerScore.Instance.IamMS)
        {
            GamePlayerScore.Instance.PlayerKind = GamePlayerKind.MagicServant;
            GameManager.Instance.PlayerID_te.text = PhotonNetwork.player.NickName + " - 魔僕";
        }
        else
        {
            GamePlayerScore.Instance.PlayerKind = GamePlayerKind.CountryPeople;
            GameManager.Instance.PlayerID_te.text = PhotonNetwork.player.NickName;
        }


    }

    /* 移除牌到對方的牌 */
    public void LoseCard(Card card)
    {
        // Hand removal. The coroutine removes the card at card.MyCardNumber, so that number must
        // be the card's current index in MyCards.
        StartCoroutine(CardFire(card));
    }

    private IEnumerator CardFire(Card card)
    {
        // The five overlay children are switched off first so that no effect marker shows on the
        // card while it animates out.
        card.transform.Find("Panic").gameObject.SetActive(false);
        card.transform.Find("DevilsDeal").gameObject.SetActive(false);
        card.transform.Find("Judgment").gameObject.SetActive(false);
        card.transform.Find("playable").gameObject.SetActive(false);
        card.transform.Find("temptation").gameObject.SetActive(false);
        FireCard = true;
        // The removal and re-layout happen right away, before the first yield. Callers therefore
        // see the shorter list as soon as LoseCard returns, even though the card is destroyed only
        // after its animation ends.
        MyCards.RemoveAt(card.MyCardNumber);

        for (int i = 0; i < MyCards.Count; i++)
        {
            Vector3 TempPosition = card01.position + new Vector3(xOffset, 0, 0) * i;
            MyCards[i].GetComponent<Card>().MyCardNumber = i;
            iTween.MoveTo(MyCards[i], TempPosition, 0.5f);
        }

        Animator _CardAnim = card.GetComponent<Animator>();

        // Face-up cards play the "Fire" clip with a sound 0.4 s in. Other cards play "Disappear"
        // without waiting first.
        if (card.ShowCard == true)
        {
            _CardAnim.SetTrigger("Fire");
            yield return new WaitForSeconds(0.4f);
            AudioManager.Manager.PlaySoundEffect("AUDIO_PLAY_CARD");

            // The state name is checked first because a trigger only takes effect on a later
            // Animator update. Checking normalizedTime straight away would measure the clip that
            // was still playing when the trigger was set.
            yield return new WaitUntil(() => _CardAnim.GetCurrentAnimatorStateInfo(0).IsName("cardFX") == true);

            yield return new WaitUntil(() => _CardAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f && _CardAnim.IsInTransition(0) == false);//動畫是否結束
        }
        else
        {
            _CardAnim.SetTrigger("Disappear");
            yield return new WaitUntil(() => _CardAnim.GetCurrentAnimatorStateInfo(0).IsName("cardFX_Disappear") == true);

            yield return new WaitUntil(() => _CardAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f && _CardAnim.IsInTransition(0) == false);//動畫是否結束
        }

        // The object is destroyed only when the clip is at least 95% done and not blending, so the
        // exit animation is never cut short.
        Destroy(card.gameObject);
        FireCard = false;
    }

    /* 移除最大恐慌的牌到對方的牌 */
    public void BigPanicLoseCard(Card card)
    {
        StartCoroutine(BigPanicCardFire(card));
    }

    /// <summary>
    /// Same removal and re-layout as CardFire, except it always sets "ToBig" and then "Disappear",
    /// whether or not the card is face-up.
    /// </summary>
    private IEnumerator BigPanicCardFire(Card card)
    {
        card.transform.Find("Panic").gameObject.SetActive(false);
        card.transform.Find("DevilsDeal").gameObject.SetActive(false);
        card.transform.Find("Judgment").gameObject.SetActive(false);
        card.transform.Find("playable").gameObject.SetActive(false);
        card.transform.Find("temptation").gameObject.SetActive(false);
        FireCard = true;
        // BigPanicEndAddCards depends on this RemoveAt running synchronously inside
        // StartCoroutine. That is what lets its loop keep passing MyCards[0].
        MyCards.RemoveAt(card.MyCardNumber);

        for (int i = 0; i < MyCards.Count; i++)
        {
            Vector3 TempPosition = card01.position + new Vector3(xOffset, 0, 0) * i;
            MyCards[i].GetComponent<Card>().MyCardNumber = i;
            iTween.MoveTo(MyCards[i], TempPosition, 0.5f);
        }
        Animator _CardAnim = card.GetComponent<Animator>();
        _CardAnim.SetTrigger("ToBig");
        _CardAnim.SetTrigger("Disappear");
        yield return new WaitUntil(() => _CardAnim.GetCurrentAnimatorStateInfo(0).IsName("cardFX_Disappear") == true);

        yield return new WaitUntil(() => _CardAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f && _CardAnim.IsInTransition(0) == false);//動畫是否結束

        Destroy(card.gameObject);
        FireCard = false;
    }

    /* 移除最大恐慌的牌到對方的牌 */
    public void BigPanicLoseCoverCard(Card card)
    {
        StartCoroutine(BigPanicCoverCardFire(card));
    }

    private IEnumerator BigPanicCoverCardFire(Card card)
    {
        card.transform.Find("Panic").gameObject.SetActive(false);
        card.transform.Find("DevilsDeal").gameObject.SetActive(false);
        card.transform.Find("Judgment").gameObject.SetActive(false);
        card.transform.Find("playable").gameObject.SetActive(false);
        card.transform.Find("temptation").gameObject.SetActive(false);
        FireCard = true;
        // Removes the first cover card whatever card was passed, so callers are expected to pass
        // CoverCards[0].
        CoverCards.RemoveAt(0);

        for (int i = 0; i < CoverCards.Count; i++)
        {
            Vector3 TempPosition = CoverCard1.position + new Vector3(CxOffser, 0, 0) * i;
            CoverCards[i].GetComponent<Card>().MyCardNumber = i;
            iTween.MoveTo(CoverCards[i], TempPosition, 0.5f);
        }
        Animator _CardAnim = card.GetComponent<Animator>();
        _CardAnim.SetTrigger("ToBig");
        _CardAnim.SetTrigger("Disappear");
        yield return new WaitUntil(() => _CardAnim.GetCurrentAnimatorStateInfo(0).IsName("cardFX_Disappear") == true);

        yield return new WaitUntil(() => _CardAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f && _CardAnim.IsInTransition(0) == false);//動畫是否結束

        Destroy(card.gameObject);
        FireCard = false;
    }

    /* 增加牌 */
    public void AddCoverCard(GameObject AddCard)
    {
        // The new cover card starts undraggable and flagged as covered. It is not reparented and
        // not removed from MyCards here, so callers that move a hand card must remove it
        // themselves.
        AddCard.GetComponent<Card>().drop_card = false;
        AddCard.GetComponent<Card>().ThisCardisCover = true;
        // Like AddCard, the slot is taken from the count before the Add. Two existing cover cards
        // put the new one at CoverCard1 + 2 * CxOffser.
        Vector3 TempPosition = CoverCard1.position + new Vector3(CxOffser, 0, 0) * CoverCards.Count;
        iTween.MoveTo(AddCard, TempPosition, 1.0f);
        CoverCards.Add(AddCard);
    }

    /* 移除牌到對方的牌 */
    public void LoseCoverCard(Card card)
    {
        StartCoroutine(CoverCardFire(card));
    }

    private IEnumerator CoverCardFire(Card card)
    {
        card.transform.Find("Panic").gameObject.SetActive(false);
        card.transform.Find("DevilsDeal").gameObject.SetActive(false);
        card.transform.Find("Judgment").gameObject.SetActive(false);
        card.transform.Find("playable").gameObject.SetActive(false);
        card.transform.Find("temptation").gameObject.SetActive(false);
        FireCard = true;
        // As in BigPanicCoverCardFire, this always removes index 0, so the card passed should be
        // the first cover card.
        CoverCards.RemoveAt(0);

        for (int i = 0; i < CoverCards.Count; i++)
        {
            Vector3 TempPosition = CoverCard1.position + new Vector3(CxOffser, 0, 0) * i;
            CoverCards[i].GetComponent<Card>().MyCardNumber = i;
            iTween.MoveTo(CoverCards[i], TempPosition, 0.5f);
        }

        Animator _CardAnim = card.GetComponent<Animator>();
        if (card.ShowCard == true)
        {
            _CardAnim.SetTrigger("Fire");
            yield return new WaitForSeconds(0.4f);
            AudioManager.Manager.PlaySoundEffect("AUDIO_PLAY_CARD");

			yield return new WaitUntil(() => _CardAnim.GetCurrentAnimatorStateInfo(0).IsName("cardFX") == true);

            yield return new WaitUntil(() => _CardAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f && _CardAnim.IsInTransition(0) == false);//動畫是否結束
        }
        else
        {
            // Unlike CardFire, the hidden-card branch here also plays the play-card sound.
            _CardAnim.SetTrigger("Disappear");
            AudioManager.Manager.PlaySoundEffect("AUDIO_PLAY_CARD");
            yield return new WaitUntil(() => _CardAnim.GetCurrentAnimatorStateInfo(0).IsName("cardFX_Disappear") == true);

            yield return new WaitUntil(() => _CardAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f && _CardAnim.IsInTransition(0) == false);//動畫是否結束
        }

        Destroy(card.gameObject);
        FireCard = false;
    }

    /* 檢查牌的編號重抽 */
    public void ResetCardNumber()
    {
        // Rewrites MyCardNumber to match each card's list index and tweens every card to its slot.
        // Run it after any insert or removal, otherwise later RemoveAt(card.MyCardNumber) calls
        // would take the wrong card.
        for (int i = 0; i < MyCards.Count; i++)
        {

            MyCards[i].GetComponent<Card>().MyCardNumber = i;
            Vector3 TempPosition = card01.position + new Vector3(xOffset, 0, 0) * i;
            MyCards[i].GetComponent<Card>().MyCardNumber = i;
            iTween.MoveTo(MyCards[i], TempPosition, 0.5f);
        }
    }

    public bool CheckMyCard()
    {
        // Returns true if either list holds a card, and false only when both are empty.
        if (MyCards.Count > 0)
        {
            return true;
        }
        if (CoverCards.Count > 0)
        {
            return true;
        }
        return false;
    }

    public void PublicCardAnim(string AnimTriggerName)
    {
        StartCoroutine(AllegationsAnim(AnimTriggerName));
    }

    private IEnumerator AllegationsAnim(string Name)
    {
        // The shared card animator is switched on before the trigger is set. After the clip's
        // first full play (normalizedTime above 1), it is switched off again.
        GameManager.Instance.CardAnim.gameObject.SetActive(true);
        GameManager.Instance.CardAnim.SetTrigger(Name);
        yield return new WaitUntil(() => GameManager.Instance.CardAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1);
        GameManager.Instance.CardAnim.gameObject.SetActive(false);
    }

    /// <summary>
    /// Response to being accused. Priority is: any Argument card answers with None; then a Witch,
    /// which a gem turns into Devil and otherwise reports the Witch type; then the first
    /// MagicServant or CountryPeople card is turned face-down; otherwise None.
    /// </summary>
    public void AllegationsCards()
    {
        PublicCardAnim("AllegationsStart");
        CameraShaker.Instance.ShakeOnce(0.08f, 6f, 0.1f, 1f);
        AudioManager.Manager.PlaySoundEffect("AUDIO_BE_ACCUSED");
        bool AttackAction = false;

        #region   優先使用質疑
        // The hand is searched first and then the cover cards. The first Argument card found in
        // either list ends the method after broadcasting None.
        for (int i = 0; i < MyCards.Count; i++)
        {
            if (MyCards[i].GetComponent<Card>().cardType == CardType.Argument)
            {
                AttackAction = true;
                GameManager.Instance.photonView.RPC("AllegationsToALL", PhotonTargets.All, new object[] { PhotonNetwork.player.ID, (int)CardType.None });

                return;
            }
        }

        for (int i = 0; i < CoverCards.Count; i++)
        {
            if (CoverCards[i].GetComponent<Card>().cardType == CardType.Argument)
            {
                AttackAction = true;

                GameManager.Instance.photonView.RPC("AllegationsToALL", PhotonTargets.All, new object[] { PhotonNetwork.player.ID, (int)CardType.None });

                return;
            }
        }

        #endregion

        #region  質疑不是優先使用
        if (AttackAction == false)
        {
            var FindWitch = false;

            //女巫
            for (int i = 0; i < MyCards.Count; i++)
            {
                if (MyCards[i].GetComponent<Card>().cardType == CardType.Witch)
                {
                    // The gem branch runs only when GameManager.IsUseGem(1) returns true. In that
                    // case Devil is broadcast instead of Witch.
                    if (GameManager.Instance.IsUseGem(1))
                    {
                        GameManager.Instance.UseGemAnim(1);
                        GameManager.Instance.photonView.RPC("AllegationsToALL", PhotonTargets.All, new object[] { PhotonNetwork.player.ID, (int)CardType.Devil });
                        return;
                    }
                    else
                        GameManager.Instance.photonView.RPC("AllegationsToALL", PhotonTargets.All, new object[] { PhotonNetwork.player.ID, (int)(MyCards[i].GetComponent<Card>().cardType) });
                    FindWitch = true;
                    return;
                }
            }
            //女巫
            for (int i = 0; i < CoverCards.Count; i++)
            {
                // Cover cards are checked for a Witch only when no Witch was found in the hand,
                // and they answer with the same gem rule.
                if (CoverCards[i].GetComponent<Card>().cardType == CardType.Witch)
                {
                    if (GameManager.Instance.IsUseGem(1))
                    {
                        GameManager.Instance.UseGemAnim(1);
                        GameManager.Instance.photonView.RPC("AllegationsToALL", PhotonTargets.All, new object[] { PhotonNetwork.player.ID, (int)CardType.Devil });
                        return;
                    }
                    else
                        GameManager.Instance.photonView.RPC("AllegationsToALL", PhotonTargets.All, new object[] { PhotonNetwork.player.ID, (int)(CoverCards[i].GetComponent<Card>().cardType) });
                    FindWitch = true;
                    return;
                }
            }

            // Reached only when no Argument or Witch card was found. The first MagicServant or
            // CountryPeople hand card is moved face-down.
            for (int i = 0; i < MyCards.Count; i++)
            {
                if (FindWitch == true)
                    break;

                else if (MyCards[i].GetComponent<Card>().cardType == CardType.MagicServant || MyCards[i].GetComponent<Card>().cardType == CardType.CountryPeople)
                {
                    AddCoverCard(MyCards[i]);
                    MyCards[i].transform.Find("temptation").gameObject.SetActive(true);
					// The type is read from MyCards[i] before the Remove below. After the removal,
					// index i would point to a different card or lie past the end of the list.
					GameManager.Instance.photonView.RPC("AllegationsToALL", PhotonTargets.All, new object[] { PhotonNetwork.player.ID, (int)(MyCards[i].GetComponent<Card>().cardType) });
                    MyCards.Remove(MyCards[i]);
                    ResetCardNumber();
                    // Broadcasts the new hand and cover counts so every client can update how this
                    // player's cards are shown.
                    GameManager.Instance.photonView.RPC("SelectPlayerCards", PhotonTargets.All, PhotonNetwork.player.ID, MyCards.Count, CoverCards.Count);
                    FindWitch = true;
                    return;
                }
            }

            if (FindWitch == false)
                GameManager.Instance.photonView.RPC("AllegationsToALL", PhotonTargets.All, new object[] { PhotonNetwork.player.ID, (int)CardType.None });
        }
        #endregion
    }

    /* 女巫誘惑具體做法 */
    public void WitchTemptationCards(int toPlayerID)
    {
        // Sends only the face-up hand types, in hand order. The target identifies the requester,
        // and the receiver picks a card by its index in this array.
        data.Clear();
        for (int i = 0; i < MyCards.Count; i++)
        {
            data.Add((int)MyCards[i].GetComponent<Card>().cardType);
        }

        GameManager.Instance.photonView.RPC("WitchTemptationReturnToPlayer", PhotonTargets.All, new object[] { toPlayerID, data.ToArray() });
    }

    /* 女巫誘惑具體做法 對方為AI */
    public void WitchTemptationToAI(int toPlayerID)
    {
        data.Clear();
        for (int i = 0; i < MyCards.Count; i++)
        {
            // Filters the list offered to an AI using the same limits SelectCards places on play.
            // Witch is offered only as the last card, and Allegations only when the hand has two
            // cards or fewer. For example, [Witch, Allegations, X] sends [X], [Witch, Allegations]
            // sends [Allegations], and [Witch] sends [Witch].
            switch (MyCards[i].GetComponent<Card>().cardType)
            {
                case CardType.Witch:
                    if (MyCards.Count == 1)
                        data.Add((int)MyCards[i].GetComponent<Card>().cardType);
                    break;
                case CardType.Allegations:
                    if (MyCards.Count <= 2)
                        data.Add((int)MyCards[i].GetComponent<Card>().cardType);
                    break;
                default:
                    data.Add((int)MyCards[i].GetComponent<Card>().cardType);
                    break;
            }
        }

        GameManager.Instance.photonView.RPC("WitchTemptationReturnToPlayer", PhotonTargets.All, new object[] { toPlayerID, data.ToArray() });
    }

    /* 女巫誘惑回傳後把牌蓋掉 */
    public void WitchTemptationCoverCards(int CardNumber)
    {
        StartCoroutine(WitchTemptationAnim(CardNumber));
    }

    IEnumerator WitchTemptationAnim(int CardNumber)
    {
        // The overlay is turned on and the card is copied into CoverCards before the Remove,
        // because CardNumber identifies the card only until it leaves MyCards.
        MyCards[CardNumber].transform.Find("temptation").gameObject.SetActive(true);
        AddCoverCard(MyCards[CardNumber]);
        MyCards.Remove(MyCards[CardNumber]);
        ResetCardNumber();

        Cardeffect_WitchT.Instance.WitchPAnim.gameObject.SetActive(true);
        AudioManager.Manager.PlaySoundEffect("AUDIO_LURE");
        // Keeps the witch effect animator visible until its clip is 95% done, then hides it.
        yield return new WaitUntil(() => Cardeffect_WitchT.Instance.WitchPAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f);
        Cardeffect_WitchT.Instance.WitchPAnim.gameObject.SetActive(false);
    }

    /* 恐慌的所有牌 */
    public void PanicAllCards()
    {
        // Three cases. If a cover card exists, only the first cover card becomes draggable and the
        // hand is greyed. If both lists are empty, TheBegin is sent to the panic player and the
        // panic UI opens. Otherwise, every hand card gets the Panic overlay.
        if (CoverCards.Count != 0)
        {
            CoverCards[0].GetComponent<Card>().drop_card = true;
            for (int i = 0; i < MyCards.Count; i++)
            {
                MyCards[i].GetComponent<Card>().card_s.color = Color.gray;
                MyCards[i].GetComponent<Animator>().SetTrigger("ToSmall");
                MyCards[i].GetComponent<Card>().drop_card = false;
            }
        }
        else if (MyCards.Count == 0)
        {
            // The payload is the panic player ID from Cardeffect_Panic, the TheBegin type and this
            // player's ID.
            GameManager.Instance.photonView.RPC("PanicSendCardToFirstPlayer", PhotonTargets.All, new object[] { Cardeffect_Panic.Instance.PanicPlayerID, (int)CardType.TheBegin, PhotonNetwork.player.ID });
            GameManager.Instance.PanicUI.SetActive(true);
            PlayerCardBox.Instance.PlayerShowPanel.GetComponent<PanicCards>().PanicSetActive();
        }
        else
        {
            for (int i = 0; i < MyCards.Count; i++)
            {
                MyCards[i].transform.Find("Panic").gameObject.SetActive(true);
            }
        }
    }

    /* 最大恐慌的所有牌 */
    public void BigPanic(int toPlayerID)
    {
        // Hand types come first and cover types after them in one array. For example, hand [A, B]
        // and cover [C] send [A, B, C] together with this player's ID.
        data.Clear();
        for (int i = 0; i < MyCards.Count; i++)
        {
            data.Add((int)MyCards[i].GetComponent<Card>().cardType);
        }
        for (int i = 0; i < CoverCards.Count; i++)
        {
            data.Add((int)CoverCards[i].GetComponent<Card>().cardType);
        }

        GameManager.Instance.photonView.RPC("BigPanicReturnToPlayer", PhotonTargets.All, new object[] { toPlayerID, data.ToArray(), PhotonNetwork.player.ID });
    }

    public void BigPanicEndAddCards()
    {
        // The counts are captured first because each call below shrinks its list right away.
        // Passing index 0 each time then walks through every card. With hand [A, B, C], A is
        // removed and B and C are renumbered 0 and 1, then B goes, then C.
        int temp_MyCardsCount = MyCards.Count;
        int temp_CoverCardsCount = CoverCards.Count;
        for (int i = 0; i < temp_MyCardsCount; i++)
        {
            //把手牌的字移掉
            BigPanicLoseCard(MyCards[0].GetComponent<Card>());
        }
        for (int i = 0; i < temp_CoverCardsCount; i++)
        {
            //把覆牌的字移掉
            BigPanicLoseCoverCard(CoverCards[0].GetComponent<Card>());
        }

        // The redeal coroutine is started on DealController, so it does not depend on this
        // component's coroutines.
        DealController.Instance.StartCoroutine(DealController.Instance.BigPanicReDeal());
    }

    /* 間諜接收來自玩家 */
    public void WhisperCards(int toPlayerID)
    {
        StartCoroutine(WhisperWaitFireCard());
        data.Clear();
        for (int i = 0; i < MyCards.Count; i++)
        {
            data.Add((int)MyCards[i].GetComponent<Card>().cardType);
        }

        GameManager.Instance.photonView.RPC("WhisperReturnToPlayer", PhotonTargets.All, new object[] { toPlayerID, data.ToArray(), PhotonNetwork.player.ID });
    }

    IEnumerator WhisperWaitFireCard()
    {
        yield return new WaitUntil(() => FireCard == false);
    }

    public void WhisperGetCards(int CardsNumber)
    {
        // Only stores the type. The card is built later by WhisperEndAddCards.
        WhisperGetTheCardNumber = CardsNumber;
    }

    public void WhisperEndAddCards()
    {
        if (WhisperGetTheCardNumber != 0)
        {
            GameObject NewCard = Instantiate(DealController.Instance.cardPrefab, DealController.Instance.transform);
            // The card type's integer value indexes both sprite arrays, so CardSprite and
            // CardSprite_Big must be ordered by CardType value.
            NewCard.GetComponent<Card>().card_s.sprite = DealController.Instance.CardSprite[WhisperGetTheCardNumber];
            NewCard.GetComponent<Card>().card_b.sprite = DealController.Instance.CardSprite_Big[WhisperGetTheCardNumber];
            // MyCards.Count - 1 is only a provisional number. AddCard renumbers the hand, and the
            // loop below assigns indices again.
            NewCard.GetComponent<Card>().SetCardInfo(MyCards.Count - 1, (CardType)WhisperGetTheCardNumber);
            AddCard(NewCard);
            for (int i = 0; i < MyCards.Count; i++)
            {
                MyCards[i].GetComponent<Card>().MyCardNumber = i;
            }
            WhisperGetTheCardNumber = 0;
        }
    }

    private void WhisperEndadd()
    {
        if (WhisperGetTheCardNumber != 0)
        {
            GameObject NewCard = Instantiate(DealController.Instance.cardPrefab, DealController.Instance.transform);
        }
    }

    /* 惡魔的交易讓牌全部分開 */
    public void DevilsDealAllCards()
    {
        // With an empty hand, None is sent to the devil's deal player, the change is flagged
        // finished and the effect countdown stops. The selection UI is never opened.
        if (MyCards.Count == 0)
        {
            Debug.Log("MyCards == 0!!!");
            GameManager.Instance.photonView.RPC("DevilsDealChangeCard", PhotonTargets.All, new object[] { GameManager.Instance.DevilsDealPlayerID, (int)CardType.None });
            GameManager.Instance.DevilsDealChangeFinsh = true;
            TimeManager.manager.StopEffectCD();
        }
        else
        {
            StartCoroutine(WaitDevilsDealAllCards());
        }
    }
    IEnumerator WaitDevilsDealAllCards()
    {
        // If the card info panel is showing, its animation is allowed to reach 95% before the deal
        // panel replaces it.
        if (ShowCardInfo.Instance.gameObject.activeSelf)
            yield return new WaitUntil(() => ShowCardInfo.Instance.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f);//動畫是否結束

        AudioManager.Manager.PlaySoundEffect("AUDIO_TRADE");
        GameManager.Instance.ShowCardPanel.SetActive(false);
        GameManager.Instance.DevilsDealBoxUI.SetActive(true);

        for (int i = 0; i < MyCards.Count; i++)
        {
            if (CoverCards.Count != 0)  //蓋牌
            {
                // Any hand entry that is the same object as the first cover card is left without
                // the DevilsDeal marker.
                if (MyCards[i] != CoverCards[0])
                {
                    MyCards[i].transform.Find("DevilsDeal").gameObject.SetActive(true);
                }
            }
            else
            {
                MyCards[i].transform.Find("DevilsDeal").gameObject.SetActive(true);
            }
        }
    }

    /* 惡魔的交易添加玩家選擇的牌 */
    public void DevilsDealAddCards()
    {
        // None means the target had no face-up card, matching the value DevilsDealAllCards and the
        // AI send for an empty hand.
        if ((int)DevilsDealGetTheCardType != (int)CardType.None)
        {
            // Builds the received card in the same way as WhisperEndAddCards: sprites indexed by
            // the type value, then AddCard and renumbering.
            GameObject NewCard = Instantiate(DealController.Instance.cardPrefab, DealController.Instance.transform);
            NewCard.GetComponent<Card>().card_s.sprite = DealController.Instance.CardSprite[(int)DevilsDealGetTheCardType];
            NewCard.GetComponent<Card>().card_b.sprite = DealController.Instance.CardSprite_Big[(int)DevilsDealGetTheCardType];
            NewCard.GetComponent<Card>().SetCardInfo(MyCards.Count - 1, (CardType)DevilsDealGetTheCardType);
            AddCard(NewCard);
            Debug.Log("DevilsDealAddCards:" + (CardType)DevilsDealGetTheCardType);
            for (int i = 0; i < MyCards.Count; i++)
            {
                MyCards[i].GetComponent<Card>().MyCardNumber = i;
            }
        }
        else
        {
            GameManager.Instance.GameTips.SetActive(true);
            GameManager.Instance.GameTips.GetComponent<Text>().text = "目標玩家沒手牌可抽。";
            GameManager.Instance.GameTips.GetComponent<Animator>().SetTrigger("close");
        }
        // The finish flag and the stored type are cleared on both paths, so the next deal starts
        // with no leftover state.
        GameManager.Instance.DevilsDealChangeFinsh = false;
        DevilsDealGetTheCardType = null;
    }


    /* 審判 */
    public void JudgmentAllCards()
    {
        StartCoroutine(WaitJudgmentAnim());
        // The tip coroutine starts first and runs on its own timer whichever branch follows. If a
        // cover card exists, only that first cover card can be played and the hand is greyed.
        // Otherwise every hand card is marked and draggable.
        if (CoverCards.Count != 0)
        {
            CoverCards[0].GetComponent<Card>().drop_card = true;
            CoverCards[0].transform.Find("Judgment").gameObject.SetActive(true);

            for (int i = 0; i < MyCards.Count; i++)
            {
                MyCards[i].GetComponent<Image>().color = Color.gray;
                MyCards[i].GetComponent<Animator>().SetTrigger("ToSmall");
                MyCards[i].GetComponent<Card>().drop_card = false;
            }
        }
        else
        {
            for (int i = 0; i < MyCards.Count; i++)
            {
                MyCards[i].transform.Find("Judgment").gameObject.SetActive(true);
                MyCards[i].GetComponent<Card>().drop_card = true;
            }
        }
    }
    IEnumerator WaitJudgmentAnim()
    {
        // The 2.3 s delay lets the judgment effect play before the prompt appears. The tip stays
        // visible because nothing here hides it.
        yield return new WaitForSeconds(2.3f);
        GameManager.Instance.GameTips.SetActive(true);
        GameManager.Instance.GameTips.GetComponent<Text>().text = "您受到判決，請出一張手牌。";
    }
    public void AddJudgmentCard()
    {
        GameObject NewCard = Instantiate(DealController.Instance.cardPrefab, DealController.Instance.transform);
        // The sprites come from the Judgment entry of both arrays, so the judgment card is built
        // like any received card.
        NewCard.GetComponent<Card>().card_s.sprite = DealController.Instance.CardSprite[(int)CardType.Judgment];
        NewCard.GetComponent<Card>().card_b.sprite = DealController.Instance.CardSprite_Big[(int)CardType.Judgment];
        NewCard.GetComponent<Card>().SetCardInfo(MyCards.Count - 1, CardType.Judgment);
        AddCard(NewCard);
        for (int i = 0; i < MyCards.Count; i++)
        {
            MyCards[i].GetComponent<Card>().MyCardNumber = i;
        }
    }

    //---------------------------------------------------------
    /* 判斷是否攜帶女巫 */
    public bool IHaveWitch()
    {
        // Checks only face-up hand cards. A Witch among the cover cards does not count.
        for (int i = 0; i < MyCards.Count; i++)
        {
            if (MyCards[i].GetComponent<Card>().cardType == CardType.Witch)
                return true;
        }
        return false;
    }

    private void FindMyCard()
    {
        // Both labels start grey, and each turns white if at least one hand card has its type.
        MagicS_txt.color = Color.gray;
        Argument_txt.color = Color.gray;
        for (int i = 0; i < MyCards.Count; i++)
        {
            if (MyCards[i].GetComponent<Card>().cardType == CardType.MagicServant)
            {
                MagicS_txt.color = Color.white;
            }
            if (MyCards[i].GetComponent<Card>().cardType == CardType.Argument)
            {
                Argument_txt.color = Color.white;
            }
        }
    }

    /* 產生目前玩家種類 */
    public void SelectPlayerType()
    {
        if (IHaveWitch())
        {
            GamePlayerScore.Instance.PlayerKind = GamePlayerKind.Witch;
            GameManager.Instance.PlayerID_te.text = PhotonNetwork.player.NickName + " - 女巫";
        }
        else if (GamePlayerScore.Instance.IamMS)
        {
            GamePlayerScore.Instance.PlayerKind = GamePlayerKind.MagicServant;
            GameManager.Instance.PlayerID_te.text = PhotonNetwork.player.NickName + " - 魔僕";
        }
        else
        {
            GamePlayerScore.Instance.PlayerKind = GamePlayerKind.CountryPeople;
            GameManager.Instance.PlayerID_te.text = PhotonNetwork.player.NickName;
        }
    }

    /* 產生目前玩家種類 且判斷那些牌可移動 */
    public void SelectCards()
    {
        // The labels and the player kind are refreshed first. The rest depends on whose turn it is
        // and on GameManager.status.
        FindMyCard();
        if (IHaveWitch())
        {
            GamePlayerScore.Instance.PlayerKind = GamePlayerKind.Witch;
            GameManager.Instance.PlayerID_te.text = PhotonNetwork.player.NickName + " - 女巫";
        }
        else if (GamePlayerScore.Instance.IamMS)
        {
            GamePlayerScore.Instance.PlayerKind = GamePlayerKind.MagicServant;
            GameManager.Instance.PlayerID_te.text = PhotonNetwork.player.NickName + " - 魔僕";
        }
        else
        {
            GamePlayerScore.Instance.PlayerKind = GamePlayerKind.CountryPeople;
            GameManager.Instance.PlayerID_te.text = PhotonNetwork.player.NickName;
        }

        if (GameManager.Instance.NowPlayer == PhotonNetwork.player.ID)
        {
            // In the opening phase, TheBegin cards stay unchanged and draggable, while every other
            // card is greyed and shrunk.
            if (GameManager.Instance.status == GameStatus.TheFirstCard)
            {
                for (int i = 0; i < MyCards.Count; i++)
                {
                    // In the opening phase only TheBegin can be dragged.
                    if (MyCards[i].GetComponent<Card>().cardType != CardType.TheBegin) //不是開始要可拖曳卡牌
                    {
                        MyCards[i].GetComponent<Animator>().SetTrigger("ToSmall");
                        MyCards[i].GetComponent<Card>().card_s.color = Color.gray;
                        MyCards[i].GetComponent<Card>().drop_card = false;
                    }
                    else
                        MyCards[i].GetComponent<Card>().drop_card = true;        //開始階段可以拖曳
                }
            }
            else if (GameManager.Instance.status == GameStatus.Gaming)
            {


                // Once any cover card exists, only CoverCards[0] can be dragged and the whole hand
                // is greyed. Cover cards are played in order.
                if (CoverCards.Count != 0)
                {
                    for (int i = 0; i < CoverCards.Count; i++)
                    {
                        if (i == 0)
                        {
                            CoverCards[i].GetComponent<Card>().drop_card = true;
                        }
                        else
                        {
                            CoverCards[i].GetComponent<Card>().drop_card = false;
                        }
                    }

                    for (int i = 0; i < MyCards.Count; i++)
                    {
                        MyCards[i].GetComponent<Card>().card_s.color = Color.gray;
                        MyCards[i].GetComponent<Animator>().SetTrigger("ToSmall");
                        MyCards[i].GetComponent<Card>().drop_card = false;
                    }
                }
                else
                {
                    AllisCantShowCards = false;

                    // With more than two cards, the loop breaks at the first card that is neither
                    // Witch nor Allegations, so the flag is true only when every card has one of
                    // those two types. With two cards or fewer the loop is skipped and the flag
                    // stays false.
                    if (MyCards.Count > 2)  //女巫1 再加一張
                    {
                        for (int i = 0; i < MyCards.Count; i++)
                        {
                            if (MyCards[i].GetComponent<Card>().cardType == CardType.Witch ||
                                MyCards[i].GetComponent<Card>().cardType == CardType.Allegations)
                            {
                                AllisCantShowCards = true;
                            }
                            else
                            {
                                AllisCantShowCards = false;
                                break;
                            }
                        }
                    }


                    //女巫2  (如果手上全部是女巫及指控)
                    if (AllisCantShowCards == true)
                    {
                        // Example: [Witch, Allegations, Allegations] makes only the two
                        // Allegations cards playable, and the Witch keeps whatever look it had
                        // before.
                        for (int i = 0; i < MyCards.Count; i++)
                        {
                            if (MyCards[i].GetComponent<Card>().cardType == CardType.Allegations)
                            {
                                MyCards[i].GetComponent<Card>().card_s.color = Color.white;
                                MyCards[i].GetComponent<Animator>().SetTrigger("ToBig");
                                MyCards[i].GetComponent<Card>().drop_card = true;
                            }
                        }
                    }
                    else
                    {
                        // Per-card rules. A Witch is playable only as the last card, Allegations
                        // only with fewer than three cards, and any other type always. For
                        // example, [Witch, X] greys the Witch and makes X playable.
                        for (int i = 0; i < MyCards.Count; i++)
                        {
                            switch (MyCards[i].GetComponent<Card>().cardType)  //判斷最後手牌是否是女巫1
                            {
                                case CardType.Witch:
                                    if (MyCards.Count == 1)
                                    {
                                        MyCards[i].GetComponent<Card>().card_s.color = Color.white;
                                        MyCards[i].GetComponent<Animator>().SetTrigger("ToBig");
                                        MyCards[i].GetComponent<Card>().drop_card = true;
                                    }
                                    else
                                    {
                                        MyCards[i].GetComponent<Card>().card_s.color = Color.gray;
                                        MyCards[i].GetComponent<Animator>().SetTrigger("ToSmall");
                                        MyCards[i].GetComponent<Card>().drop_card = false;
                                    }
                                    break;

                                case CardType.Allegations:
                                    if (MyCards.Count < 3)   //判斷最後手牌是否是女巫2
                                    {

                                        MyCards[i].GetComponent<Card>().card_s.color = Color.white;
                                        MyCards[i].GetComponent<Animator>().SetTrigger("ToBig");
                                        MyCards[i].GetComponent<Card>().drop_card = true;

                                    }
                                    else
                                    {
                                        MyCards[i].GetComponent<Card>().card_s.color = Color.gray;
                                        MyCards[i].GetComponent<Animator>().SetTrigger("ToSmall");
                                        MyCards[i].GetComponent<Card>().drop_card = false;
                                    }
                                    break;

                                default:                                //其他牌都可出牌

                                    MyCards[i].GetComponent<Card>().card_s.color = Color.white;
                                    MyCards[i].GetComponent<Animator>().SetTrigger("ToBig");
                                    MyCards[i].GetComponent<Card>().drop_card = true;
                                    break;
                            }
                        }
                    }

                }
            }
        }
        else
        {
            // On another player's turn, every hand card is shown full size and white, but none can
            // be dragged.
            for (int i = 0; i < MyCards.Count; i++)
            {
                MyCards[i].GetComponent<Card>().card_s.color = Color.white;
                MyCards[i].GetComponent<Animator>().SetTrigger("ToBig");
                MyCards[i].GetComponent<Card>().drop_card = false;
            }
        }
    }

    /* 放回玩家手牌 */
    public void SetTheAllCards()
    {
        // The panels and arrow are hidden inside the loop, so with an empty hand they stay as they
        // are. The positions and numbers reset here match what ResetCardNumber produces.
        for (int i = 0; i < MyCards.Count; i++)
        {
            GameManager.Instance.ShowCardUI.SetActive(false);
            Cardeffect_WitchT.Instance.WitchPAnim.gameObject.SetActive(false);

            //把紅色箭頭放回去
            DrawLine.Instance.ShowCard = false;
            DrawLine.Instance._lineRenderer.enabled = false;
            DrawLine.Instance.Arrow.SetActive(false);

            Vector3 TempPosition = card01.position + new Vector3(xOffset, 0, 0) * i;
            MyCards[i].GetComponent<Card>().MyCardNumber = i;
            MyCards[i].GetComponent<Card>().drop_card = false;
            MyCards[i].GetComponent<Card>().card_s.enabled = true;
            iTween.MoveTo(MyCards[i], TempPosition, 0.5f);
        }
    }

    /* 計票先把牌還原 */
    public void SelectCardsWhite()
    {
        //移除箭頭與女巫誘惑
        for (int i = 0; i < CoverCards.Count; i++)
        {
            // On cover cards the temptation marker is left on while the other overlays are
            // cleared. Hand cards lose all five markers below.
            CoverCards[i].transform.Find("Panic").gameObject.SetActive(false);
            CoverCards[i].transform.Find("DevilsDeal").gameObject.SetActive(false);
            CoverCards[i].transform.Find("playable").gameObject.SetActive(false);
            CoverCards[i].transform.Find("Judgment").gameObject.SetActive(false);
        }
        for (int i = 0; i < MyCards.Count; i++)
        {
            MyCards[i].transform.Find("Panic").gameObject.SetActive(false);
            MyCards[i].transform.Find("DevilsDeal").gameObject.SetActive(false);
            MyCards[i].transform.Find("playable").gameObject.SetActive(false);
            MyCards[i].transform.Find("Judgment").gameObject.SetActive(false);
            MyCards[i].transform.Find("temptation").gameObject.SetActive(false);

            MyCards[i].gameObject.SetActive(true);
            // Restores the standard look for counting: white, full size, not draggable and back in
            // its numbered slot.
            MyCards[i].GetComponent<Card>().card_s.color = Color.white;
            MyCards[i].GetComponent<Animator>().SetTrigger("ToBig");
            MyCards[i].GetComponent<Card>().drop_card = false;
            Vector3 TempPosition = card01.position + new Vector3(xOffset, 0, 0) * i;
            MyCards[i].GetComponent<Card>().MyCardNumber = i;
            iTween.MoveTo(MyCards[i], TempPosition, 0.5f);
        }
    }
}
