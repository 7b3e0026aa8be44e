using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>The cards' effects, played by the player (through his input) and by the AI seats.</summary>
public class EffectTests : GameTest
{
    static CardType[] AiCovered(int id) => Seat(id).AiCoverCards.ConvertAll(c => (CardType)c).ToArray();

    /// <summary>At a new table, the player takes a saved loadout of the one gem (Next, then Yes on the loadout panel) and waits for the deal.</summary>
    static void AtNewTableWithGem(int seed, byte gem)
    {
        ObscuredPrefs.SetByteArray("GemList0", new byte[] { gem, 0, 0 });
        AtNewTable(seed);
        WaitFor(() => GameSkillManager.Manager != null, 5);
        GameHost.Click("GameSkill/Next");
        Engine.Wait(1.2f);
        TakeLoadoutAndDeal();
    }

    /// <summary>At a table dealt by the seed, the player's accusation (turned face down as a tempter would) is his card to play.</summary>
    void AccuseAt(int seed, int seat)
    {
        AtNewTable(seed);
        TakeLoadoutAndDeal();
        WaitFor(() => GameManager.Instance.NowPlayer == 1, 10, "the player's turn");
        Cover(1, CardType.Allegations);
        WaitFor(() => MyCard.Instance.CoverCards[0].GetComponent<Card>().drop_card, 10, "the player's turn");
        GameHost.Drag(CardPath(CardType.Allegations), "ShowCardPanel", "AiPlayer" + seat + "/Body");
    }

    [Fact]
    public void AccusedSeatDeniesWithAnObjectionTurnsItsRoleCardFaceDownOrIsFoundAsTheWitch()
    {
        SignUpGuest("小明");
        // Seat 2 holds an objection (and a villager): it denies, and keeps its hand.
        AccuseAt(2, 2);
        var hand2 = AiHand(2);
        WaitFor(() => Active("Operatingtips"), 5, "the answer");
        Assert.Equal(Seat(2).PlayerNickname + " 沒有腳色卡!", Text("Operatingtips/Text"));
        Assert.Equal(hand2, AiHand(2));
        Assert.Empty(Seat(2).AiCoverCards);

        // Seat 3 holds a villager: it is turned face down and shown, and seat 3 plays it first.
        AccuseAt(2, 3);
        WaitFor(() => Active("Operatingtips"), 5, "the answer");
        Assert.Equal(Seat(3).PlayerNickname + " 是鄉民!", Text("Operatingtips/Text"));
        Assert.Equal(new[] { CardType.Judgment, CardType.WitchTemptation }, AiHand(3));
        Assert.Equal(new[] { CardType.CountryPeople }, AiCovered(3));
        Assert.Equal((2, 1), (Seat(3).PlayerMyCards, Seat(3).PlayerCoverCards));
        WaitFor(() => GameManager.Instance.NowPlayer == 3, 15, "seat 3's turn");
        WaitFor(() => Text("Showinfo") == Seat(3).PlayerNickname + " 打出鄉民", 8, "seat 3's covered card");
        Assert.Equal(new[] { CardType.Judgment, CardType.WitchTemptation }, AiHand(3));

        // Seat 2 holds the witch (and a villager): the accuser wins, and scores the accusation.
        AccuseAt(38, 2);
        WaitFor(() => Active("EndPanel"), 5, "the end of the game");
        Assert.Equal("玩家 " + Seat(2).PlayerNickname + " 是女巫脫逃失敗", Text("FinishAnim/Fail/Text"));
        Assert.Equal((WinKind.AllegationsWin, 1), (GameManager.Instance.winKind, GameManager.Instance.AllegationsStartPlayer));
        Engine.Wait(1.5f);
        Assert.Equal(("2", "2"), (Text("EndPanel/Row5/ThisPoint"), Text("EndPanel/GameTotal")));

        // Seat 2 accuses the player, who holds the witch and gem 1 on his bar: he shows as disguised.
        AtNewTableWithGem(150, 1);
        Cover(2, CardType.Allegations);
        WaitForMyTurn();
        GameHost.Drag(CardPath(CardType.TheBegin), "ShowCardPanel");
        WaitFor(() => Active("Operatingtips"), 15, "the answer");
        Assert.Equal("小明 沒有腳色卡!", Text("Operatingtips/Text"));
        Assert.Equal(Seat(2).PlayerNickname + " 對 小明 打出指控<color=#c54fb3> 使用易容女巫</color>", Text("Info1"));
        var gem = GameSkillManager.Manager.UseGemList[0];
        Assert.Equal((2, true), (gem._GemCount, gem.Propused.activeSelf));
        Assert.Contains(CardType.Witch, Hand());
        Assert.Equal(GameStatus.Gaming, GameManager.Instance.status);
    }

