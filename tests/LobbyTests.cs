/*
 * Exercises the lobby through clicks, typing and drags on GameHost. Each test starts from a
 * signed-up guest or from a player registered straight on the test server. The tests cover the
 * seat and round buttons, the leaderboard and announcement from the server, and options saved in
 * ObscuredPrefs. They also cover renaming, account binding, the shop's purchase buttons and gem
 * loadouts. Several restart the game with StartGame, Boot and a Guest click to show that state
 * outlives the restart.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>Lobby settings, rankings, announcement, options, shop, gem loadouts.</summary>
public class LobbyTests : GameTest
{
    [Fact]
    public void SeatAndRoundButtonsCycleAndTheTutorialEndsWithTheCards()
    {
        SignUpGuest("設定者");
        // A newly signed-up guest sees the tutorial.
        Assert.True(Active("Teach"));
        var seats = new List<string>();
        // Each seat click moves one size up, from four to eight players, then wraps to three, so
        // six clicks come back to the start.
        for (int i = 0; i < 6; i++) { GameHost.Click("RoomType"); seats.Add(Text("RoomType/Text")); }
        Assert.Equal(new[] { "四人組", "五人組", "六人組", "七人組", "八人組", "三人組" }, seats);
        var rounds = new List<string>();
        for (int i = 0; i < 3; i++) { GameHost.Click("GameNumber"); rounds.Add(Text("GameNumber/Text")); }
        Assert.Equal(new[] { "四回合", "八回合", "二回合" }, rounds);
        // Both buttons end where they began: RoomType 1, which gives three seats since ListedRoom
        // in the match tests sets MaxPlayers to type + 2, and GameNumber 2 for the two-round
        // label.
        Assert.Equal((1, 2), (MainManager.Manager.RoomType, MainManager.Manager.GameNumber));

        // Opening the card warehouse ends the tutorial, and after the restart below it does not
        // come back.
        GameHost.Click("Cards");
        Assert.True(Active("WarehousePanel"));
        Assert.False(Active("Teach"));
        GameHost.Click("Warehouse/Back");
        Assert.False(Active("WarehousePanel"));
        StartGame();
        Boot();
        GameHost.Click("Guest");
        WaitForScene("MainUI");
        Assert.False(Active("Teach"));
    }

    [Fact]
    public void LeaderboardShowsMeThenTheTopPlayersOfTheBookPage()
    {
        // Two players are registered and given a recorded round with scores 2 and 6, so the board
        // has known entries besides the signed-up player.
        var ids = new[] { "甲甲", "乙乙" }.Select(n => LitJson.JsonMapper.ToObject(Post("api/register", "{\"name\":\"" + n + "\"}"))["data"]["id"].ToString()).ToArray();
        Post("api/serv/record", "{\"room_id\":\"Room1\",\"round\":1,\"players\":[" +
             "{\"player_id\":\"" + ids[0] + "\",\"role\":5,\"gem\":{},\"score\":2}," +
             "{\"player_id\":\"" + ids[1] + "\",\"role\":1,\"gem\":{},\"score\":6}]}");
        SignUpGuest("排名者");
        GameHost.Click("Leaderboard");
        Engine.Step(2);
        Assert.True(Active("BookUI"));
        // Row 0 is the player himself with score 0, and the rows after it run by descending score:
        // 6, then 2.
        Assert.Equal(("排名者", "0"), (Text("RankItem0/Name"), Text("RankItem0/Score")));
        Assert.Equal(("乙乙", "6"), (Text("RankItem1/Name"), Text("RankItem1/Score")));
        Assert.Equal(("甲甲", "2"), (Text("RankItem2/Name"), Text("RankItem2/Score")));

        // After the page 2 command, the rows after RankItem0 start from the second-best score, 2,
        // and rows past the end of the list are blank.
        GameHost.Run("page 2");
        GameHost.Click("Leaderboard");
        Engine.Step(2);
        Assert.Equal(("甲甲", "2"), (Text("RankItem1/Name"), Text("RankItem1/Score")));
        Assert.Equal(("", ""), (Text("RankItem2/Name"), Text("RankItem2/Score")));
    }

    [Fact]
    public void AnnouncementShowsThePostWithLineBreaks()
    {
        // The post's <br> must reach the panel as a newline.
        GameHost.Server.SetAnnouncement("維修公告<br>今晚十點");
        SignUpGuest("讀者");
        GameHost.Click("Info");
        Engine.Step(2);
        Assert.Equal("維修公告\n今晚十點", Text("Post/Content"));
        GameHost.Click("Post/Back");
        Assert.False(Active("PostPanel"));
    }

    [Fact]
    public void OptionsSaveVolumesAndTipsAndRenameThePlayer()
    {
        SignUpGuest("改名前");
        GameHost.Click("Option");
        var music = GameHost.Find("OptionUI/Music").GetComponent<Slider>();
        // A new player's music slider starts at full volume.
        Assert.Equal(1f, music.value);
        music.value = 0.4f;
        GameHost.Find("OptionUI/Sound").GetComponent<Slider>().value = 0.6f;
        Assert.Equal((0.4f, 0.6f), (AudioManager.Manager._backgroundMusic.volume, AudioManager.Manager._audio.volume));
        GameHost.Click("OptionUI/Tips");
        Assert.False(ObscuredPrefs.GetBool("isTips"));
        Assert.Equal("TipsOff", GameHost.Find("OptionUI/Tips").GetComponent<Image>().sprite.name);
        // Closing and reopening Options must show the saved slider value and tips sprite rather
        // than defaults.
        GameHost.Click("OptionUI/Back");
        GameHost.Click("Option");
        Assert.Equal(0.4f, GameHost.Find("OptionUI/Music").GetComponent<Slider>().value);
        Assert.Equal("TipsOff", GameHost.Find("OptionUI/Tips").GetComponent<Image>().sprite.name);

        // A successful rename must reach the options label, the lobby's player line, the Photon
        // nickname and the server's records.
        GameHost.Click("SetNewName");
        GameHost.Type("Rename/InputField", "改名後");
        GameHost.Click("Rename/Yes");
        Engine.Step(2);
        Assert.False(Active("RenamePanel"));
        Assert.Equal("改名後", Text("OptionUI/PlayerName"));
        Assert.Equal("玩家名稱 改名後", Text("PlayerInformation"));
        Assert.Equal("改名後", PhotonNetwork.player.NickName);
        Assert.NotNull(GameHost.Server.PlayerIdByName("改名後"));
    }

    [Fact]
    public void RenameShowsTheEmptyNameAndServerMessages()
    {
        SignUpGuest("原名");
        GameHost.Click("Option");
        GameHost.Click("SetNewName");
        // Each bad name is empty, already taken (his own) or one character long. Each leaves its
        // message in the placeholder, keeps the panel open and leaves the Photon nickname
        // unchanged.
        foreach (var (name, message) in new[] { ("", "請輸入名稱"), ("原名", "名稱重複"), ("x", "名稱過短") })
        {
            GameHost.Type("Rename/InputField", name);
            GameHost.Click("Rename/Yes");
            Engine.Step(2);
            Assert.Equal(message, Text("Rename/InputField/Placeholder"));
        }
        Assert.True(Active("RenamePanel"));
        Assert.Equal("原名", PhotonNetwork.player.NickName);
    }

    [Fact]
    public void BindAccountHidesTheButtonOnlyWhenSignInWorks()
    {
        SignUpGuest("綁定者");
        GameHost.Click("Option");
        // With no Play Games account available, binding fails and the button stays visible.
        GameHost.Click("BindAccount");
        Engine.Step(3);
        Assert.True(Active("BindAccount"));

        // The environment variable supplies the Play Games account id, so the second bind succeeds
        // and hides the button.
        Environment.SetEnvironmentVariable("PLAY_GAMES_ACCOUNT_ID", "g-77");
        GameHost.Click("BindAccount");
        Engine.Step(3);
        Assert.False(Active("BindAccount"));
        Assert.Equal("g-77", ObscuredPrefs.GetString("GooglePlayerID"));

        // Changing account returns to the LoadingUI scene.
        GameHost.Click("ChangeAccount");
        WaitForScene("LoadingUI", 2);
    }

    [Fact]
    public void ShopListsOneItemPerShopImageAndPurchasesAreUnpaid()
    {
        SignUpGuest("買家");
        GameHost.Click("Shop");
        Engine.Wait(1);
        var items = GameHost.Find("Shop/Content").GetComponentsInChildren<ShopChild>();
        // One ShopChild exists for each of the eight products, in order.
        Assert.Equal(new[] { "gems001", "gems002", "gems003", "gems004", "gems005", "gems006", "gems007", "gems008" }, items.Select(i => i.iapButton.productId));
        // The first item's icons must be the loaded images with their sizes, 61×51 and 65×38, not
        // a placeholder.
        Assert.Equal((61, 51, 65, 38), (items[0].Gemicon.sprite.texture.width, items[0].Gemicon.sprite.texture.height,
                                        items[0].Infoicon.sprite.texture.width, items[0].Infoicon.sprite.texture.height));
        // The test store declines payment, so the button records PaymentDeclined and logs the
        // failure with the product id.
        GameHost.Click("ShopChild(Clone)/Buy");
        Assert.Equal(PurchaseFailureReason.PaymentDeclined, items[0].iapButton.LastFailure);
        Assert.Contains("Purchase of gems001 failed", Log.ToString());
    }

    [Fact]
    public void GemsDraggedIntoSlotsAreSavedOnLeaving()
    {
        SignUpGuest("寶石家");
        GameHost.Click("Skill");
        Engine.Step(2);
        // A list box's number is one less than its gem's: ListBox2 puts gem 3 and ListBox4 puts
        // gem 5 into the slot, and the untouched middle entry stays 0.
        GameHost.Drag("GemList/ListBox2", "Slot1/Gem0");
        GameHost.Drag("GemList/ListBox4", "Slot1/Gem2");
        Assert.Equal("Gem3", GameHost.Find("Slot1/Gem0").GetComponent<Image>().sprite.name);
        Assert.Equal(new byte[] { 3, 0, 5 }, GameHost.Find("Slot1").GetComponent<Skill_GemChild>().Skill_GemChild_list);
        // Dropping a slotted gem on the background empties the slot and sets its entry to 0,
        // giving {3, 0, 0}.
        GameHost.Drag("Slot1/Gem2", "InsideBG");
        Assert.Null(GameHost.Find("Slot1/Gem2").GetComponent<Image>().sprite);
        GameHost.Click("Skill/Leave");
        Assert.False(Active("SkillPanel"));
        // Leaving the panel writes slot 1's list to GemList1, and after a restart slot 1 still
        // shows gem 3.
        Assert.Equal(new byte[] { 3, 0, 0 }, ObscuredPrefs.GetByteArray("GemList1"));

        StartGame();
        Boot();
        GameHost.Click("Guest");
        WaitForScene("MainUI");
        GameHost.Click("Skill");
        Assert.Equal("Gem3", GameHost.Find("Slot1/Gem0").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void ExtraSlotsOpenWithEquipAndTheUnlockButtons()
    {
        Boot();
        var id = LitJson.JsonMapper.ToObject(Post("api/register", "{\"name\":\"五格\"}"))["data"]["id"].ToString();
        // The server grants four equip slots before login, so the first black cover is hidden and
        // the second still locks its slot.
        GameHost.Server.SetEquipSlots(id, 4);
        // Storing the id lets the Guest button log straight into this account, skipping the name
        // screen.
        ObscuredPrefs.SetString("PlayerID", id);
        GameHost.Click("Guest");
        WaitForScene("MainUI");
        GameHost.Click("Skill");
        Assert.False(Active("GemBlack0"));
        Assert.True(Active("GemBlack1"));
        // The unlock goes through the server, so the test waits for LockProp1 to close, then
        // expects GemBlack1 hidden too.
        GameHost.Click("LockProp1/Unlock");
        WaitFor(() => !Active("LockProp1"), 3, "the unlock");
        Assert.False(Active("GemBlack1"));
    }
}
