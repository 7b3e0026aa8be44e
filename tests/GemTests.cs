/*
 * Drives the game through GameHost as a player would and checks gems at the table and the in-game
 * options. The gem test stores loadouts in ObscuredPrefs and gem counts on the server. It then
 * pages the loadout panel, deals with one loadout chosen and plays a card that spends a gem. Last,
 * it reads the server's counts back. The options test moves the sliders and tips toggle, then
 * checks the live audio volumes and the values saved in ObscuredPrefs.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>In-game gems, and the options opened from the table.</summary>
public class GemTests : GameTest
{
    [Fact]
    public void LoadoutPanelPutsTheChosenGemsOnTheBarAndUsingOneReportsIt()
    {
        SignUpGuest("寶石家");
        var id = ObscuredPrefs.GetString("PlayerID");
        GameHost.Server.SetGems(id, 7, 6, 5, 4, 3);
        // Only loadouts 1 and 3 are stored. The test expects just these two to become panel
        // entries, so Next steps the index 1 → 3, skipping 2, and Prev steps back to 1.
        ObscuredPrefs.SetByteArray("GemList1", new byte[] { 1, 2, 0 });
        ObscuredPrefs.SetByteArray("GemList3", new byte[] { 4, 0, 5 });
        MatchIntoNewTable(7);
        WaitFor(() => GameSkillManager.Manager != null, 5);
        Assert.Equal(2, GameHost.Find("GameSkill/Content").transform.childCount);

        GameHost.Click("GameSkill/Next");
        Assert.Equal(1, GameSkillManager.Manager.GameSkillIndex);
        Engine.Wait(1.2f);
        // Loadout 1 is {1, 2, 0}. Its two gems show their server counts, and the zero leaves the
        // third text empty.
        Assert.Equal(new[] { "5", "4", "" }, new[] { Text("GameSkill/Gem0"), Text("GameSkill/Gem1"), Text("GameSkill/Gem2") });
        GameHost.Click("GameSkill/Next");
        Engine.Wait(1.2f);
        Assert.Equal((3, "6", "7"), (GameSkillManager.Manager.GameSkillIndex, Text("GameSkill/Gem0"), Text("GameSkill/Gem2")));
        GameHost.Click("GameSkill/Prev");
        Engine.Wait(1.2f);
        Assert.Equal(1, GameSkillManager.Manager.GameSkillIndex);

        TakeLoadoutAndDeal();
        var bar = GameSkillManager.Manager.UseGemList;
        // The bar holds only the non-zero gems of the chosen loadout, in list order: gem 1 with 5
        // and gem 2 with 4.
        Assert.Equal((1, 5, 2, 4), (bar[0].GemChildIndex, bar[0]._GemCount, bar[1].GemChildIndex, bar[1]._GemCount));
        Assert.Equal("5", bar[0]._NumText.text);

        // The player holds a panic (seed 7): with gem 2 on the bar it becomes a big panic and spends the gem.
        WaitForMyTurn();
        GameHost.Drag(CardPath(CardType.Panic), "ShowCardPanel");
        // Spending the gem takes bar[1] from 4 to 3 and shows its used mark.
        WaitFor(() => bar[1]._GemCount == 3, 3, "the gem's use");
        Assert.True(bar[1].Propused.activeSelf);
        Assert.Equal("3", bar[1]._NumText.text);
        Engine.Step(2);
        // The server's counts must agree with the bar afterwards: gem 1 untouched at 5 and gem 2
        // at 3.
        var gems = LitJson.JsonMapper.ToObject(Post("api/serv/player_gem_decr/" + id, "{}"))["data"];
        Assert.Equal((5, 3), ((int)gems["c101"], (int)gems["c102"]));
    }

    [Fact]
    public void InGameOptionsSetTheVolumesAndTips()
    {
        SignUpGuest("設定者");
        MatchIntoNewTable(7);
        GameHost.Click("GameSetting/Option");
        Assert.True(Active("GameSetting/optionUI"));
        GameHost.Find("GameSetting/optionUI/Music").GetComponent<Slider>().value = 0.3f;
        GameHost.Find("GameSetting/optionUI/Sound").GetComponent<Slider>().value = 0.7f;
        // Moving a slider applies its volume at once and saves it, with no confirm step.
        Assert.Equal((0.3f, 0.7f), (AudioManager.Manager._backgroundMusic.volume, AudioManager.Manager._audio.volume));
        Assert.Equal((0.3f, 0.7f), (ObscuredPrefs.GetFloat("Musicvolume"), ObscuredPrefs.GetFloat("Audiovolume")));
        // Each tap flips isTips and swaps the button's sprite to match, so two taps restore both.
        GameHost.Click("GameSetting/optionUI/Tips");
        Assert.False(ObscuredPrefs.GetBool("isTips"));
        Assert.Equal("TipsOff", GameHost.Find("GameSetting/optionUI/Tips").GetComponent<Image>().sprite.name);
        GameHost.Click("GameSetting/optionUI/Tips");
        Assert.True(ObscuredPrefs.GetBool("isTips"));
        Assert.Equal("TipsOn", GameHost.Find("GameSetting/optionUI/Tips").GetComponent<Image>().sprite.name);
    }
}