    [Fact]
    public void TempterSeesTheHandAndPicksACardThatIsCoveredAndPlayedFirst()
    {
        SignUpGuest("小明");
        MatchIntoNewTable(47);
        TakeLoadoutAndDeal();
        Cover(2, CardType.WitchTemptation);
        WaitForMyTurn();
        GameHost.Drag(CardPath(CardType.TheBegin), "ShowCardPanel");
        // Seat 2 tempts the player: of Panic, Allegations and Witch it may only take the panic.
        WaitFor(() => MyCard.Instance.CoverCards.Count == 1, 15, "seat 2's temptation");
        Assert.Equal(Seat(2).PlayerNickname + " 對 小明 打出魔女的誘惑", Text("Info1"));
        var covered = MyCard.Instance.CoverCards[0];
        Assert.Equal((CardType.Panic, true), (covered.GetComponent<Card>().cardType, covered.transform.Find("temptation").gameObject.activeSelf));
        Assert.Equal(new[] { CardType.Allegations, CardType.Witch }, Hand());

        // On his next turn the covered card is the only one he may play.
        WaitFor(() => covered.GetComponent<Card>().drop_card, 30, "the player's turn");
        Assert.All(MyCard.Instance.MyCards, c => Assert.False(c.GetComponent<Card>().drop_card));
        GameHost.Drag(CardPath(CardType.Panic), "ShowCardPanel");
        Assert.Empty(MyCard.Instance.CoverCards);
        Assert.Equal("小明 打出恐慌", Text("Info2"));

        // The player tempts seat 2 and sees its hand: the witch and (with three cards or more) the
        // accusation are refused with a tip; the panic he picks is covered, and seat 2 plays it first.
        AtNewTable(57);
        TakeLoadoutAndDeal();
        WaitForMyTurn();
        Assert.Equal(new[] { CardType.Witch, CardType.WitchTemptation, CardType.Allegations, CardType.Panic }, AiHand(2));
        GameHost.Drag(CardPath(CardType.WitchTemptation), "ShowCardPanel", "AiPlayer2/Body");
        WaitFor(() => Active("Cardeffect_WitchT/Card_prefab3"), 5, "seat 2's hand");
        GameHost.Click("Cardeffect_WitchT/Card_prefab0");
        Assert.Equal("魔女的誘惑對魔女無效！", Text("WitchT_tips/Text"));
        GameHost.Click("Cardeffect_WitchT/Card_prefab2");
        Assert.Equal("目標手牌超過 2 張，不能鎖定指控！", Text("WitchT_tips/Text"));
        Assert.Empty(Seat(2).AiCoverCards);
        GameHost.Click("Cardeffect_WitchT/Card_prefab3");
        Assert.Equal(new[] { CardType.Panic }, AiCovered(2));
        Assert.Equal(new[] { CardType.Witch, CardType.WitchTemptation, CardType.Allegations }, AiHand(2));
        Assert.False(Active("Cardeffect_WitchT/Card_prefab0"));
        WaitFor(() => Text("Showinfo") == Seat(2).PlayerNickname + " 打出恐慌", 10, "seat 2's covered card");

        // Left to the effect timer, the pick from a three-card hand keeps to the same rule.
        AtNewTable(258);
        TakeLoadoutAndDeal();
        WaitForMyTurn();
        Assert.Equal(new[] { CardType.Witch, CardType.Argument, CardType.Whisper }, AiHand(3));
        GameHost.Drag(CardPath(CardType.WitchTemptation), "ShowCardPanel", "AiPlayer3/Body");
        WaitFor(() => Seat(3).AiCoverCards.Count == 1, 25, "the effect timer's pick");
        Assert.NotEqual(CardType.Witch, AiCovered(3)[0]);
    }

