/*
 * Acts as the drop target where the local player plays a dragged card. Pointer enter marks a
 * targeted card (accusation, temptation, deal or judgment), swaps the drag arrow and line art and
 * dims the card; exit or a drop restores it. OnDrop checks the card and the turn, removes the card
 * from the hand, broadcasts the play over Photon RPCs and starts waitPlayerAnim. After two
 * seconds, waitPlayerAnim sends the card's effect or passes the turn, then hides the panel. A card
 * whose Judgment child is active takes a separate judgment path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class ShowCardPanel : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{   //顯示卡片的板子

    public static ShowCardPanel Instance;
    //實體
    GameObject ItsCards;
    //取消亮度的需求
    public GameObject FireCards;
    float speed = 5.0f;

    /// <summary>
    /// The first instance becomes Instance; a later one destroys only this component and leaves its
    /// GameObject in the scene.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    /// <summary>
    /// The drag reference and the temptation effect are cleared first, on every drop and before any
    /// check.
    /// </summary>
    public void OnDrop(PointerEventData eventData)
    {
        MyCard.Instance.DragCard = null;
        Cardeffect_WitchT.Instance.WitchPAnim.gameObject.SetActive(false);

        //如果掉落在外部
        if (ItsCards != null && RotateBGCam.Instance.SelectPlayer == 0)
        {
            // Dropping with no player selected (SelectPlayer 0) undoes a hover: the remembered
            // card gets card_s back and is forgotten, so a targeted card dropped without a target
            // stays in hand looking normal.
            ItsCards.GetComponent<Card>().card_s.enabled = true;
            //恢復亮度
            ItsCards = null;
            //取消紀錄卡片
        }

        // A gray card_s marks a card that cannot be played, and drop_card must also be set; both
        // the turn-checked play and the judgment drop sit inside this test. The turn test then
        // needs NowPlayer to equal this client's Photon id, with CanShowCards and Start_CD both
        // set.
        if (eventData.pointerDrag.GetComponent<Card>().card_s.color != Color.gray && eventData.pointerDrag.GetComponent<Card>().drop_card)
        {
            //賦值可顯示的卡片亮度為白色
            if (GameManager.Instance.NowPlayer == PhotonNetwork.player.ID && GameManager.Instance.CanShowCards && TimeManager.manager.Start_CD)
            {
                //並且是自己的回顆時候並且回合時間還有
                Card temp = eventData.pointerDrag.GetComponent<Card>();      //指定目前拉出來的卡

                if (temp != null)
                {
                    // Targeted cards are played only while another player is selected; with
                    // SelectPlayer 0 they fall through untouched. For example, an accusation
                    // dropped while aiming at player id 3 goes out with target 3.
                    if (temp.cardType == CardType.Allegations || temp.cardType == CardType.WitchTemptation
                        || temp.cardType == CardType.DevilsDeal || temp.cardType == CardType.Judgment)
                    {
                        // ------  如果目前選到的不是自己 ------ //
                        if (RotateBGCam.Instance.SelectPlayer != 0)
                        {

                            // Clears the hover state the same way OnPointerExit does, re-showing
                            // the temptation overlay on a covered card, before the card is played.
                            if (ItsCards != null)
                            {
                                ItsCards.GetComponent<Card>().card_s.enabled = true;
                                //恢復亮度
                                ItsCards = null;
                                //取消紀錄卡片
                                if (eventData.pointerDrag != null && eventData.pointerDrag.GetComponent<Card>().ThisCardisCover)
                                {
                                    //恢復被陷阱遮罩的樣子
                                    eventData.pointerDrag.transform.Find("temptation").gameObject.SetActive(true);
                                }
                            }

                            temp.GetComponent<Card>().card_s.color = Color.white;
                            temp.ShowCard = true;
                            // A card leaves through LoseCard when there are no cover cards and
                            // through LoseCoverCard otherwise; each play path repeats this choice.
                            if (MyCard.Instance.CoverCards.Count == 0)
                            {
                                MyCard.Instance.LoseCard(temp);
                            }
                            else
                            {
                                MyCard.Instance.LoseCoverCard(temp);
                            }
                            //丟出那張卡後，恢復手牌亮度和Rezi亮度

                            MyCard.Instance.SelectCardsWhite();

                            // ShowAnimator starts waitPlayerAnim, whose effect RPC fires two
                            // seconds after the ShowCardToPanel and ClosePlayerTime RPCs below.
                            ShowAnimator(temp);

                            TimeManager.manager.StopCD();
                            //關起計時器

                            GameManager.Instance.photonView.RPC("ShowCardToPanel", PhotonTargets.All, (int)temp.GetComponent<Card>().cardType, RotateBGCam.Instance.SelectPlayer, PhotonNetwork.player.ID);
                            // ShowCardToPanel reaches every client, this one included, with the
                            // card type as an int, the target id and the sender's id;
                            // ClosePlayerTime then ends this player's timer everywhere. The
                            // attacked animation plays afterwards on the player that
                            // GetSelectPlayer finds.
                            GameManager.Instance.photonView.RPC("ClosePlayerTime", PhotonTargets.All, PhotonNetwork.player.ID);
                            //顯示卡片，並讓ClosePlayerTime:尚未按結束END的PlayerList[1].ID也會顯示結束

                            GetSelectPlayer(RotateBGCam.Instance.SelectPlayer).ServerPlayerAnim("attacked");

                        }
                    }
                    else
                    {
                        //如果目前不是指控或是誘惑或是交易或是判決

                        temp.GetComponent<Card>().card_s.color = Color.white;
                        // Untargeted cards need no selection and are broadcast with target 0, and
                        // no attacked animation plays.
                        temp.ShowCard = true;
                        if (MyCard.Instance.CoverCards.Count == 0)
                        {
                            MyCard.Instance.LoseCard(temp);
                        }
                        else
                        {
                            MyCard.Instance.LoseCoverCard(temp);
                        }
                        //丟出那張卡後，恢復手牌亮度和Rezi亮度

                        MyCard.Instance.SelectCardsWhite();

                        ShowAnimator(temp);

                        TimeManager.manager.StopCD();
                        //丟出都沒設定對象的卡片，不用重新判決左右位置

                        GameManager.Instance.photonView.RPC("ShowCardToPanel", PhotonTargets.All, (int)temp.GetComponent<Card>().cardType, 0, PhotonNetwork.player.ID);
                        GameManager.Instance.photonView.RPC("ClosePlayerTime", PhotonTargets.All, PhotonNetwork.player.ID);
                        //顯示卡片，並讓ClosePlayerTime:尚未按結束END的PlayerList[1].ID也會顯示結束
                    }
                }
            }
            //DropToSelf
            if (eventData.pointerDrag.transform.Find("Judgment").gameObject.activeSelf)
            {
                //丟在自己身上時才結束時間，如果目前選項是自己可以判決

                GameManager.Instance.photonView.RPC("ClosePlayerTime", PhotonTargets.All, PhotonNetwork.player.ID);
                // This path runs for a card whose Judgment child is active, whether or not the
                // turn test above passed. It ends this player's timer on all clients, closes the
                // game tips and stops the effect countdown rather than the turn countdown.
                GameManager.Instance.GameTips.GetComponent<Animator>().SetTrigger("close");
                TimeManager.manager.StopEffectCD();

                // There is no ShowAnimator call on this path, so no delayed effect follows.
                Card temp = eventData.pointerDrag.GetComponent<Card>();      //指定目前拉出來的卡

                if (MyCard.Instance.CoverCards.Count == 0)
                {
                    MyCard.Instance.LoseCard(temp);
                }
                else
                {
                    MyCard.Instance.LoseCoverCard(temp);
                }

                MyCard.Instance.SelectCardsWhite();
                //丟出那張卡後，恢復手牌亮度和Rezi亮度

                RotateBGCam.Instance.deltaX = 0;

                // Dropping the Witch card counts as a judgment that found the witch: this client's
                // kind becomes Witch and SendAllJudgmentWin goes to everyone. Any other card adds
                // a judgment card, brightens the hand again and sends JudgmentEnd with
                // JudgmentStartPlayer.
                if (temp.cardType == CardType.Witch)
                {
                    //全判決成功
                    Debug.Log("Player Win! Find the witch!!!");
                    GamePlayerScore.Instance.PlayerKind = GamePlayerKind.Witch;
                    GameManager.Instance.photonView.RPC("SendAllJudgmentWin", PhotonTargets.All, PhotonNetwork.player.ID);
                }
                else
                {
                    //少數判決成功
                    MyCard.Instance.AddJudgmentCard();
                    MyCard.Instance.SelectCardsWhite();

                    GameManager.Instance.photonView.RPC("JudgmentEnd", PhotonTargets.All, GameManager.Instance.JudgmentStartPlayer);
                    //判斷次數
                }
            }
        }
    }
    //將動畫獨立成方法
    public void ShowAnimator(Card ShowCard)
    {

        // The timer is stopped and deltaX reset at once, while the effect waits in the coroutine.
        // The coroutine belongs to this component, so it stops if this GameObject is deactivated
        // during the two seconds.
        TimeManager.manager.StopCD();
        RotateBGCam.Instance.deltaX = 0;
        //丟出卡片就關閉時間

        StartCoroutine(waitPlayerAnim(ShowCard));

    }


    /// <summary>
    /// Runs only while something is being dragged; hovering with an empty pointer changes nothing.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (eventData.pointerDrag != null)      //判斷是否有在拖曳
        {
            FireCards = eventData.pointerDrag;
            // Hover feedback needs the same gray and drop_card test as OnDrop plus an inactive
            // Judgment child, so a judgment drop never switches the line art. Only the four
            // targeted card types go on to change it.
            if (eventData.pointerDrag.GetComponent<Card>().card_s.color != Color.gray && eventData.pointerDrag.GetComponent<Card>().drop_card
            && eventData.pointerDrag.transform.Find("Judgment").gameObject.activeSelf == false)
            {
                // 卡片沒有被鎖定為灰色，能多次使用的牌
                // 改變拖曳卡片的外環為白色
                if (eventData.pointerDrag.GetComponent<Card>().cardType == CardType.Allegations || eventData.pointerDrag.GetComponent<Card>().cardType == CardType.WitchTemptation
                    || eventData.pointerDrag.GetComponent<Card>().cardType == CardType.DevilsDeal || eventData.pointerDrag.GetComponent<Card>().cardType == CardType.Judgment)
                {

                    // Each targeted type gets its own pair from _lineSprite: the even index is the
                    // arrow sprite and the odd one the line texture, with 0/1 for temptation, 2/3
                    // for judgment, 4/5 for accusation and 6/7 for the devil's deal. isWitchT is
                    // true for temptation and the deal only, and only temptation shows WitchPAnim.
                    if (eventData.pointerDrag.GetComponent<Card>().cardType == CardType.WitchTemptation)
                    {
                        Cardeffect_WitchT.Instance.WitchPAnim.gameObject.SetActive(true);
                        DrawLine.Instance.Arrow.GetComponent<ArrowRotation>().isWitchT = true;
                        DrawLine.Instance.Arrow.GetComponent<Image>().sprite = DrawLine.Instance._lineSprite[0];
                        //更換箭頭的圖片外觀
                        DrawLine.Instance.GetComponent<LineRenderer>().material.SetTexture("_MainTex", DrawLine.Instance._lineSprite[1].texture);
                        //更換拉線的外觀
                    }
                    else if (eventData.pointerDrag.GetComponent<Card>().cardType == CardType.Judgment)
                    {
                        DrawLine.Instance.Arrow.GetComponent<ArrowRotation>().isWitchT = false;
                        DrawLine.Instance.Arrow.GetComponent<Image>().sprite = DrawLine.Instance._lineSprite[2];
                        DrawLine.Instance.GetComponent<LineRenderer>().material.SetTexture("_MainTex", DrawLine.Instance._lineSprite[3].texture);
                    }
                    else if (eventData.pointerDrag.GetComponent<Card>().cardType == CardType.Allegations)
                    {
                        DrawLine.Instance.Arrow.GetComponent<ArrowRotation>().isWitchT = false;
                        DrawLine.Instance.Arrow.GetComponent<Image>().sprite = DrawLine.Instance._lineSprite[4];
                        DrawLine.Instance.GetComponent<LineRenderer>().material.SetTexture("_MainTex", DrawLine.Instance._lineSprite[5].texture);
                    }
                    else if (eventData.pointerDrag.GetComponent<Card>().cardType == CardType.DevilsDeal)
                    {
                        DrawLine.Instance.Arrow.GetComponent<ArrowRotation>().isWitchT = true;
                        DrawLine.Instance.Arrow.GetComponent<Image>().sprite = DrawLine.Instance._lineSprite[6];
                        DrawLine.Instance.GetComponent<LineRenderer>().material.SetTexture("_MainTex", DrawLine.Instance._lineSprite[7].texture);
                    }

                    DrawLine.Instance.ShowCard = true;
                    // ItsCards remembers the dimmed card so that OnPointerExit or OnDrop can give
                    // its card_s back, after which it is set to null again.
                    ItsCards = eventData.pointerDrag;
                    // The temptation overlay is hidden as well; exit and drop re-show it only when
                    // the card's ThisCardisCover is set.
                    eventData.pointerDrag.GetComponent<Card>().card_s.enabled = false;
                    //偵測到滑鼠後，把對方卡片亮度關掉亮度

                    eventData.pointerDrag.transform.Find("temptation").gameObject.SetActive(false);
                }
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // WitchPAnim is hidden on every exit, even without a drag.
        Cardeffect_WitchT.Instance.WitchPAnim.gameObject.SetActive(false);
        if (ItsCards != null)
        {
            ItsCards.GetComponent<Card>().card_s.enabled = true;
            //恢復亮度
            ItsCards = null;
            //取消紀錄卡片
            if (eventData.pointerDrag != null && eventData.pointerDrag.GetComponent<Card>().ThisCardisCover)
            {
                //恢復被陷阱遮罩的樣子
                eventData.pointerDrag.transform.Find("temptation").gameObject.SetActive(true);
            }
        }
        // FireCards is reset on exit, so it names a dragged object only while the pointer is over
        // the panel.
        if (FireCards != null)
        {
            FireCards = null;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Any click on the panel hides the card tips bar.
        Cardtips.instance.tipsBar.SetActive(false);
    }

    /// <summary>
    /// Returns the first player whose Server_Player.PlayerID equals SelectId, or null when none
    /// does.
    /// </summary>
    Server_Player GetSelectPlayer(int SelectId)
    {
        for (int i = 0; i < GameManager.Instance.PlayerList.Count; i++)
        {
            if (GameManager.Instance.PlayerList[i].GetComponent<Server_Player>().PlayerID == SelectId)
            {
                return GameManager.Instance.PlayerList[i].GetComponent<Server_Player>();
            }
        }
        return null;
    }

    IEnumerator waitPlayerAnim(Card ShowCard)
    {
        // Waits two seconds so the play animation finishes before the effect RPC is sent. The
        // targeted effects are sent only for the player's own play: a timeout play clears
        // CanShowCards and sends its effect itself.
        yield return new WaitForSeconds(2f);

        // The switch picks the effect from the card type. The targeted, Panic, Whisper and Witch
        // cases send an RPC without passing the turn here, while MagicServant, CountryPeople and
        // the default case pass the turn themselves.
        switch (ShowCard.cardType)
        {
            case CardType.Allegations:
                if (GameManager.Instance.CanShowCards)
                {
                    // SelectPlayer is read after the wait, so it is the target held two seconds
                    // after the drop, which need not match the one sent in ShowCardToPanel.
                    if (RotateBGCam.Instance.SelectPlayer != 0)
                    {
                        GameManager.Instance.photonView.RPC("Allegations", PhotonTargets.All, RotateBGCam.Instance.SelectPlayer, PhotonNetwork.player.ID);
                    }
                    else
                    {
                        RotateBGCam.Instance.CoverCardsSelectPlayer = true;
                        //如果目前沒選到對象而丟掉對手玩家的陷阱卡，給予重新Pick自己的機會

                    }
                    RotateBGCam.Instance.CoverCardis = CardType.Allegations;
                    //於RotateBGCam內遍歷CoverCards中的卡片CoverCardType，來判斷COVERCARD種類，指控或著誘惑或著其他卡片
                }
                break;
            //指控
            case CardType.WitchTemptation:
                // Temptation follows the same steps as the accusation, with its own RPC and
                // CoverCardis value.
                if (GameManager.Instance.CanShowCards)
                {
                    if (RotateBGCam.Instance.SelectPlayer != 0)
                    {
                        GameManager.Instance.photonView.RPC("WitchTemptation", PhotonTargets.All, RotateBGCam.Instance.SelectPlayer, PhotonNetwork.player.ID);
                    }
                    else
                    {
                        RotateBGCam.Instance.CoverCardsSelectPlayer = true;
                        //如果目前沒選到對象而丟掉對手玩家的陷阱卡，給予重新Pick自己的機會

                    }
                    RotateBGCam.Instance.CoverCardis = CardType.WitchTemptation;
                    //於RotateBGCam內遍歷CoverCards中的卡片CoverCardType，來判斷COVERCARD種類，指控或著誘惑或著其他卡片

                }
                break;
            //誘惑
            case CardType.Panic:
                // IsUseGem(2) decides between the strong and the normal panic: with the gem, its
                // animation plays and BigPanic is sent; otherwise Panic is sent.
                if (GameManager.Instance.IsUseGem(2))
                {
                    GameManager.Instance.UseGemAnim(2);
                    GameManager.Instance.photonView.RPC("BigPanic", PhotonTargets.All, PhotonNetwork.player.ID);
                }
                else
                {
                    GameManager.Instance.photonView.RPC("Panic", PhotonTargets.All, PhotonNetwork.player.ID);
                }
                break;
            //恐慌
            case CardType.Whisper:
                // Whisper has no CanShowCards check and is always sent.
                GameManager.Instance.photonView.RPC("Whisper", PhotonTargets.All, PhotonNetwork.player.ID);
                break;
            //竊竊私語
            case CardType.DevilsDeal:
                if (GameManager.Instance.CanShowCards)
                {
                    // The deal goes out with whatever SelectPlayer holds after the wait, and
                    // CoverCardis is left unchanged.
                    GameManager.Instance.photonView.RPC("DevilsDeal", PhotonTargets.All, RotateBGCam.Instance.SelectPlayer, PhotonNetwork.player.ID);
                }
                break;
            //魔鬼的交易
            case CardType.Judgment:
                if (GameManager.Instance.CanShowCards)
                {
                    GameManager.Instance.photonView.RPC("Judgment", PhotonTargets.All, PhotonNetwork.player.ID);
                }
                break;
            //判決
            case CardType.Witch:
                // Playing the Witch records this client as Witch and broadcasts SendAllWitchWin
                // without passing the turn.
                GamePlayerScore.Instance.PlayerKind = GamePlayerKind.Witch;
                GameManager.Instance.photonView.RPC("SendAllWitchWin", PhotonTargets.All, PhotonNetwork.player.ID);
                break;
            //女巫
            case CardType.MagicServant:
                GamePlayerScore.Instance.PlayerKind = GamePlayerKind.MagicServant;
                GamePlayerScore.Instance.SetPlayerIsMagicServant();
                // NextPlayerTurn must run before the RPC, because the RPC sends the updated
                // NowPlayer to all clients; StatusGaming follows on every client.
                GameManager.Instance.NextPlayerTurn();
                GameManager.Instance.photonView.RPC("NextPlayer", PhotonTargets.All, GameManager.Instance.NowPlayer);
                GameManager.Instance.photonView.RPC("StatusGaming", PhotonTargets.All);
                //換人出牌
                break;
            //魔僕
            case CardType.CountryPeople:
                // A villager play adds one to this client's CountryThisPoint score before the same
                // turn pass.
                GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]++;
                GameManager.Instance.NextPlayerTurn();
                GameManager.Instance.photonView.RPC("NextPlayer", PhotonTargets.All, GameManager.Instance.NowPlayer);
                GameManager.Instance.photonView.RPC("StatusGaming", PhotonTargets.All);
                //換人出牌
                break;
            //鄉民
            default:
                // Types without a case, such as TheBegin and Argument, only pass the turn.
                Debug.Log("Switch Default!");
                GameManager.Instance.NextPlayerTurn();
                GameManager.Instance.photonView.RPC("NextPlayer", PhotonTargets.All, GameManager.Instance.NowPlayer);
                GameManager.Instance.photonView.RPC("StatusGaming", PhotonTargets.All);
                //換人出牌
                break;
        }
        // The shared show-card panel is hidden after every card type.
        GameManager.Instance.ShowCardPanel.SetActive(false);
    }
}
