/*
 * Runs the turn countdown and plays for the local player when time runs out. Two timers share
 * timer_f and timer_i and count toward the room's RoomTime. The turn timer runs while Start_CD is
 * set and it is this player's turn. The effect timer runs while Effect_bool is set. Neither runs
 * once the status is EndGame. When the turn timer expires, AIPlayer plays a card and broadcasts it
 * through GameManager's photonView. When the effect timer expires, WaitEffect makes a random
 * choice for the effect named by the status text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;


public class TimeManager : MonoBehaviour {

	public static TimeManager manager;

	/// <summary>
	/// Its second child holds the Text that shows the remaining seconds, and the object itself
	/// carries the Animator with the Timeout trigger.
	/// </summary>
	public GameObject Time_obj;
    private Text Time_txt;
    /// <summary>
    /// Set from outside to start the effect countdown, and cleared here when the countdown expires
    /// or StopEffectCD runs.
    /// </summary>
    public bool Effect_bool;
    public bool Start_CD;
	/// <summary>
	/// Whole seconds allowed per turn or effect, read once on Start.
	/// </summary>
	private int GameTime;
	/// <summary>
	/// Elapsed seconds shared by both timers, so if both flags are set in one frame, deltaTime is
	/// added twice.
	/// </summary>
	private float timer_f;
	private int timer_i;
    /// <summary>
    /// Scratch lists kept between calls; they are cleared after use or before refilling so a call
    /// never sees an earlier pick.
    /// </summary>
    List<Server_Player> tmpPlayers = new List<Server_Player>(); //可選擇的玩家
    List<Card> tmpCard = new List<Card>(); //可選擇的卡牌
    /// <summary>
    /// The card this player hands over when the panic effect times out.
    /// </summary>
    Card tmpSelectCard;//AI選擇的卡牌
    List<Card_Ani> tmpSelectCards = new List<Card_Ani>(); //AI選擇的卡牌
    void Awake()
	{
		// The first instance becomes manager, and later ones remove only their own component.
		if (manager == null)
		{
			manager = this;
		}
		else
		{
			Destroy(this);
		}
	}

	void Start ()
	{
		// CreatNewRoom stores 20 here, so the text counts from 20 down to 0.
		GameTime = (int)PhotonNetwork.room.CustomProperties["RoomTime"];
		Time_txt = Time_obj.transform.GetChild(1).gameObject.GetComponent<Text>();
		Time_txt.text = GameTime + "";
	}
	
	void Update ()
	{
		// Only the client whose player ID equals NowPlayer counts down, so only that client plays
		// automatically when the turn expires.
		if (Start_CD && GameManager.Instance.NowPlayer == PhotonNetwork.player.ID && GameManager.Instance.status != GameStatus.EndGame)
		{
			timer_f += Time.deltaTime;
			// Truncates to whole seconds: with GameTime 20 and 7.6 s elapsed, timer_i is 7 and the
			// text reads 13.
			timer_i = (int)timer_f;
			Time_txt.text = (GameTime - timer_i).ToString();
			// StopCD resets the counters and clears Start_CD at once, since a coroutine runs up to
			// its first yield inside StartCoroutine, so AIPlayer runs once per expiry.
			if (timer_i == GameTime)
			{
				StopCD();
                Debug.Log("時間到!");
                AIPlayer();
            }
		}

        // Unlike the turn timer, this one ignores whose turn it is and runs on whichever client
        // set Effect_bool.
        if (Effect_bool && GameManager.Instance.status != GameStatus.EndGame)
        {
            timer_f += Time.deltaTime;
            timer_i = (int)timer_f;
            Time_txt.text = (GameTime - timer_i).ToString();
            if (timer_i == GameTime)
            {
                // The counters are reset here, before WaitEffect starts; WaitEffect then calls
                // StopEffectCD again after its one-second wait.
                Effect_bool = false;
                timer_f = 0;
                timer_i = 0;
                Debug.Log("Effect_bool true LoseCard!");
                AIKeepPlayer();
            }
        }
    }

    /// <summary>
    /// Counting resumes from the current timer_f, which StopCD, StopEffectCD and an expired effect
    /// timer all leave at zero.
    /// </summary>
    public void Countdown()
    {
        Time_obj.SetActive(true);
        Start_CD = true; 
    }

    public void StopCD()
    {
        StartCoroutine(StopCD_time());
    }

    /// <summary>
    /// The first four lines run synchronously, so the countdown stops at once. The object is hidden
    /// only after the Timeout animation on layer 0 passes 99% and no transition is in progress.
    /// </summary>
    IEnumerator StopCD_time()
    {
        Start_CD = false;
        timer_f = 0;
        timer_i = 0;
        Time_obj.GetComponent<Animator>().SetTrigger("Timeout");
        yield return new WaitUntil(delegate() { return Time_obj.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 0.99
             && !Time_obj.GetComponent<Animator>().IsInTransition(0); });
        Time_obj.SetActive(false);
    }

    public void StopEffectCD()
    {
        StartCoroutine(StopCD_Effect());
    }

    /// <summary>
    /// All resets happen before the yield, so the effect timer stops on the frame StopEffectCD is
    /// called.
    /// </summary>
    IEnumerator StopCD_Effect()
    {
        Effect_bool = false;
        timer_f = 0;
        timer_i = 0;
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// A face-down card is played first, always CoverCards[0]. With none, one hand card is picked
    /// at random from those whose sprite colour is not gray. Both branches then follow the same
    /// steps. Cards that need a target get one at random, the card is removed and animated locally,
    /// the timer stops, and the card's RPCs go to every client.
    /// </summary>
    void AIPlayer()
    {
        Debug.Log("AIPlayer");
        MyCard.Instance.SetTheAllCards();
        GameManager.Instance.CanShowCards = false;
        if (MyCard.Instance.CoverCards.Count != 0)
        {
            GameManager.Instance.CanShowCards = false;
            Card tmp = MyCard.Instance.CoverCards[0].GetComponent<Card>();
            Debug.Log("AI Player Cover Is:" + tmp.cardType);
            // These four card types need a target player; every other type is shown with target ID
            // 0.
            if (tmp.cardType == CardType.Allegations || //先找出含有選擇玩家的卡片
                 tmp.cardType == CardType.WitchTemptation || tmp.cardType == CardType.DevilsDeal ||
                 tmp.cardType == CardType.Judgment)
            {
                // Targets here are other players holding at least one hand card; face-down cards
                // do not count.
                for (int i = 0; i < GameManager.Instance.PlayerList.Count; i++) //先找出可選擇的玩家(手牌數量至少1)
                {
                    Server_Player tmpP = GameManager.Instance.PlayerList[i].GetComponent<Server_Player>();
                    if (tmpP.PlayerID != PhotonNetwork.player.ID && tmpP.PlayerMyCards >= 1)
                    {
                        tmpPlayers.Add(tmpP);
                    }
                }
                // If no other player has a card in hand, tmpPlayers is empty: a card that needs
                // such a target stays and the turn passes, and an accusation picks its own target
                // below.
                if (tmpPlayers.Count == 0 && tmp.cardType != CardType.Allegations)
                {
                    GameManager.Instance.NextPlayerTurn();
                    GameManager.Instance.photonView.RPC("NextPlayer", PhotonTargets.All, GameManager.Instance.NowPlayer);
                    GameManager.Instance.photonView.RPC("StatusGaming", PhotonTargets.All);
                    return;
                }
                // With no targets, only an accusation reaches here; Range(0, 0) then returns 0 and
                // the index is not used.
                int randomIndex = UnityEngine.Random.Range(0, tmpPlayers.Count);

                // The card leaves the face-down row, the selection highlight resets and the card
                // animates before any RPC is sent, and StopCD hides the timer.
                MyCard.Instance.LoseCoverCard(tmp);
                MyCard.Instance.SelectCardsWhite();
                ShowCardPanel.Instance.ShowAnimator(tmp);
                StopCD();

                // An accusation sends its panel RPC in its own case below, because its target is
                // picked from a wider set.
                if (tmp.cardType != CardType.Allegations) //秀牌除了他人牌
                {
                    GameManager.Instance.photonView.RPC("ShowCardToPanel", PhotonTargets.All, (int)tmp.GetComponent<Card>().cardType,
                        tmpPlayers[randomIndex].PlayerID, PhotonNetwork.player.ID);
                }

                // The fallback 0 is reached only by an accusation with no hand-card targets, and
                // that case chooses its own target.
                int tarID = tmpPlayers.Count == 0 ? 0 : tmpPlayers[randomIndex].PlayerID;
                switch (tmp.cardType)
                {
                    case CardType.Allegations:
                        tmpPlayers.Clear();
                        // Here face-down cards count too: a player with 0 hand cards and 2
                        // face-down ones can be accused.
                        for (int i = 0; i < GameManager.Instance.PlayerList.Count; i++) //先找出可選擇的玩家(手牌 + 蓋牌數量至少1)
                        {
                            Server_Player tmpP = GameManager.Instance.PlayerList[i].GetComponent<Server_Player>();
                            if (tmpP.PlayerID != PhotonNetwork.player.ID && (tmpP.PlayerMyCards + tmpP.PlayerCoverCards) >= 1)
                            {
                                tmpPlayers.Add(tmpP);
                            }
                        }
                        int tarIndex_A = UnityEngine.Random.Range(0, tmpPlayers.Count);
                        int tarID_A = tmpPlayers[tarIndex_A].PlayerID;

                        GameManager.Instance.photonView.RPC("ShowCardToPanel", PhotonTargets.All, (int)tmp.GetComponent<Card>().cardType,
                            tarID_A, PhotonNetwork.player.ID);
                        GameManager.Instance.photonView.RPC("Allegations", PhotonTargets.All, tarID_A, PhotonNetwork.player.ID);
                        break;
                    case CardType.WitchTemptation:
                        GameManager.Instance.photonView.RPC("WitchTemptation", PhotonTargets.All, tarID, PhotonNetwork.player.ID);
                        break;
                    case CardType.DevilsDeal:
                        GameManager.Instance.photonView.RPC("DevilsDeal", PhotonTargets.All, tarID, PhotonNetwork.player.ID);
                        // The deal is announced first, then the local cards are handled, then the
                        // swap is sent. The target is kept in DevilsDealPlayerID for the later
                        // step in WaitEffect.
                        MyCard.Instance.DevilsDealAllCards();
                        GameManager.Instance.photonView.RPC("DevilsDealChangePlayer", PhotonTargets.All, tarID, PhotonNetwork.player.ID);
                        GameManager.Instance.DevilsDealPlayerID = tarID;
                        break;
                    case CardType.Judgment:
                        GameManager.Instance.photonView.RPC("JudgmentThePlayer", PhotonTargets.All, tarID, PhotonNetwork.player.ID);
                        break;
                }
            }
            else //prophet, disguise, panic seer , whisper
            {
                GameManager.Instance.CanShowCards = false;
                MyCard.Instance.LoseCoverCard(tmp);
                MyCard.Instance.SelectCardsWhite();
                ShowCardPanel.Instance.ShowAnimator(tmp);
                StopCD();

                // Cards without a target send 0 as the target ID.
                GameManager.Instance.photonView.RPC("ShowCardToPanel", PhotonTargets.All, (int)tmp.GetComponent<Card>().cardType, 0, PhotonNetwork.player.ID);
            }
            // Emptied so the next timeout starts with no leftover targets.
            tmpPlayers.Clear();
        }
        else //一般打出
        {
            for (int i = 0; i < MyCard.Instance.MyCards.Count; i++)
            {
                // Gray cards are never picked, so at least one hand card must be non-gray for the
                // pick below.
                if (MyCard.Instance.MyCards[i].GetComponent<Card>().card_s.color != Color.gray)
                {
                    tmpCard.Add(MyCard.Instance.MyCards[i].GetComponent<Card>());
                }
            }
            // Integer Range excludes the upper bound: with 3 usable cards the index is 0, 1 or 2.
            int randomIndex_A = UnityEngine.Random.Range(0, tmpCard.Count); //先隨機選牌
            Card tmp = tmpCard[randomIndex_A];

            Debug.Log("AI Player Is:" + tmp.cardType);
            if (tmp.cardType == CardType.Allegations || //先找出含有選擇玩家的卡片
                 tmp.cardType == CardType.WitchTemptation || tmp.cardType == CardType.DevilsDeal ||
                 tmp.cardType == CardType.Judgment)
            {
                // Same flow as the face-down branch, but the card leaves the hand through LoseCard
                // rather than LoseCoverCard.
                GameManager.Instance.CanShowCards = false;
                for (int i = 0; i < GameManager.Instance.PlayerList.Count; i++) //先找出可選擇的玩家(手牌數量至少1)
                {
                    Server_Player tmpP = GameManager.Instance.PlayerList[i].GetComponent<Server_Player>();
                    if (tmpP.PlayerID != PhotonNetwork.player.ID && tmpP.PlayerMyCards >= 1)
                    {
                        tmpPlayers.Add(tmpP);
                    }
                }
                // With no such target, a card that needs one stays and the turn passes.
                if (tmpPlayers.Count == 0 && tmp.cardType != CardType.Allegations)
                {
                    GameManager.Instance.NextPlayerTurn();
                    GameManager.Instance.photonView.RPC("NextPlayer", PhotonTargets.All, GameManager.Instance.NowPlayer);
                    GameManager.Instance.photonView.RPC("StatusGaming", PhotonTargets.All);
                    // tmpCard is cleared here too, because this early return skips the clears at
                    // the end.
                    tmpCard.Clear();
                    return;
                }
                int randomIndex = UnityEngine.Random.Range(0, tmpPlayers.Count);

                MyCard.Instance.LoseCard(tmp);
                MyCard.Instance.SelectCardsWhite();
                ShowCardPanel.Instance.ShowAnimator(tmp);
                StopCD();

                if (tmp.cardType != CardType.Allegations) //秀牌除了他人牌
                {
                    GameManager.Instance.photonView.RPC("ShowCardToPanel", PhotonTargets.All, (int)tmp.GetComponent<Card>().cardType,
                        tmpPlayers[randomIndex].PlayerID, PhotonNetwork.player.ID);
                }

                // As above, 0 appears only for an accusation, whose case picks its own target from
                // players with any hand or face-down card.
                int tarID = tmpPlayers.Count == 0 ? 0 : tmpPlayers[randomIndex].PlayerID;
                switch (tmp.cardType)
                {
                    case CardType.Allegations:
                        tmpPlayers.Clear();
                        for (int i = 0; i < GameManager.Instance.PlayerList.Count; i++) //先找出可選擇的玩家(手牌 + 蓋牌數量至少1)
                        {
                            Server_Player tmpP = GameManager.Instance.PlayerList[i].GetComponent<Server_Player>();
                            if (tmpP.PlayerID != PhotonNetwork.player.ID && (tmpP.PlayerMyCards + tmpP.PlayerCoverCards) >= 1)
                            {
                                tmpPlayers.Add(tmpP);
                            }
                        }
                        int tarIndex_A = UnityEngine.Random.Range(0, tmpPlayers.Count);
                        int tarID_A = tmpPlayers[tarIndex_A].PlayerID;

                        GameManager.Instance.photonView.RPC("ShowCardToPanel", PhotonTargets.All, (int)tmp.GetComponent<Card>().cardType,
                            tarID_A, PhotonNetwork.player.ID);
                        GameManager.Instance.photonView.RPC("Allegations", PhotonTargets.All, tarID_A, PhotonNetwork.player.ID);
                        break;
                    case CardType.WitchTemptation:
                        GameManager.Instance.photonView.RPC("WitchTemptation", PhotonTargets.All, tarID, PhotonNetwork.player.ID);
                        break;
                    case CardType.DevilsDeal:
                        GameManager.Instance.photonView.RPC("DevilsDeal", PhotonTargets.All, tarID, PhotonNetwork.player.ID);
                        MyCard.Instance.DevilsDealAllCards();
                        GameManager.Instance.photonView.RPC("DevilsDealChangePlayer", PhotonTargets.All, tarID, PhotonNetwork.player.ID);
                        GameManager.Instance.DevilsDealPlayerID = tarID;
                        break;
                    case CardType.Judgment:
                        GameManager.Instance.photonView.RPC("JudgmentThePlayer", PhotonTargets.All, tarID, PhotonNetwork.player.ID);
                        break;
                }
            }
            else //prophet, disguise, panic seer , whisper
            {
                GameManager.Instance.CanShowCards = false;
                MyCard.Instance.LoseCard(tmp);
                MyCard.Instance.SelectCardsWhite();
                ShowCardPanel.Instance.ShowAnimator(tmp);
                StopCD();

                GameManager.Instance.photonView.RPC("ShowCardToPanel", PhotonTargets.All, (int)tmp.GetComponent<Card>().cardType, 0, PhotonNetwork.player.ID);
            }
            tmpPlayers.Clear();
            // Both lists are emptied so the next timeout rebuilds them from the current hands.
            tmpCard.Clear();
        }
        
    }

    /// <summary>
    /// Runs the effect choice as a coroutine so that it can wait one second first.
    /// </summary>
    void AIKeepPlayer()
    {
        StartCoroutine(WaitEffect());
        
    }

    /// <summary>
    /// Waits one second, stops the effect timer, then branches on the status text, which names the
    /// pending effect; a text matching no case does nothing.
    /// </summary>
    IEnumerator WaitEffect()
    {
        yield return new WaitForSeconds(1);
        StopEffectCD();
        switch (GameManager.Instance.GameStatus_txt.text)
        {
            // The witch can be taken only when it is the sole card offered, and an accusation only
            // when two or fewer cards remain; any other card can always be taken. For example,
            // with a witch, an accusation and one other card, only the other card can be picked.
            case "誘": //witch effect
                tmpSelectCards.Clear();
                for (int i = 0; i < Cardeffect_WitchT.Instance.Card_aniList.Count; i++) //先找出可選擇的牌區卡片
                {
                    if (Cardeffect_WitchT.Instance.Card_aniList[i].GetComponent<Card_Ani>().GetCardType() == (int)CardType.Witch) //witch
                    {
                        if (Cardeffect_WitchT.Instance.Card_aniList.Count == 1) //只有魔女
                        {
                            tmpSelectCards.Add(Cardeffect_WitchT.Instance.Card_aniList[i].GetComponent<Card_Ani>());
                        }
                    }
                    else if (Cardeffect_WitchT.Instance.Card_aniList[i].GetComponent<Card_Ani>().GetCardType() == (int)CardType.Allegations) //votomen
                    {
                        // An accusation can only be taken when two or fewer cards are left.
                        if (Cardeffect_WitchT.Instance.Card_aniList.Count <= 2) //只有婦人 or 少女
                        {
                            tmpSelectCards.Add(Cardeffect_WitchT.Instance.Card_aniList[i].GetComponent<Card_Ani>());
                        }
                    }
                    else
                    {
                        tmpSelectCards.Add(Cardeffect_WitchT.Instance.Card_aniList[i].GetComponent<Card_Ani>());
                    }
                }
                int randomIndex_W = UnityEngine.Random.Range(0, tmpSelectCards.Count);

                // The chosen card's number goes to the tempting player. Then the turn passes to
                // the next player on all clients and the offered cards close, keeping the chosen
                // one.
                GameManager.Instance.photonView.RPC("WitchTemptationPlayerCover", PhotonTargets.All,
                    Cardeffect_WitchT.Instance.WitchT_PlayerID, tmpSelectCards[randomIndex_W].PlayerCardsNumber);

                GameManager.Instance.NextPlayerTurn();

                GameManager.Instance.photonView.RPC("NextPlayer", PhotonTargets.All, GameManager.Instance.NowPlayer);
                GameManager.Instance.photonView.RPC("StatusGaming", PhotonTargets.All);
                Cardeffect_WitchT.Instance.CloseAllCard(tmpSelectCards[randomIndex_W].PlayerCardsNumber);
                break;
            case "恐": //panic effect
                // The chosen card is removed locally before the RPC sends its type to the panic
                // player, and the panic panel then resets.
                if (MyCard.Instance.CoverCards.Count == 0) //如有蓋牌先否則移右邊
                {
                    int randomIndex_P = UnityEngine.Random.Range(0, MyCard.Instance.MyCards.Count);
                    tmpSelectCard = MyCard.Instance.MyCards[randomIndex_P].GetComponent<Card>();
                    MyCard.Instance.LoseCard(tmpSelectCard);
                }
                else
                {
                    tmpSelectCard = MyCard.Instance.CoverCards[0].GetComponent<Card>();
                    MyCard.Instance.LoseCoverCard(tmpSelectCard);
                }
                GameManager.Instance.photonView.RPC("PanicSendCardToFirstPlayer", PhotonTargets.All,
                    Cardeffect_Panic.Instance.PanicPlayerID, (int)tmpSelectCard.cardType, PhotonNetwork.player.ID);

                MyCard.Instance.SelectCardsWhite();
                PlayerCardBox.Instance.PlayerShowPanel.GetComponent<PanicCards>().PanicSetActive();
                break;
            case "竊": //whisper
                // Only flips one random offered card, and this case sends no RPC.
                int randomIndex_Wsp = UnityEngine.Random.Range(0, Cardeffect_Whisper.Instance.Card_aniList.Count);
                Card_Ani selectCard = Cardeffect_Whisper.Instance.Card_aniList[randomIndex_Wsp].GetComponent<Card_Ani>();
                selectCard.StartFlip(selectCard.gameObject);
                break;
            // Gives a random hand card to the player saved in DevilsDealPlayerID by AIPlayer, and
            // sets DevilsDealChangeFinsh before the card is removed locally.
            case "易": //帛書
                int randomIndex_DD = UnityEngine.Random.Range(0, MyCard.Instance.MyCards.Count);
                Card DDtmpSelectCard = MyCard.Instance.MyCards[randomIndex_DD].GetComponent<Card>();
                GameManager.Instance.photonView.RPC("DevilsDealChangeCard", PhotonTargets.All,
                    GameManager.Instance.DevilsDealPlayerID, (int)DDtmpSelectCard.cardType);
                GameManager.Instance.DevilsDealChangeFinsh = true;
                MyCard.Instance.LoseCard(DDtmpSelectCard);
                MyCard.Instance.SelectCardsWhite();
                break;
            case "判":
                // Cleared first because tmpCard is shared with AIPlayer.
                tmpCard.Clear();
                for (int i = 0; i < MyCard.Instance.MyCards.Count; i++) //先找出可丟棄的卡片
                {
                    if (MyCard.Instance.MyCards[i].GetComponent<Card>().cardType == CardType.Witch) //witch
                    {
                        if (MyCard.Instance.MyCards.Count == 1) //只有魔女
                        {
                            tmpCard.Add(MyCard.Instance.MyCards[i].GetComponent<Card>());
                        }
                    }
                    else
                    {
                        tmpCard.Add(MyCard.Instance.MyCards[i].GetComponent<Card>());
                    }
                }
                int randomIndex_J = UnityEngine.Random.Range(0, tmpCard.Count);
                int Jcard = (int)tmpCard[randomIndex_J].cardType;

                // The card is found again by type, so the first hand card of that type is removed,
                // even if it is not the object picked.
                int id = MyCard.Instance.MyCards.FindIndex(x => (int)x.GetComponent<Card>().cardType == Jcard);
                MyCard.Instance.LoseCard(MyCard.Instance.MyCards[id].GetComponent<Card>());
                tmpCard.Clear();
                MyCard.Instance.SelectCardsWhite();

                // Discarding the witch marks this player as the witch and reports a judgment win
                // to all. Any other discard adds a judgment card and ends the judgment for the
                // player who started it.
                if (Jcard == (int)CardType.Witch)
                {
                    GamePlayerScore.Instance.PlayerKind = GamePlayerKind.Witch;
                    GameManager.Instance.photonView.RPC("SendAllJudgmentWin", PhotonTargets.All, PhotonNetwork.player.ID);
                }
                else
                {
                    MyCard.Instance.AddJudgmentCard();
                    MyCard.Instance.SelectCardsWhite();
                    GameManager.Instance.photonView.RPC("JudgmentEnd", PhotonTargets.All, GameManager.Instance.JudgmentStartPlayer);
                }
                break;
        }
    }
}