    [Fact]
    public void PanicCollectsACardFromEverySeatAndDealsThemBackShuffledBigPanicPassesWholeHands()
    {
        SignUpGuest("小明");
        MatchIntoNewTable(7);
        TakeLoadoutAndDeal();
        WaitForMyTurn();
        GameHost.Drag(CardPath(CardType.Panic), "ShowCardPanel");
        WaitFor(() => Active("PanicUI/PlayerCardBox"), 5, "the panic box");
        Assert.All(MyCard.Instance.MyCards, c => Assert.True(c.transform.Find("Panic").gameObject.activeSelf));
        GameHost.Drag(CardPath(CardType.Whisper), "PlayerCardBox");
        // Every seat gives one; the cards are shuffled and dealt back one each from the player
        // (in arrival order he would get his own whisper back).
        WaitFor(() => Seat(2).AiCards.Count == 3 && Seat(3).AiCards.Count == 2, 10, "the seats' cards");
        Assert.All(Enumerable.Range(1, 3), n => Assert.True(Active("PanicChild(Clone)/TurnCard#" + n)));
        WaitFor(() => GameManager.Instance.NowPlayer == 2, 10, "the deal");
        Assert.Equal(new[] { CardType.WitchTemptation, CardType.DevilsDeal, CardType.Allegations }, Hand());
        Assert.Equal(new[] { CardType.Whisper, CardType.DevilsDeal, CardType.WitchTemptation, CardType.Witch }, AiHand(2));
        Assert.Equal(new[] { CardType.Argument, CardType.Judgment, CardType.Whisper }, AiHand(3));
        Assert.False(Active("PanicUI"));

        // A seat with an empty hand gives none, and one seat gets none back.
        AtNewTable(7);
        TakeLoadoutAndDeal();
        WaitForMyTurn();
        Seat(3).AiCards.Clear();
        GameHost.Drag(CardPath(CardType.Panic), "ShowCardPanel");
        WaitFor(() => Active("PanicUI/PlayerCardBox"), 5, "the panic box");
        GameHost.Drag(CardPath(CardType.Whisper), "PlayerCardBox");
        WaitFor(() => GameManager.Instance.NowPlayer == 2, 15, "the deal");
        Assert.Equal(3, Hand().Length);
        Assert.Equal(4, AiHand(2).Length);
        Assert.Empty(AiHand(3));

        // With gem 2 on his bar the panic is a big panic: each seat takes the whole hand of the
        // seat before it, dealt again.
        AtNewTableWithGem(7, 2);
        WaitForMyTurn();
        GameHost.Drag(CardPath(CardType.Panic), "ShowCardPanel");
        var hands = new[] { Hand().Where(t => t != CardType.Panic).ToArray(), AiHand(2), AiHand(3) };
        WaitFor(() => GameManager.Instance.NowPlayer == 2, 10, "the new deal");
        Assert.Equal(hands[2], Hand());
        Assert.Equal(hands[0], AiHand(2));
        Assert.Equal(hands[1], AiHand(3));

        // A seat handed an empty hand gets none, whatever its last whisper left it.
        AtNewTableWithGem(7, 2);
        WaitForMyTurn();
        Seat(2).AiCards.Clear();
        Seat(3).tmpSendCards.Add((int)CardType.Whisper);
        GameHost.Drag(CardPath(CardType.Panic), "ShowCardPanel");
        WaitFor(() => GameManager.Instance.NowPlayer == 2, 10, "the new deal");
        Assert.Empty(AiHand(3));
    }

