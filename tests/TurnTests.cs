using LitJson;
using UnityEngine;
using Xunit;

/// <summary>Seats, loadout and deal, the opening, and turns at a three-seat table.</summary>
public class TurnTests : GameTest
{
    static bool Playable(CardType type)
    {
        var card = MyCard.Instance.MyCards.Find(c => c.GetComponent<Card>().cardType == type).GetComponent<Card>();
        return card.drop_card && card.card_s.color != Color.gray;
    }

    /// <summary>Turns every hand card of the seats face down: they hold covered cards and no hand card.</summary>
    static void CoverHands(params int[] ids)
    {
        foreach (var id in ids)
            while (id == 1 ? Hand().Length > 0 : Seat(id).AiCards.Count > 0) Cover(id, id == 1 ? Hand()[0] : AiHand(id)[0]);
    }

    static bool Logged(string line) => new[] { Text("Info0"), Text("Info1"), Text("Info2") }.Contains(line);

    /// <summary>The card backs a seat shows: active and not faded out by their clip.</summary>
    static int ShownBacks(int id) => Seat(id).PlayerCardsList.Count(b => b.activeInHierarchy && b.GetComponent<SpriteRenderer>().color.a > 0);

    [Fact]
    public void SeatsFillWithNamedAiPlayersAndTheLoadoutStartsTheDealThatTheBeginOpens()
    {
        SignUpGuest("小明");
        MatchIntoNewTable(34);
        WaitFor(() => GameManager.Instance.PlayerList.Count == 3 && Seat(3).isAIPlayer, 5, "the seats");
        var names = JsonMapper.ToObject(File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "Nickname.json")))[0];
        int first = -1;
        for (int i = 0; i < names.Count; i++) if ((string)names[i]["name"] == Seat(2).PlayerNickname) first = i;
        Assert.Equal(("小明", false, true, true), (Seat(1).PlayerNickname, Seat(1).isAIPlayer, Seat(2).isAIPlayer, Seat(3).isAIPlayer));
        Assert.Equal((string)names[(first + 1) % names.Count]["name"], Seat(3).PlayerNickname);

        Engine.Wait(5);
        Assert.Equal(GameHost.Find("Seats/Seat0").transform.position, Seat(1).transform.position);
        Assert.Equal(GameHost.Find("Seats/Seat4").transform.position, Seat(2).transform.position);
        Assert.Empty(MyCard.Instance.MyCards);
        Assert.Empty(Seat(2).AiCards);
        TakeLoadoutAndDeal();
        Assert.False(Active("SkillPanel"));
        var dealt = new List<int>(Array.ConvertAll(Hand(), t => (int)t));
        foreach (var id in new[] { 2, 3 })
        {
            Assert.Equal(4, Seat(id).AiCards.Count);
            dealt.AddRange(Seat(id).AiCards.ConvertAll(c => (int)c));
        }
        dealt.Sort();
        Assert.Equal(new[] { (int)CardType.TheBegin, (int)CardType.Witch, (int)CardType.Allegations, (int)CardType.Argument }, dealt.Take(4));
        Assert.All(dealt.Skip(4), t => Assert.InRange(t, (int)CardType.WitchTemptation, (int)CardType.Judgment));

        // The player holds TheBegin, so he opens, and only TheBegin can be played.
        Assert.Equal(1, GameManager.Instance.NowPlayer);
        WaitForMyTurn();
        Assert.Equal(new[] { CardType.Whisper, CardType.Witch, CardType.Allegations, CardType.TheBegin }, Hand());
        Assert.Equal(new[] { false, false, false, true }, Array.ConvertAll(Hand(), Playable));
        GameHost.Drag(CardPath(CardType.Whisper), "ShowCardPanel");
        Assert.Equal(4, Hand().Length);
        GameHost.Drag(CardPath(CardType.TheBegin), "ShowCardPanel");
        Assert.Equal(new[] { CardType.Whisper, CardType.Witch, CardType.Allegations }, Hand());
        Assert.Equal("小明 打出一切的開端", Text("Info0"));
        WaitFor(() => GameManager.Instance.NowPlayer == 2, 3, "the next seat");
        Assert.Equal(GameStatus.Gaming, GameManager.Instance.status);
        Assert.True(Active("AiPlayer2/Time"));

        // An AI seat shows as many card backs as it holds.
        Assert.Equal(4, ShownBacks(2));
        WaitFor(() => GameManager.Instance.NowPlayer == 3, 25, "seat 2's play");
        Engine.Wait(1.5f);
        Assert.Equal((3, 3), (Seat(2).AiCards.Count, ShownBacks(2)));
    }

    [Fact]
    public void PlayerTargetsASeatTheTimersAnswerAndPlayForHimAndAiSeatsPlay()
    {
        SignUpGuest("小明");
        MatchIntoNewTable(7);
        TakeLoadoutAndDeal();
        WaitForMyTurn();
        string ai2 = Seat(2).PlayerNickname, ai3 = Seat(3).PlayerNickname;
        Assert.Equal(ai3 + " 打出一切的開端", Text("Info0"));
        Assert.Equal(new[] { CardType.WitchTemptation, CardType.DevilsDeal, CardType.Panic, CardType.Whisper }, Hand());
        Assert.All(Hand(), t => Assert.True(Playable(t)));
        Assert.True(Active("TimeManager/Time/Text"));

        // Tips: a tap shows the card's tip, a second tap on it hides it.
        GameHost.Click(CardPath(CardType.WitchTemptation));
        Assert.StartsWith("指定任一名玩家", Text("TipsBar/Text"));
        GameHost.Click(CardPath(CardType.WitchTemptation));
        Engine.Wait(0.5f);
        Assert.False(Active("TipsBar"));

        // Temptation on seat 2: its hand is turned up for the player, who lets the effect timer pick.
        GameHost.Drag(CardPath(CardType.WitchTemptation), "ShowCardPanel", "AiPlayer2/Body");
        Assert.Equal("小明 對 " + ai2 + " 打出魔女的誘惑", Text("Info1"));
        WaitFor(() => Active("Cardeffect_WitchT/Card_prefab3"), 5, "the tempted hand");
        Assert.True(TimeManager.manager.Effect_bool);
        WaitFor(() => Seat(2).AiCoverCards.Count == 1, 25, "the effect timer's pick");
        WaitFor(() => GameManager.Instance.NowPlayer == 2, 2, "seat 2's turn");

        // Seat 2 plays its covered card first; its play shows to the player.
        var covered = (CardType)Seat(2).AiCoverCards[0];
        WaitFor(() => Active("ShowCardInfo"), 10, "seat 2's play");
        Assert.StartsWith(ai2 + " ", Text("Showinfo"));
        Assert.Empty(Seat(2).AiCoverCards);
        Assert.Equal(CardType.DevilsDeal, covered);
        Assert.StartsWith(ai2 + " 對 ", Text("Info2"));
        Assert.EndsWith(" 打出魔鬼的交易", Text("Info2"));

        // The player lets his next turn run out: a random card is played for him and the log moves up.
        WaitForMyTurn();
        var before = Hand().Length;
        WaitFor(() => Hand().Length < before, 21, "the timeout play");
        Assert.Contains("時間到!", Log.ToString());
        Assert.StartsWith("小明 ", Text("Info2"));
        Assert.NotEqual(ai3 + " 打出一切的開端", Text("Info0"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WitchAndAccusationStayInHandWhileTheirRulesForbidThem()
    {
        SignUpGuest("小明");
        MatchIntoNewTable(2);
        TakeLoadoutAndDeal();
        WaitForMyTurn();
        Assert.Equal(GameStatus.Gaming, GameManager.Instance.status);
        Assert.Equal(new[] { CardType.Panic, CardType.Witch, CardType.Allegations, CardType.Panic }, Hand());
        // Four cards: the witch is not the last one, and an accusation needs fewer than three.
        Assert.Equal(new[] { true, false, false, true }, Array.ConvertAll(Hand(), Playable));
        GameHost.Drag(CardPath(CardType.Witch), "ShowCardPanel");
        GameHost.Drag(CardPath(CardType.Allegations), "ShowCardPanel", "AiPlayer2/Body");
        Engine.Wait(2.5f);
        Assert.Equal(4, Hand().Length);
        Assert.Equal(1, GameManager.Instance.NowPlayer);
        Assert.Equal("", Text("Info1"));
    }

    [Fact]
    public void TimedOutPlayAimsOnlyAtSeatsTheCardMayTarget()
    {
        SignUpGuest("小明");
        MatchIntoNewTable(4);
        TakeLoadoutAndDeal();
        WaitForMyTurn();
        // His covered accusation, when no other seat holds a hand card, goes to a seat with covered cards.
        Cover(1, CardType.Allegations);
        CoverHands(2, 3);
        WaitFor(() => GameManager.Instance.AllegationsStartPlayer == 1, 25, "the timed-out accusation");
        Assert.True(Logged("小明 對 " + Seat(2).PlayerNickname + " 打出指控") || Logged("小明 對 " + Seat(3).PlayerNickname + " 打出指控"));

        // An accusation from his hand (of two cards, drawn away before his turn) does the same.
        AtNewTable(4);
        TakeLoadoutAndDeal();
        foreach (var type in new[] { CardType.WitchTemptation, CardType.Panic })
            GameManager.Instance.photonView.RPC("WhisperPlayerLoseCard", PhotonTargets.All, 1, Array.IndexOf(Hand(), type));
        WaitForMyTurn();
        CoverHands(2, 3);
        WaitFor(() => GameManager.Instance.AllegationsStartPlayer == 1, 25, "the timed-out accusation");
        Assert.Equal(new[] { CardType.Witch }, Hand());

        // A covered temptation with no seat to tempt stays, and the turn passes.
        AtNewTable(4);
        TakeLoadoutAndDeal();
        WaitForMyTurn();
        Cover(1, CardType.WitchTemptation);
        CoverHands(2, 3);
        WaitFor(() => GameManager.Instance.NowPlayer == 2, 25, "the timeout");
        Assert.Equal(CardType.WitchTemptation, MyCard.Instance.CoverCards[0].GetComponent<Card>().cardType);
    }

    [Fact]
    public void AiSeatAccusesWhenNothingElseMayBePlayedAndKeepsACardWithNoOneToTarget()
    {
        SignUpGuest("小明");
        MatchIntoNewTable(1);
        TakeLoadoutAndDeal();
        WaitForMyTurn();
        // Seat 2 holds only the witch and two accusations: as for the player, it may accuse.
        Seat(2).AiCards.Clear();
        Seat(2).AiCards.AddRange(new object[] { (int)CardType.Witch, (int)CardType.Allegations, (int)CardType.Allegations });
        GameHost.Drag(CardPath(CardType.TheBegin), "ShowCardPanel");
        WaitFor(() => GameManager.Instance.AllegationsStartPlayer == 2, 10, "seat 2's accusation");
        Assert.Equal(new[] { CardType.Witch, CardType.Allegations }, AiHand(2));

        // Its covered accusation, when no other seat holds a hand card, goes to a seat with covered cards.
        AtNewTable(20);
        TakeLoadoutAndDeal();
        WaitForMyTurn();
        Cover(2, CardType.Allegations);
        GameHost.Drag(CardPath(CardType.TheBegin), "ShowCardPanel");
        CoverHands(1, 3);
        WaitFor(() => GameManager.Instance.AllegationsStartPlayer == 2, 10, "seat 2's accusation");
        Assert.Empty(Seat(2).AiCoverCards);

        // A temptation with no seat to tempt stays in its hand, and the turn passes.
        AtNewTable(20);
        TakeLoadoutAndDeal();
        WaitForMyTurn();
        Seat(2).AiCards.Clear();
        Seat(2).AiCards.Add((int)CardType.WitchTemptation);
        GameHost.Drag(CardPath(CardType.TheBegin), "ShowCardPanel");
        CoverHands(1, 3);
        WaitFor(() => GameManager.Instance.NowPlayer == 3, 10, "seat 3's turn");
        Assert.Equal(new[] { CardType.WitchTemptation }, AiHand(2));
    }
}
