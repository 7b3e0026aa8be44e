using System.Net.Http;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// A fresh start of the game through the host (its scenes and stand-ins), with its own data folder
/// and game server, the game's log captured, and a seeded Random.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter Log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Directory.CreateDirectory(DataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Environment.SetEnvironmentVariable("PLAY_GAMES_ACCOUNT_ID", null);
        Environment.SetEnvironmentVariable("GAME_API_URL", null);
        Console.SetOut(Log);
        StartGame();
    }

    /// <summary>Starts the game again from its first scene (the data folder and the game server stay).</summary>
    protected void StartGame()
    {
        GameHost.Start();
        UnityEngine.Random.InitState(7);
    }

    /// <summary>Starts the game again on a new game server stand-in over the same data folder.</summary>
    protected void StartGameOnNewServer()
    {
        GameHost.Server.Stop();
        Environment.SetEnvironmentVariable("GAME_API_URL", null);
        StartGame();
    }

    /// <summary>Also fails a test in which the game's code threw.</summary>
    public void Dispose()
    {
        var errors = Engine.Errors.ToList();
        Console.SetOut(console);
        GameHost.Server?.Stop();
        Environment.SetEnvironmentVariable("GAME_API_URL", null);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
        Assert.Empty(errors);
    }

    protected static void WaitFor(Func<bool> condition, float seconds = 30, string what = null) =>
        Assert.True(Engine.WaitUntil(condition, seconds), "timed out waiting for " + (what ?? "the game"));

    protected static void WaitForScene(string scene, float seconds = 30) => WaitFor(() => GameHost.Scene == scene, seconds, "scene " + scene);

    protected static string Text(string path) => GameHost.TextOf(path);

    protected static bool Active(string path) => GameHost.Find(path)?.activeInHierarchy == true;

    /// <summary>Posts to the game server as another client would.</summary>
    protected static string Post(string route, string json, string token = null)
    {
        using var client = new HttpClient();
        var msg = new HttpRequestMessage(HttpMethod.Post, GameHost.ApiUrl + route) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
        if (token != null) msg.Headers.TryAddWithoutValidation("Authorization", token);
        return client.Send(msg).Content.ReadAsStringAsync().Result;
    }

    /// <summary>Boots to the login screen.</summary>
    protected static void Boot() => WaitForScene("LoadingUI");

    /// <summary>Boots and signs up as a new guest, arriving in the lobby.</summary>
    protected static void SignUpGuest(string name)
    {
        Boot();
        GameHost.Click("Guest");
        WaitFor(() => Active("inputName"), what: "the name field");
        GameHost.Type("inputName/InputField", name);
        GameHost.Click("inputName/Yes");
        WaitForScene("MainUI");
    }

    /// <summary>From the lobby: a new room of the lobby's type (three seats) that the AI seats fill after 15 s, with Random seeded for the deal.</summary>
    protected static void MatchIntoNewTable(int seed)
    {
        UnityEngine.Random.InitState(seed);
        GameHost.Click("Room");
        WaitForScene("GameUI", 20);
    }

    /// <summary>Takes no gem loadout (Yes) and waits for the four cards of the deal.</summary>
    protected static void TakeLoadoutAndDeal()
    {
        GameHost.Click("GameSkill/Yes");
        WaitFor(() => MyCard.Instance.MyCards.Count == 4, 20, "the deal");
    }

    /// <summary>Waits until the player may drag a card: his turn has come and his cards are sorted.</summary>
    protected static void WaitForMyTurn(float seconds = 60) =>
        WaitFor(() => MyCard.Instance.MyCards.Exists(c => c.GetComponent<Card>().drop_card), seconds, "the player's turn");

    /// <summary>The host path of the first card of a type in the hand ("MyCard/Card(Clone)#n").</summary>
    protected static string CardPath(CardType type)
    {
        var cards = Engine.Objects.Where(o => o.activeInHierarchy && o.GetComponent<Card>() != null && o.transform.parent.name == "MyCard").ToList();
        return "MyCard/Card(Clone)#" + (cards.FindIndex(c => c.GetComponent<Card>().cardType == type) + 1);
    }

    protected static CardType[] Hand() => MyCard.Instance.MyCards.ConvertAll(c => c.GetComponent<Card>().cardType).ToArray();

    protected static CardType[] AiHand(int id) => Seat(id).AiCards.ConvertAll(c => (CardType)c).ToArray();

    /// <summary>Turns a seat's first card of the type face down as a tempter's pick does (the seat must play it first).</summary>
    protected static void Cover(int id, CardType type)
    {
        int index = id == 1 ? Array.IndexOf(Hand(), type) : Array.IndexOf(AiHand(id), type);
        GameManager.Instance.photonView.RPC("WitchTemptationPlayerCover", PhotonTargets.All, id, index);
    }

    protected static Server_Player Seat(int id) => GameManager.Instance.PlayerList.Select(p => p.GetComponent<Server_Player>()).First(s => s.PlayerID == id);

    /// <summary>Starts the game again: the signed-up guest logs straight in and sits at a new table of the seats (the lobby's seat button) dealt by the seed.</summary>
    protected static void AtNewTable(int seed, int seats = 3)
    {
        GameHost.Start();
        Boot();
        GameHost.Click("Guest");
        WaitForScene("MainUI");
        for (int i = 3; i < seats; i++) GameHost.Click("RoomType");
        MatchIntoNewTable(seed);
    }
}