    [Fact]
    public void WhisperDrawsOneCardFromTheNextSeatForEverySeatAddedWhenAllHaveDrawn()
    {
        SignUpGuest("小明");
        MatchIntoNewTable(7);
        TakeLoadoutAndDeal();
        WaitForMyTurn();
        GameHost.Drag(CardPath(CardType.Whisper), "ShowCardPanel");
        // The player sees seat 2's cards face down and draws one; he waits for the others.
        WaitFor(() => GameHost.Find("Cardeffect_Whisper/Card_prefab1").GetComponent<BoxCollider2D>().enabled, 5, "seat 2's cards");
        Assert.Equal(new[] { "Witch", "Whisper", "DevilsDeal", "WitchTemptation" },
            Enumerable.Range(0, 4).Select(n => GameHost.Find("Cardeffect_Whisper/Card_prefab" + n + "/Content").GetComponent<SpriteRenderer>().material.GetTexture("_BackMainTex").name));
        var drawn = GameHost.Find("Cardeffect_Whisper/Card_prefab1");
        GameHost.Click("Cardeffect_Whisper/Card_prefab1");
        WaitFor(() => Active("Cardeffect_Whisper/Wait"), 2, "the waiting text");
        // The drawn card burns away before it leaves; the others are gone at once.
        Assert.Equal((true, "ACardFire"), (drawn.activeSelf, drawn.GetComponent<Animator>().CurrentState));
        Assert.False(Active("Cardeffect_Whisper/Card_prefab0"));
        Assert.Equal(new[] { CardType.WitchTemptation, CardType.DevilsDeal, CardType.Panic }, Hand());
        WaitFor(() => !drawn.activeSelf, 1, "the fire to end");
        WaitFor(() => GameManager.Instance.NowPlayer == 2, 10, "the others' draws");
        // He took seat 2's whisper and lost his panic to seat 3, which lost its objection to seat 2.
        Assert.Equal(new[] { CardType.WitchTemptation, CardType.DevilsDeal, CardType.Whisper }, Hand());
        Assert.Equal(new[] { CardType.Witch, CardType.DevilsDeal, CardType.WitchTemptation, CardType.Argument }, AiHand(2));
        Assert.Equal(new[] { CardType.Judgment, CardType.Allegations, CardType.Panic }, AiHand(3));
        Assert.False(Active("Cardeffect_Whisper/Black"));

        // With an empty hand next to him the player draws nothing.
        AtNewTable(7);
        TakeLoadoutAndDeal();
        WaitForMyTurn();
        Seat(2).AiCards.Clear();
        GameHost.Drag(CardPath(CardType.Whisper), "ShowCardPanel");
        WaitFor(() => Active("GameTips"), 5, "the tip");
        Assert.Equal("您的下家沒手牌，因此不用抽牌。", Text("GameTips"));
        Assert.False(TimeManager.manager.Effect_bool);
        WaitFor(() => GameManager.Instance.NowPlayer == 2, 10, "the others' draws");
        Assert.Equal(2, Hand().Length);
        Assert.Single(AiHand(2));
        Assert.Equal(3, AiHand(3).Length);
        WaitFor(() => !Active("GameTips"), 3, "the tip to fade out");
    }

    [Fact]
    public void DevilsDealExchangesOneChosenCardEachWayAndAnEmptySideGivesNone()
    {
        SignUpGuest("小明");
        MatchIntoNewTable(7);
        TakeLoadoutAndDeal();
        Cover(2, CardType.DevilsDeal);
        WaitForMyTurn();
        GameHost.Drag(CardPath(CardType.DevilsDeal), "ShowCardPanel", "AiPlayer3/Body");
        WaitFor(() => Active("DevilsDealBoxUI/DevilsDealBox"), 5, "the deal box");
        Assert.All(MyCard.Instance.MyCards, c => Assert.True(c.transform.Find("DevilsDeal").gameObject.activeSelf));
        GameHost.Drag(CardPath(CardType.Whisper), "DevilsDealBox");
        WaitFor(() => GameManager.Instance.NowPlayer == 2, 10, "the exchange");
        // Seat 3 gave its objection for his whisper.
        Assert.Equal(new[] { CardType.WitchTemptation, CardType.Panic, CardType.Argument }, Hand());
        Assert.Equal(new[] { CardType.Judgment, CardType.Allegations, CardType.Whisper }, AiHand(3));
        Assert.False(Active("DevilsDealBoxUI"));

        // Seat 2 plays its covered deal on the player: he gives his panic and gets one of seat 2's cards.
        WaitFor(() => Active("DevilsDealBoxUI/DevilsDealBox"), 10, "seat 2's deal");
        Assert.Equal(Seat(2).PlayerNickname + " 對 小明 打出魔鬼的交易", Text("Info2"));
        var hand2 = AiHand(2);
        GameHost.Drag(CardPath(CardType.Panic), "DevilsDealBox");
        WaitFor(() => GameManager.Instance.NowPlayer == 3, 10, "the exchange");
        var given = Hand()[2];
        Assert.Equal(new[] { CardType.WitchTemptation, CardType.Argument, given }, Hand());
        Assert.Contains(given, hand2);
        Assert.Equal(hand2.Length, AiHand(2).Length);
        Assert.Contains(CardType.Panic, AiHand(2));

        // A seat with no card gives none: the player gets nothing, and seat 3 still gets his card.
        AtNewTable(7);
        TakeLoadoutAndDeal();
        WaitForMyTurn();
        Seat(3).AiCards.Clear();
        GameHost.Drag(CardPath(CardType.DevilsDeal), "ShowCardPanel", "AiPlayer3/Body");
        WaitFor(() => Active("DevilsDealBoxUI/DevilsDealBox"), 5, "the deal box");
        GameHost.Drag(CardPath(CardType.Whisper), "DevilsDealBox");
        WaitFor(() => GameManager.Instance.NowPlayer == 2, 10, "the exchange");
        Assert.Equal(new[] { CardType.WitchTemptation, CardType.Panic }, Hand());
        Assert.Equal("目標玩家沒手牌可抽。", Text("GameTips"));
        Assert.Equal(new[] { CardType.Whisper }, AiHand(3));
    }

