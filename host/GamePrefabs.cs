// The game table's prefabs, built as their prefab files would hold them: the seats Photon
// instantiates by name, the hand card, the loadout row, the skill bar gems and the panic slots.
using UnityEngine;
using UnityEngine.UI;
using static Build;

static partial class Prefabs
{
    /// <summary>A hand card (DealController.cardPrefab).</summary>
    public static GameObject Card { get; private set; }
    /// <summary>One saved loadout in the loadout panel (GameSkillManager._skillprefab).</summary>
    public static GameObject GameSkillChild { get; private set; }
    /// <summary>The skill bar's gems for gem values 1-10 (Game_SkillBar.GemPrefab).</summary>
    public static GameObject[] SkillGems { get; private set; }
    /// <summary>One seat's slot in the panic shuffle, and the row that holds up to four of them.</summary>
    public static GameObject PanicChild { get; private set; }
    public static GameObject PanicList { get; private set; }

    static partial void RegisterGame()
    {
        Engine.Prefab("Server_Player", Seat);
        Engine.Prefab("AIPlayer", Seat);

        Card = Engine.Prefab("Card", root =>
        {
            root.AddComponent<RectTransform>();
            var card = root.AddComponent<Card>();
            card.card_s = root.AddComponent<Image>();
            card.card_s.sprite = Sprite("CardSmall");
            card.card_b = Image("Big", root.transform);
            card._CardAnim = Anim(root, "Card_Idle", ("Fire", "cardFX"), ("Disappear", "cardFX_Disappear"))
                .Length("cardFX", 0.8f).Length("cardFX_Disappear", 0.5f);
            foreach (var mark in new[] { "Panic", "DevilsDeal", "Judgment", "playable", "temptation" })
                Image(mark, root.transform, false);
        });

        GameSkillChild = Engine.Prefab("GameSkillChild", root =>
        {
            root.AddComponent<RectTransform>();
            var child = root.AddComponent<GameSkillChild>();
            child.Skill_img = new Image[3];
            for (int i = 0; i < 3; i++)
            {
                child.Skill_img[i] = Image("Gem" + i, root.transform);
                child.Skill_img[i].color = new Color(1, 1, 1, 0);
            }
        });

        SkillGems = new GameObject[10];
        for (int i = 0; i < 10; i++)
            SkillGems[i] = Engine.Prefab("SkillGem" + (i + 1), root =>
            {
                root.AddComponent<RectTransform>();
                root.AddComponent<Image>().sprite = Sprite(root.name);
                var gem = root.AddComponent<Game_SkillGemChild>();
                gem.Propused = Image("Propused", root.transform, false).gameObject;
                gem._NumText = Text("Num", root.transform);
            });

        PanicChild = Engine.Prefab("PanicChild", root =>
        {
            root.AddComponent<RectTransform>();
            var child = root.AddComponent<PanicChild>();
            Image("CardBack", root.transform);
            child.TurnCard = Image("TurnCard", root.transform, false).gameObject;
            child.Child_txt = Text("Name", root.transform, "玩家");
        });
        PanicList = Engine.Prefab("PanicList", root => root.AddComponent<RectTransform>());
    }

    /// <summary>A seat at the table: a player's or an AI's (the same prefab under two names).</summary>
    static void Seat(GameObject root)
    {
        var seat = root.AddComponent<Server_Player>();
        root.AddComponent<PhotonView>();
        root.AddComponent<PhotonVoiceRecorder>();
        Set(seat, "speaker", root.AddComponent<PhotonVoiceSpeaker>());
        var body = Go("Body", root.transform, true, typeof(BoxCollider));
        body.tag = "Player";
        seat.PlayerAnim = Anim(body, "idle");
        var servant = Go("servent", root.transform, false, typeof(SpriteRenderer));   // the servant's status mark
        seat.ServentAnim = Anim(servant, "idle");
        seat.PlayerName = Go("Name", root.transform).AddComponent<TextMesh>();
        seat.PlayerTime = Go("Time", root.transform, false).AddComponent<TextMesh>();
        seat.TimeFire1 = Go("TimeFire1", root.transform, false, typeof(SpriteRenderer));
        seat.TimeFire2 = Go("TimeFire2", root.transform, false, typeof(SpriteRenderer));
        seat.SpeakerGameObject = Go("Speaker", root.transform, false, typeof(SpriteRenderer));
        var cards = Go("Cards", root.transform);
        seat.PlayerCardsList = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            var back = Go("CardBack" + i, cards.transform, false, typeof(SpriteRenderer));
            back.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);   // faded out until dealt
            Anim(back, "ServerPlayer_CardBack").Fade("ServerPlayer_CardBack", 1).Fade("ServerPlayer_CardBack_Out", 0);
            Go("Cover", back.transform, false, typeof(SpriteRenderer));
            seat.PlayerCardsList[i] = back;
        }
        seat.PlayerStatus = new[] { Go("Status0", root.transform, false, typeof(SpriteRenderer)), servant };
    }
}
