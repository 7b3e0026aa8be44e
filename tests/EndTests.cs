using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>A round's end played out by the timers and AI seats, its scoring and record, and what follows.</summary>
public class EndTests : GameTest
{
    /// <summary>Sits at a new table dealt by the seed (with a saved loadout chosen, if given) and lets the round play itself out.</summary>
    static void PlayRoundOut(int seed, byte[] loadout = null)
    {
        if (loadout != null) ObscuredPrefs.SetByteArray("GemList0", loadout);
        MatchIntoNewTable(seed);
        if (loadout != null)
        {
            WaitFor(() => GameSkillManager.Manager != null, 5);
            GameHost.Click("GameSkill/Next");
            Engine.Wait(1.2f);
        }
        TakeLoadoutAndDeal();
        WaitForEnd();
    }

    static void WaitForEnd()
    {
        WaitFor(() => GameManager.Instance.endPanel.activeSelf, 400, "the end of the round");
        Engine.Wait(1.5f);
    }

    [Fact]
    public void RoundEndScoresTheWinRecordsItAndTheMasterDealsTheNextRound()
    {
        SignUpGuest("小明");
        var id = ObscuredPrefs.GetString("PlayerID");
        PlayRoundOut(16);
        var witch = Text("FinishAnim/Fail/Text");
        Assert.Contains(GameManager.Instance.PlayerList, p => witch == "玩家 " + p.GetComponent<Server_Player>().PlayerNickname + " 是女巫脫逃失敗" && p.GetComponent<Server_Player>().isAIPlayer);
        Assert.Equal((WinKind.JudgmentWin, GamePlayerKind.CountryPeople), (GameManager.Instance.winKind, GamePlayerScore.Instance.PlayerKind));
        Assert.Equal(("3", "3", "3"), (Text("EndPanel/Row4/ThisPoint"), Text("EndPanel/Row4/ThisTotal"), Text("EndPanel/GameTotal")));
        Assert.Equal((3, 3), (GameHost.Server.RankScore(id, "judgment"), GameHost.Server.RankScore(id, "score")));
        Assert.False(Active("EndPanel/Yes"));
        Assert.False(Active("EndPanel/No"));

        // A round is left: the master deals it 5 s after the scoring, with the total kept.
        WaitFor(() => GamePlayerScore.Instance.ThisGameTimes == 2, 6, "the next round");
        Assert.Equal(3, GamePlayerScore.Instance.TotalPoint[TotalPointName.JudgmentTotalPoint]);
        TakeLoadoutAndDeal();
        WaitForEnd();
        Assert.Equal("3", Text("EndPanel/Row4/TotalPoint"));

        // The last round: No takes everyone back to the lobby, out of the room.
        GameHost.Click("EndPanel/No");
        WaitForScene("MainUI", 3);
        Assert.False(PhotonNetwork.inRoom);
    }

    [Fact]
    public void YesAfterTheLastRoundPlaysAgainFromTheFirstRound()
    {
        SignUpGuest("小明");
        PlayRoundOut(4);
        WaitFor(() => GamePlayerScore.Instance.ThisGameTimes == 2, 6, "the next round");
        TakeLoadoutAndDeal();
        WaitForEnd();
        GameHost.Click("EndPanel/Yes");
        WaitFor(() => GamePlayerScore.Instance.ThisGameTimes == 1, 2, "the new game");
        Assert.Equal("GameUI", GameHost.Scene);
        Assert.True(PhotonNetwork.inRoom);

        // At a table of four where seats 2 and 3 stand for other players (the master counts their
        // yes as it comes), the table starts again only with the third player's yes.
        AtNewTable(4, 4);
        WaitFor(() => GameManager.Instance.PlayerList.Count == 4 && Seat(4).isAIPlayer, 5, "the seats");
        var game = GameManager.Instance;
        Seat(2).isAIPlayer = Seat(3).isAIPlayer = false;
        for (int vote = 1; vote <= 3; vote++)
        {
            game.photonView.RPC("SendMasterKeepGame", PhotonTargets.MasterClient);
            Engine.Step(2);
            Assert.Equal(vote < 3, (bool)game);
        }
    }

    [Fact]
    public void GemsMultiplyTheScoreAndTheBonusGemsAreSpentWithTheirSounds()
    {
        // The witch escapes with gems 3, 4 and 5 on the bar: 2 points twelve times over.
        SignUpGuest("小明");
        var id = ObscuredPrefs.GetString("PlayerID");
        PlayRoundOut(11, new byte[] { 3, 4, 5 });
        Assert.Equal(GamePlayerKind.Witch, GamePlayerScore.Instance.PlayerKind);
        Assert.Equal(("2", "24", "24"), (Text("EndPanel/Row1/ThisPoint"), Text("EndPanel/Row1/ThisTotal"), Text("EndPanel/GameTotal")));
        Assert.Equal(24, GamePlayerScore.Instance.TotalPoint[TotalPointName.WitchTotalPoint]);
        Engine.Wait(1.5f);
        Assert.All(new[] { "MagManager/Gem0", "MagManager/Gem1", "MagManager/Gem2" }, g => Assert.True(Active(g)));
        Assert.Equal(new[] { "AUDIO_POINTS_EFFECT_2", "AUDIO_POINTS_EFFECT_6", "AUDIO_POINTS_EFFECT_12" },
            AudioManager.Manager._audio.Played.Where(s => s.StartsWith("AUDIO_POINTS")));
        var gems = LitJson.JsonMapper.ToObject(Post("api/serv/player_gem_decr/" + id, "{}"))["data"];
        Assert.Equal((2, 2, 3, 3, 2), ((int)gems["b101"], (int)gems["b102"], (int)gems["c101"], (int)gems["c102"], (int)gems["c103"]));
        Assert.Equal(12, GameHost.Server.RankScore(id, "witch"));
    }

    [Fact]
    public void TheJudgesRecordHoldsTheMultipliedScore()
    {
        // The judge with gems 4 and 5: 3 points six times over, and the record holds the same.
        SignUpGuest("小明");
        PlayRoundOut(16, new byte[] { 4, 5, 0 });
        Assert.Equal(("3", "18"), (Text("EndPanel/Row4/ThisPoint"), Text("EndPanel/Row4/ThisTotal")));
        Assert.Equal(18, GameHost.Server.RankScore(ObscuredPrefs.GetString("PlayerID"), "judgment"));

        // Gem 5 alone: three times over, and one ×3 gem (b101) spent.
        GameHost.Start();
        Boot();
        GameHost.Click("Guest");
        WaitForScene("MainUI");
        PlayRoundOut(16, new byte[] { 5, 0, 0 });
        Assert.Equal("9", Text("EndPanel/Row4/ThisTotal"));
        var gems = LitJson.JsonMapper.ToObject(Post("api/serv/player_gem_decr/" + ObscuredPrefs.GetString("PlayerID"), "{}"))["data"];
        Assert.Equal((1, 2), ((int)gems["b101"], (int)gems["b102"]));
    }
}