    [Fact]
    public void VillagerAddsAPointServantMarksTheServantAndTheWitchAsLastCardWins()
    {
        SignUpGuest("小明");
        MatchIntoNewTable(296);
        TakeLoadoutAndDeal();
        WaitForMyTurn();
        GameHost.Drag(CardPath(CardType.CountryPeople), "ShowCardPanel");
        Assert.Equal("小明 打出鄉民", Text("Info1"));
        WaitFor(() => GameManager.Instance.NowPlayer == 2, 3, "seat 2's turn");
        Assert.Equal(1, GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]);

        // Seat 2 judges him (he gives his objection) and seat 3's panic takes his whisper.
        WaitFor(() => TimeManager.manager.Effect_bool, 10, "seat 2's judgment");
        GameHost.Drag(CardPath(CardType.Argument), "ShowCardPanel");
        WaitFor(() => Active("PanicUI/PlayerCardBox"), 15, "seat 3's panic");
        GameHost.Drag(CardPath(CardType.Whisper), "PlayerCardBox");
        WaitFor(() => GameManager.Instance.NowPlayer == 1, 15, "the player's turn");
        Assert.Equal(new[] { CardType.Witch, CardType.Judgment, CardType.Panic }, Hand());

        // His other two cards are drawn away as a whisper's draw takes them: the witch is his last
        // card, he may play it, and the witch wins, with his villager point on top.
        GameManager.Instance.photonView.RPC("WhisperPlayerLoseCard", PhotonTargets.All, 1, 1);
        GameManager.Instance.photonView.RPC("WhisperPlayerLoseCard", PhotonTargets.All, 1, 1);
        WaitForMyTurn();
        GameHost.Drag(CardPath(CardType.Witch), "ShowCardPanel");
        WaitFor(() => Active("EndPanel"), 5, "the end of the game");
        Assert.Equal("玩家 小明 是女巫成功脫逃", Text("FinishAnim/Success/Text"));
        Assert.Equal(WinKind.WitchWin, GameManager.Instance.winKind);
        Engine.Wait(1.5f);
        Assert.Equal(("1", "2", "3"), (Text("EndPanel/Row0/ThisPoint"), Text("EndPanel/Row1/ThisPoint"), Text("EndPanel/GameTotal")));

        // At a table of four he plays the servant: he is the witch's servant from then on.
        AtNewTable(13, 4);
        TakeLoadoutAndDeal();
        WaitForMyTurn();
        Assert.Equal(4, GameManager.Instance.PlayerList.Count);
        GameHost.Drag(CardPath(CardType.MagicServant), "ShowCardPanel");
        WaitFor(() => GameManager.Instance.NowPlayer == 2, 3, "seat 2's turn");
        Assert.Equal((GamePlayerKind.MagicServant, true), (GamePlayerScore.Instance.PlayerKind, GamePlayerScore.Instance.IamMS));
        Assert.Equal("小明 - 魔僕", Text("PlayerID"));

