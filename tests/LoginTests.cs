/*
 * Checks start-up and sign-in: the boot download of every listed file, how a changed download
 * record is refreshed, guest sign-up and its name checks, a returning guest, and Play Games
 * sign-in. The Play Games account comes from the PLAY_GAMES_ACCOUNT_ID environment variable.
 * Sign-in starts in the LoadingUI scene and ends in MainUI when it works. Restarts with StartGame
 * or StartGameOnNewServer are followed by checks that the stored ids and volumes still log the
 * player straight in.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>Boot and download, guest sign-up, returning guest, Play Games sign-in.</summary>
public class LoginTests : GameTest
{
    [Fact]
    public void BootDownloadsEveryListedFileThenOpensLogin()
    {
        // No Boot is called first, so the test sees the splash screen give way to the server
        // canvas.
        WaitFor(() => Active("ServerCanvas"), what: "the server canvas");
        Assert.False(Active("Splashscreen"));
        // The counter reaches 32 of 32 with the loading bar full, and afterwards 32 files lie in
        // the download folder.
        WaitFor(() => Text("ServerTxt") == "下載中... (32/32)", what: "the downloads");
        Assert.Equal(1f, GameHost.Find("LoadingBar").GetComponent<UnityEngine.UI.Slider>().value);
        Boot();
        Assert.Equal(32, Directory.GetFiles(Path.Combine(DataDir, "download")).Length);
        // The downloaded files are loaded as 19 sounds and 3 music clips, and the login music
        // plays.
        Assert.Equal(19, AudioManager.Manager.Audio_List.Count);
        Assert.Equal(3, AudioManager.Manager.Music_List.Count);
        Assert.Equal("MUSIC_LOGIN", AudioManager.Manager._backgroundMusic.clip.name);
    }

    [Fact]
    public void BootFetchesNewAndChangedFilesIntoTheRecordAndCachesNoFailedDownload()
    {
        Boot();
        // The shipped download record is edited in place, and the finally block restores it so
        // later tests read the original.
        string record = Path.Combine(Application.dataPath, "Resources", "DownloadFile.json");
        string shipped = File.ReadAllText(record);
        string images = Path.Combine(DataDir, "download");
        try
        {
            // The record lacks the last two sounds and holds an old md5 for the first shop image,
            // whose cached file is stale; another shop image fails to download.
            var old = LitJson.JsonMapper.ToObject(shipped);
            ((System.Collections.IList)old["AUDIO"]).RemoveAt(18);
            ((System.Collections.IList)old["AUDIO"]).RemoveAt(17);
            // The wrong md5 marks the first shop image as changed, and the cached copy is
            // overwritten with other content to prove it is fetched again.
            old["IMAGE"][0]["md5"] = "0";
            File.WriteAllText(record, old.ToJson());
            File.WriteAllText(Path.Combine(images, "SHOP_GEMS_001.png"), "stale");
            File.Delete(Path.Combine(images, "SHOP_INFO_002.png"));
            // The server refuses this file, so its download fails.
            GameHost.Server.Withhold("SHOP_INFO_002.png");
            StartGame();
            // The counter still reaches 32 of 32 with one download failed.
            WaitFor(() => Text("ServerTxt") == "下載中... (32/32)", what: "the downloads");
            Boot();
            Assert.Equal(19, AudioManager.Manager.Audio_List.Count);
            // The two missing sounds are added back with no duplicates among the 19.
            Assert.Equal(19, AudioManager.Manager.Audio_List.Select(a => a.name).Distinct().Count());
            var kept = LitJson.JsonMapper.ToObject(File.ReadAllText(record));
            // The missing entries are appended to the record in their former order.
            Assert.Equal(new[] { "AUDIO_WITCH_LOSE", "AUDIO_SHOW_Card" }, new[] { (string)kept["AUDIO"][17]["name"], (string)kept["AUDIO"][18]["name"] });
            // The test server serves the same bytes for both shop gem images, so the refreshed md5
            // and file match the second image's.
            Assert.Equal((string)kept["IMAGE"][1]["md5"], (string)kept["IMAGE"][0]["md5"]);
            Assert.Equal(File.ReadAllBytes(Path.Combine(images, "SHOP_GEMS_002.png")), File.ReadAllBytes(Path.Combine(images, "SHOP_GEMS_001.png")));
            // A failed download leaves no file behind.
            Assert.False(File.Exists(Path.Combine(images, "SHOP_INFO_002.png")));
        }
        finally
        {
            File.WriteAllText(record, shipped);
        }
    }

    [Fact]
    public void GuestSignsUpWithANameAndArrivesInTheLobby()
    {
        Boot();
        GameHost.Click("Guest");
        WaitFor(() => Text("txtDisplay") == "歡迎來到遊戲中▼" && Active("inputName"), what: "the welcome text");
        GameHost.Type("inputName/InputField", "小明");
        GameHost.Click("inputName/Yes");
        WaitForScene("MainUI");
        Assert.Equal("玩家名稱 小明", Text("PlayerInformation"));
        // The stored PlayerID is the id the server gave the new name.
        Assert.Equal(GameHost.Server.PlayerIdByName("小明"), ObscuredPrefs.GetString("PlayerID"));
        Assert.Equal("小明", PhotonNetwork.player.NickName);
    }

    [Fact]
    public void NameChecksShowTheirMessageAndStayOnTheNameScreen()
    {
        // Registering this name first makes the duplicate check fire.
        Post("api/register", "{\"name\":\"已有人\"}");
        Boot();
        GameHost.Click("Guest");
        WaitFor(() => Active("inputName"));
        // The cases are empty, one character (too short), thirteen characters (too long) and the
        // taken name.
        var cases = new[] { ("", "請輸入名稱"), ("a", "名稱過短"), ("一二三四五六七八九十一二三", "名稱過長"), ("已有人", "名稱重複") };
        foreach (var (name, message) in cases)
        {
            GameHost.Type("inputName/InputField", name);
            GameHost.Click("inputName/Yes");
            Engine.Step(2);
            Assert.Equal(message, Text("inputName/InputField/Placeholder"));
            // After each failure the field is cleared and only the placeholder shows the message.
            Assert.Equal("", Text("inputName/InputField"));
        }
        // After the checks the player is still on LoadingUI and no PlayerID has been stored.
        Engine.Wait(2);
        Assert.Equal("LoadingUI", GameHost.Scene);
        Assert.False(ObscuredPrefs.HasKey("PlayerID"));
    }

    [Fact]
    public void ReturningGuestLogsStraightInWithStoredVolumes()
    {
        SignUpGuest("老玩家");
        // Volumes saved before the restart must be applied at login.
        ObscuredPrefs.SetFloat("Musicvolume", 0.25f);
        ObscuredPrefs.SetFloat("Audiovolume", 0.5f);
        StartGameOnNewServer();
        Boot();
        GameHost.Click("Guest");
        WaitForScene("MainUI", 5);
        Assert.False(Active("inputName"));
        Assert.Equal("玩家名稱 老玩家", Text("PlayerInformation"));
        Assert.Equal(0.25f, AudioManager.Manager._backgroundMusic.volume);
        Assert.Equal(0.5f, AudioManager.Manager._audio.volume);
    }

    [Fact]
    public void PlayGamesRegistersANewAccountThenLogsTheKnownOrABoundOneIn()
    {
        Environment.SetEnvironmentVariable("PLAY_GAMES_ACCOUNT_ID", "g-1001");
        Boot();
        GameHost.Click("Google");
        WaitFor(() => Active("inputName"), what: "the name field");
        GameHost.Type("inputName/InputField", "谷歌人");
        GameHost.Click("inputName/Yes");
        WaitForScene("MainUI");
        var id = GameHost.Server.PlayerIdByName("谷歌人");
        // GooglePlayerID holds the server's player id for the new account, and the platform is
        // recorded as Android.
        Assert.Equal(id, ObscuredPrefs.GetString("GooglePlayerID"));
        Assert.Equal("Android", GamePlayerScore.Instance.PlayerPlatform);

        // On a second start the known account skips the name screen.
        StartGameOnNewServer();
        Boot();
        GameHost.Click("Google");
        WaitForScene("MainUI", 5);
        Assert.Equal("玩家名稱 谷歌人", Text("PlayerInformation"));

        // A guest on the same device binds another account in Options, then signs in with it.
        StartGame();
        // The guest binds account g-2002, so a later Google sign-in opens the guest's player
        // rather than a new one.
        SignUpGuest("綁定者");
        Environment.SetEnvironmentVariable("PLAY_GAMES_ACCOUNT_ID", "g-2002");
        GameHost.Click("Option");
        GameHost.Click("BindAccount");
        WaitFor(() => !Active("BindAccount"), 2, "the bind");
        StartGameOnNewServer();
        Boot();
        GameHost.Click("Google");
        WaitForScene("MainUI", 5);
        Assert.Equal("玩家名稱 綁定者", Text("PlayerInformation"));
    }

    [Fact]
    public void PlayGamesWithoutAnAccountStaysOnLogin()
    {
        // With no account id given, sign-in fails: the scene stays LoadingUI, no name screen opens
        // and the failure is logged.
        Boot();
        GameHost.Click("Google");
        Engine.Wait(3);
        Assert.Equal("LoadingUI", GameHost.Scene);
        Assert.False(Active("inputName"));
        Assert.Contains("登入失敗!", Log.ToString());
    }
}