        // At another table of four, seat 2 plays the servant: its seat keeps the servant's mark through its next play.
        AtNewTable(4, 4);
        TakeLoadoutAndDeal();
        Func<string, bool> mark = name => Seat(2).transform.Find(name).gameObject.activeSelf;
        WaitFor(() => mark("servent"), 120, "seat 2's servant");
        var servantPlay = Text("Showinfo");
        WaitFor(() => Text("Showinfo") != servantPlay && Text("Showinfo").StartsWith(Seat(2).PlayerNickname + " "), 150, "seat 2's next play");
        Assert.Equal((true, false), (mark("servent"), mark("Status0")));
    }

    [Fact]
    public void JudgedPlayerDiscardsACardAndTakesTheJudgmentOrDiscardsTheWitchAndLoses()
    {
        SignUpGuest("小明");
        MatchIntoNewTable(296);
        TakeLoadoutAndDeal();
        WaitForMyTurn();
        string ai2 = Seat(2).PlayerNickname;
        Assert.Equal(new[] { CardType.Whisper, CardType.CountryPeople, CardType.Argument, CardType.Witch }, Hand());
        GameHost.Drag(CardPath(CardType.CountryPeople), "ShowCardPanel");

        // Seat 2 judges the player, whose objection lies covered (as a tempter leaves it): only that
        // card is marked, and he drops it on the table.
        Cover(1, CardType.Argument);
        WaitFor(() => TimeManager.manager.Effect_bool, 10, "seat 2's judgment");
        Assert.Equal(ai2 + " 對 小明 打出判決", Text("Info2"));
        WaitFor(() => Active("GameTips"), 3, "the judgment tip");
        Assert.Equal("您受到判決，請出一張手牌。", Text("GameTips"));
        Assert.True(MyCard.Instance.CoverCards[0].transform.Find("Judgment").gameObject.activeSelf);
        Assert.All(MyCard.Instance.MyCards, c => Assert.False(c.GetComponent<Card>().drop_card));
        GameHost.Drag(CardPath(CardType.Argument), "ShowCardPanel");
        Assert.Empty(MyCard.Instance.CoverCards);
        Assert.Equal(new[] { CardType.Whisper, CardType.Witch, CardType.Judgment }, Hand());
        Assert.False(TimeManager.manager.Effect_bool);
        WaitFor(() => GameManager.Instance.NowPlayer == 3, 2, "seat 3's turn");

        // On his next turn he judges seat 3, which discards a card and takes the judgment card.
        WaitForMyTurn();
        var before = AiHand(3);
        GameHost.Drag(CardPath(CardType.Judgment), "ShowCardPanel", "AiPlayer3/Body");
        WaitFor(() => AiHand(3).Contains(CardType.Judgment), 10, "seat 3's discard");
        Assert.Equal(before.Length, AiHand(3).Length);

        // Another table, where he lets the timers play for him: judged with one card left, the effect
        // timer gives it up for the judgment card, which his timed-out turn plays on seat 3, whose
        // last card is the witch. He wins as the judge.
        AtNewTable(16);
        TakeLoadoutAndDeal();
        WaitFor(() => Hand().SequenceEqual(new[] { CardType.Judgment }), 250, "the judgment card");
        WaitFor(() => Active("EndPanel"), 30, "the end of the game");
        Assert.Equal("玩家 " + Seat(3).PlayerNickname + " 是女巫脫逃失敗", Text("FinishAnim/Fail/Text"));
        Assert.Equal((WinKind.JudgmentWin, 1), (GameManager.Instance.winKind, GameManager.Instance.JudgmentStartPlayer));
        Engine.Wait(1.5f);
        Assert.Equal(("3", "3"), (Text("EndPanel/Row4/ThisPoint"), Text("EndPanel/GameTotal")));

        // The first table again: this time he gives up the witch, and the judge wins.
        AtNewTable(296);
        TakeLoadoutAndDeal();
        WaitForMyTurn();
        GameHost.Drag(CardPath(CardType.CountryPeople), "ShowCardPanel");
        WaitFor(() => TimeManager.manager.Effect_bool, 10, "seat 2's judgment");
        GameHost.Drag(CardPath(CardType.Witch), "ShowCardPanel");
        WaitFor(() => Active("EndPanel"), 3, "the end of the game");
        Assert.Equal("玩家 小明 是女巫脫逃失敗", Text("FinishAnim/Fail/Text"));
        Assert.Equal((WinKind.JudgmentWin, 2), (GameManager.Instance.winKind, GameManager.Instance.JudgmentStartPlayer));
        // He scores as the witch: nothing, his villager point lost.
        Engine.Wait(1.5f);
        Assert.Equal((GamePlayerKind.Witch, "0", "0"), (GamePlayerScore.Instance.PlayerKind, Text("EndPanel/Row0/ThisPoint"), Text("EndPanel/GameTotal")));
    }

    /// <summary>Presses on a card, drags it onto the box and off it again, and lets go there.</summary>
    static void DragOverAndOff(CardType type, string box)
    {
        var card = GameHost.Find(CardPath(type));
        Pointer.MoveTo(card);
        Engine.Step();
        Pointer.Press();
        Engine.Step();
        Pointer.MoveTo(card);
        Engine.Step();
        Pointer.MoveTo(GameHost.Find(box));
        Engine.Step(2);
        Pointer.MoveTo(GameHost.Find("ShowCardPanel"));
        Engine.Step(2);
        Pointer.Release();
        Engine.Step();
    }

    [Fact]
    public void DropBoxesTakeOnlyTheCardLetGoOnThemWhileTheirTimerRuns()
    {
        SignUpGuest("小明");
        MatchIntoNewTable(7);
        TakeLoadoutAndDeal();
        Cover(2, CardType.DevilsDeal);
        WaitForMyTurn();
        GameHost.Drag(CardPath(CardType.DevilsDeal), "ShowCardPanel", "AiPlayer3/Body");
        WaitFor(() => Active("DevilsDealBoxUI/DevilsDealBox"), 5, "the deal box");
        // Let go on the box once his timer has run out, the whisper is not given: the timer's pick is.
        WaitFor(() => !TimeManager.manager.Effect_bool, 25, "the effect timer");
        GameHost.Drag(CardPath(CardType.Whisper), "DevilsDealBox");
        WaitFor(() => GameManager.Instance.NowPlayer == 2, 10, "the exchange");
        Assert.Equal(new[] { CardType.WitchTemptation, CardType.Panic, CardType.Argument }, Hand());

        // In seat 2's deal, a card dragged onto the box and off again is not given, though the box
        // took a card let go on it before; the card let go on it is.
        WaitFor(() => Active("DevilsDealBoxUI/DevilsDealBox"), 10, "seat 2's deal");
        DragOverAndOff(CardType.Panic, "DevilsDealBox");
        GameHost.Drag(CardPath(CardType.Argument), "DevilsDealBox");
        WaitFor(() => GameManager.Instance.NowPlayer == 3, 10, "the exchange");
        Assert.Contains(CardType.Panic, Hand());
        Assert.DoesNotContain(CardType.Argument, Hand());

        // The panic box the same, at a table where he holds two panics: he lets go of the second on
        // the box after the timer of the first has run out, and plays it next turn.
        AtNewTable(2);
        TakeLoadoutAndDeal();
        WaitForMyTurn();
        GameHost.Drag(CardPath(CardType.Panic), "ShowCardPanel");
        WaitFor(() => Active("PanicUI/PlayerCardBox"), 5, "the panic box");
        WaitFor(() => !TimeManager.manager.Effect_bool, 25, "the effect timer");
        GameHost.Drag(CardPath(CardType.Panic), "PlayerCardBox");
        WaitFor(() => GameManager.Instance.NowPlayer == 2, 15, "the panic");
        WaitForMyTurn(120);
        GameHost.Drag(CardPath(CardType.Panic), "ShowCardPanel");
        WaitFor(() => Active("PanicUI/PlayerCardBox"), 5, "the panic box");
        DragOverAndOff(CardType.Allegations, "PlayerCardBox");
        GameHost.Drag(CardPath(CardType.Witch), "PlayerCardBox");
        Assert.Equal(new[] { CardType.Allegations }, Hand());
    }
}
