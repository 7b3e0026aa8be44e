// The game table scene (GameUI): the cameras and the table with its seats, the world-space card
// effect panels, and the canvas with the hand, the drop area, the timers, the status texts, the
// loadout panel, the skill bar, the effect boxes, the end panel and the in-game options.
using UnityEngine;
using UnityEngine.UI;
using static Build;

static partial class Scenes
{
    /// <summary>
    /// Builds every object of the table scene in one pass and wires the cross-references by direct
    /// field assignment. Order matters only where a later step needs an earlier object: the canvas
    /// comes before its children, and the skill bar comes before the game manager's SkillBar field.
    /// </summary>
    static void GameUI()
    {
        var mainCamera = Go("Main Camera", null, true, typeof(Camera), typeof(EZCameraShake.CameraShaker));
        // The MainCamera tag is what Unity's Camera.main looks for.
        mainCamera.tag = "MainCamera";
        // Sits at z -100, behind the world-space effect cards that are placed at local z -50.
        mainCamera.transform.localPosition = new Vector3(0, 0, -100);
        Go("LineLoop", mainCamera.transform, true, typeof(SpriteRenderer), typeof(MainCamLineLoop));

        // The table: the camera rig turns toward the seat that plays; seats sit on an arc in front.
        var rig = Go("CameraRig");
        // Turned 180 degrees about y, so the background camera it carries starts facing the
        // opposite way from an unrotated object.
        rig.transform.localEulerAngles = new Vector3(0, 180, 0);
        var bgCamera = Go("BGCamera", rig.transform, true, typeof(Camera)).GetComponent<Camera>();
        // Local to the rig: one unit up and slightly forward of its pivot, so it turns with the
        // rig.
        bgCamera.transform.localPosition = new Vector3(0, 1, 0.15f);
        var rotate = bgCamera.gameObject.AddComponent<RotateBGCam>();
        rotate.Scene_Center = Go("SceneCenter");
        rotate.BG_dust = Go("BGDust");
        rotate.BG_dust.transform.localEulerAngles = new Vector3(0, 180, 0);
        var players = Go("Players");
        var seats = Go("Seats");
        // Eight seat anchors, one per possible seat. Index i is the object Seati, and the whole
        // array is handed to GameManager as PlayerTransform.
        var seatTransforms = new Transform[8];
        seatTransforms[0] = Go("Seat0", seats.transform).transform;
        // Seat0 stands alone at (0, 0, 2), off the arc and unrotated.
        seatTransforms[0].localPosition = new Vector3(0, 0, 2);
        for (int i = 1; i < 8; i++)
        {
            // Seats 1-7 lie on a circle of radius 10, 10 degrees apart from 150 to 210 degrees.
            // For i = 1 the yaw is 150°, giving position (5, 0, -8.66) turned -30°. For i = 4 it
            // is (0, 0, -10) turned 0. For i = 7 it is (-5, 0, -8.66) turned 30°.
            double yaw = (180 + (i - 4) * 10) * System.Math.PI / 180;
            seatTransforms[i] = Go("Seat" + i, seats.transform).transform;
            seatTransforms[i].localPosition = new Vector3((float)System.Math.Sin(yaw) * 10, 0, (float)System.Math.Cos(yaw) * 10);
            seatTransforms[i].localEulerAngles = new Vector3(0, (i - 4) * 10, 0);
        }
        var candles = Go("Candles");
        candles.AddComponent<CandlefireManager>();
        // Six candle flames under the CandlefireManager, all inactive at start.
        for (int i = 0; i < 6; i++) Go("Candlefire" + i, candles.transform, false, typeof(SpriteRenderer));

        // The game manager gets its scene references here rather than by lookup: the background
        // camera, the parent for spawned players and the seat anchors.
        var manager = Go("GameManager");
        var game = manager.AddComponent<GameManager>();
        manager.AddComponent<PhotonView>();
        game.BGCamera = bgCamera;
        game.PlayerParent = players.transform;
        game.PlayerTransform = seatTransforms;
        Go("CardGroup").AddComponent<CardGroup>();
        Go("GameEvent").AddComponent<GameEvent>();

        // The panic and whisper panels live in world space, outside the canvas.
        PanicEffect();
        WhisperEffect();

        var canvas = Ui("GameCanvas", null);
        // The temptation panel is built here, after the canvas, because it needs the canvas to
        // hold its hover animation.
        WitchTemptationEffect(canvas.transform);
        // The background, loading text and PP object are children of the mask, so deactivating the
        // mask hides all of them together.
        var mask = Ui("CanvasMask", canvas.transform).AddComponent<CanvasMask>();
        mask.Bg_img = Image("Bg", mask.transform);
        mask.LoadingUI = Ui("LoadingText", mask.transform).AddComponent<TMPro.TextMeshProUGUI>();
        mask.LoadingUI.text = "Loading...";
        mask.PP = Ui("PP", mask.transform);
        game._CanvasMask = mask;

        game.PlayerID_te = Text("PlayerID", canvas.transform);
        game.GameStatus_txt = Text("GameStatus", canvas.transform);
        var status = Ui("StatusInfo", canvas.transform);
        // Three info lines, kept in this order in StatusInfo.
        game.StatusInfo = new[] { Text("Info0", status.transform), Text("Info1", status.transform), Text("Info2", status.transform) };

        var deal = Ui("DealController", canvas.transform).AddComponent<DealController>();
        // The dealer clones the Card prefab for each hand card. From marks where cards come from,
        // 300 units above the dealer's own centre.
        deal.cardPrefab = Prefabs.Card;
        deal.fromCard = Ui("From", deal.transform).transform;
        deal.fromCard.localPosition = new Vector3(0, 300, 0);
        // Eleven small and eleven big sprites indexed by card type 0-10, and two backs named
        // CardBack0 and CardBack1.
        deal.CardSprite = CardSprites();
        deal.CardSprite_Big = CardSprites("Big");
        deal.CardBackSprite = Sprites("CardBack", 2);

        var hand = Ui("MyCard", canvas.transform).AddComponent<MyCard>();
        hand.MagicS_txt = Text("MagicS", hand.transform, "魔僕");
        hand.Argument_txt = Text("Argument", hand.transform, "辯詞");
        // Anchors for the hand: two card slots at x -450 and -140 and two cover slots at 300 and
        // 450, all 300 units below the hand's centre.
        hand.card01 = Anchor("Card01", hand.transform, -450, -300);
        hand.card02 = Anchor("Card02", hand.transform, -140, -300);
        hand.CoverCard1 = Anchor("CoverCard1", hand.transform, 300, -300);
        hand.CoverCard2 = Anchor("CoverCard2", hand.transform, 450, -300);

        // The show-card panel starts active, while the UI object beside it starts hidden.
        game.ShowCardPanel = Image("ShowCardPanel", canvas.transform).gameObject;
        game.ShowCardPanel.AddComponent<ShowCardPanel>();
        game.ShowCardUI = Image("ShowCardUI", canvas.transform, false).gameObject;

        var info = Ui("ShowCardInfo", canvas.transform).AddComponent<ShowCardInfo>();
        // The info clip is given a length of 2 seconds.
        Anim(info.gameObject, "ShowCardInfo").Length("ShowCardInfo", 2f);
        info.DesCard = Image("DesCard", info.transform);
        info.Showinfo = Text("Showinfo", info.transform);

        var line = Ui("DrawLine", canvas.transform, true, typeof(LineRenderer)).AddComponent<DrawLine>();
        // The LineRenderer was already added through Ui's component list, so it is fetched here
        // rather than added again.
        line._lineRenderer = line.GetComponent<LineRenderer>();
        line.Arrow = Image("Arrow", line.transform).gameObject;
        line.Arrow.AddComponent<ArrowRotation>();
        line._initialPosition = Ui("LineStart", line.transform).transform;
        // Eight line sprites, Line0 to Line7.
        line._lineSprite = Sprites("Line", 8);

        var tips = Ui("Cardtips", canvas.transform).AddComponent<Cardtips>();
        // Both triggers leave the idle state: tipsIn plays Cardtips_in and tipsOut plays
        // Cardtips_out, each lasting 0.3 seconds.
        Anim(tips.gameObject, "Cardtips_idle", ("tipsIn", "Cardtips_in"), ("tipsOut", "Cardtips_out"))
            .Length("Cardtips_in", 0.3f).Length("Cardtips_out", 0.3f);
        tips.tipsBar = Image("TipsBar", tips.transform, false).gameObject;
        Text("Text", tips.tipsBar.transform);
        tips.tipsBar.AddComponent<CardtipsPanel>();
        tips.Arrow = Image("Arrow", tips.transform).gameObject;

        var timer = Ui("TimeManager", canvas.transform).AddComponent<TimeManager>();
        timer.Time_obj = Image("Time", timer.transform, false).gameObject;
        // The countdown object starts hidden, and its Timeout trigger plays a 0.5 second clip.
        Anim(timer.Time_obj, "Time_count", ("Timeout", "Timeout")).Length("Timeout", 0.5f);
        Image("Fire", timer.Time_obj.transform);
        Text("Text", timer.Time_obj.transform);

        game.yourTurn = Image("YourTurn", canvas.transform, false).gameObject;
        Anim(game.yourTurn, "YourTurn").Length("YourTurn", 1.5f);
        game.yourTurn.AddComponent<YourTurn>();
        game.StartPanel = Image("StartPanel", canvas.transform, false).gameObject;
        // Fade with 0 ends the clip at alpha 0, which GameHost.Visible reads as hidden even while
        // the panel stays active.
        Anim(game.StartPanel, "StartPanel").Length("StartPanel", 2f).Fade("StartPanel", 0);
        var gameTips = Text("GameTips", canvas.transform, "", false);
        // The tips text starts in its show state, and the close trigger fades it out over 2
        // seconds.
        Anim(gameTips.gameObject, "GameTips_show", ("close", "GameTips_close")).Length("GameTips_close", 2f).Fade("GameTips_close", 0);
        gameTips.gameObject.AddComponent<GameTips>();
        game.GameTips = gameTips.gameObject;
        game.Operatingtips = Image("Operatingtips", canvas.transform, false).gameObject;
        Anim(game.Operatingtips, "Operatingtips").Length("Operatingtips", 2f).Fade("Operatingtips", 0);
        Text("Text", game.Operatingtips.transform);
        // Of this animator's clips, only AllegationsStart is given a length, 1.5 seconds.
        game.CardAnim = Anim(Image("CardAnim", canvas.transform, false).gameObject, "CardAnim_idle").Length("AllegationsStart", 1.5f);
        game.Judgement_Anim = Anim(Image("Judgement", canvas.transform, false).gameObject, "Judgement").Length("Judgement", 1.5f);
        game.FinishAnim_Panel = Ui("FinishAnim", canvas.transform, false);
        // Two inactive end animations, Fail and Success, each 3 seconds long and each with its own
        // Text child.
        foreach (var end in new[] { "Fail", "Success" })
        {
            var panel = Image(end, game.FinishAnim_Panel.transform, false).gameObject;
            Anim(panel, end).Length(end, 3f);
            Text("Text", panel.transform);
        }
        var error = Text("Error", canvas.transform, "", false);
        error.gameObject.AddComponent<Error_txt>();

        // Returns the skill bar's animator, which becomes GameManager.SkillBar.
        game.SkillBar = SkillBarAndLoadout(canvas.transform);
        // Takes the game manager so the drop areas can be stored in its PanicUI and
        // DevilsDealBoxUI fields.
        PanicAndDealBoxes(canvas.transform, game);
        game.endPanel = EndPanel(canvas.transform);

        Image("VoiceBtn", canvas.transform).gameObject.AddComponent<VoiceBtn>();
        GameOptions(canvas.transform);
        Image("LoadPanel", canvas.transform).gameObject.AddComponent<LoadPanel>();
    }

    /// <summary>
    /// Creates an empty UI object at a local position on the parent's plane (z 0). It is used for
    /// the hand's four slots.
    /// </summary>
    static Transform Anchor(string name, Transform parent, float x, float y)
    {
        var t = Ui(name, parent).transform;
        t.localPosition = new Vector3(x, y, 0);
        return t;
    }

    /// <summary>
    /// Card slots of a world-space effect panel: Card_prefab0.., each a flippable Card_Ani tagged for
    /// its effect. The panic slots can be picked as they are; the others' code sets itsCanShow and
    /// (whisper) turns the colliders on.
    /// </summary>
    static void EffectCards(Transform parent, int count, string tag, bool colliderOn, bool canShow)
    {
        for (int i = 0; i < count; i++)
        {
            // Each slot starts inactive.
            var card = Go("Card_prefab" + i, parent, false, typeof(BoxCollider2D));
            card.tag = tag;
            card.GetComponent<BoxCollider2D>().enabled = colliderOn;
            // Slots run leftward 1.5 units apart from x -4.27: slot 0 sits at -4.27 and slot 7 at
            // -14.77, all at y -0.5 and z -50.
            card.transform.localPosition = new Vector3(-4.27f - i * 1.5f, -0.5f, -50);
            card.AddComponent<Card_Ani>().itsCanShow = canShow;
            // Each slot's Fire trigger plays a 0.5 second clip.
            Anim(card, "ACard_idle", ("Fire", "ACardFire")).Length("ACardFire", 0.5f);
            Go("Content", card.transform, true, typeof(SpriteRenderer));
        }
    }

    static void PanicEffect()
    {
        var panic = Go("Cardeffect_Panic");
        panic.AddComponent<Cardeffect_Panic>();
        // As many slots as seats, with colliders off.
        EffectCards(panic.transform, 8, "Panic", false, true);
    }

    static void WhisperEffect()
    {
        var go = Go("Cardeffect_Whisper");
        var whisper = go.AddComponent<Cardeffect_Whisper>();
        whisper.WhisperStartTrans = Go("StartPos", go.transform).transform;
        // The background, black cover and wait text all start hidden.
        whisper.BG_img = Go("BG", go.transform, false, typeof(SpriteRenderer));
        whisper.Black = Go("Black", go.transform, false, typeof(SpriteRenderer));
        whisper.Wait_txt = Go("Wait", go.transform, false, typeof(TMPro.TextMeshPro));
        EffectCards(go.transform, 8, "Whisper", false, false);
    }

    /// <summary>The temptation panel; its hover animation (WitchPAnim) sits on the canvas.</summary>
    static void WitchTemptationEffect(Transform canvas)
    {
        var go = Go("Cardeffect_WitchT");
        var witchT = go.AddComponent<Cardeffect_WitchT>();
        // The start point is stored in a field named WhisperStartTrans, the same name the whisper
        // panel uses.
        witchT.WhisperStartTrans = Go("StartPos", go.transform).transform;
        witchT.BG_img = Go("BG", go.transform, false, typeof(SpriteRenderer));
        witchT.WitchT_tips = Go("WitchT_tips", go.transform, false);
        Go("Text", witchT.WitchT_tips.transform, true, typeof(TMPro.TextMeshPro));
        Anim(witchT.WitchT_tips, "WitchT_tips").Length("WitchT_tips", 1.5f);
        witchT.WitchT_tips.AddComponent<WitchT_tips>();
        // Four slots whose colliders are on from the start, unlike the panic and whisper slots.
        EffectCards(go.transform, 4, "WitchTemptation", true, false);
        // Parented to the canvas rather than to this world-space panel, and starts hidden.
        witchT.WitchPAnim = Anim(Image("WitchPAnim", canvas, false).gameObject, "WitchP");
    }

    /// <summary>The loadout panel (Yes sends SendSkillisOK) and the skill bar it fills; returns the bar's animator.</summary>
    static Animator SkillBarAndLoadout(Transform canvas)
    {
        var barGo = Ui("SkillBar", canvas);
        var bar = barGo.AddComponent<Game_SkillBar>();
        // Three child positions, Pos0 to Pos2.
        bar.ChildPos = new[] { Ui("Pos0", barGo.transform).transform, Ui("Pos1", barGo.transform).transform, Ui("Pos2", barGo.transform).transform };
        // The ten gem prefabs SkillGem1 to SkillGem10, so index 0 holds gem value 1.
        bar.GemPrefab = Prefabs.SkillGems;
        var barAnim = Anim(barGo, "SkillBar_idle", ("Barrun", "Barrun"));

        var panel = Image("SkillPanel", canvas);
        var skills = Ui("GameSkill", panel.transform).AddComponent<GameSkillManager>();
        // The loadout panel fills this bar, which is why the bar is built first.
        skills._SkillBar = bar;
        skills._skillprefab = Prefabs.GameSkillChild;
        skills.SkillContent = Ui("Content", skills.transform).transform;
        // Eleven gem icons, Gem0 to Gem10, alongside three gem texts.
        skills.ItemIcon = Sprites("Gem", 11);
        skills.GemText = new[] { Text("Gem0", skills.transform), Text("Gem1", skills.transform), Text("Gem2", skills.transform) };
        skills.PrevBtn = Button("Prev", skills.transform, "<");
        skills.NextBtn = Button("Next", skills.transform, ">");
        skills.Yes_btn = Button("Yes", skills.transform, "確定");
        return barAnim;
    }

    /// <summary>The panic drop box and shuffle panel, and the devil's deal drop box.</summary>
    static void PanicAndDealBoxes(Transform canvas, GameManager game)
    {
        var shuffle = Ui("PanicCards", canvas);
        var cards = shuffle.AddComponent<PanicCards>();
        Image("Frame", shuffle.transform);
        // The Slots container starts hidden.
        Ui("Slots", shuffle.transform, false);
        cards.PanicPrefab = Prefabs.PanicChild;
        cards.PanicListPrefab = Prefabs.PanicList;
        cards.ShuffleBG = Image("ShuffleBG", shuffle.transform, false).gameObject;
        cards.PanicShuffle = Anim(Image("PanicShuffle", shuffle.transform, false).gameObject, "PanicShuffle").Length("PanicShuffle", 2f);

        // Both drop areas start inactive under roots stored on the game manager.
        game.PanicUI = Ui("PanicUI", canvas, false);
        var box = Image("PlayerCardBox", game.PanicUI.transform).gameObject;
        // Both drop boxes carry a 3D BoxCollider, so they can be hit as collider objects, as
        // GameHost's drag and point commands allow.
        box.AddComponent<BoxCollider>();
        var cardBox = box.AddComponent<PlayerCardBox>();
        Image("Hint", box.transform);
        cardBox.PlayerShowPanel = shuffle;

        game.DevilsDealBoxUI = Ui("DevilsDealBoxUI", canvas, false);
        var dealBox = Image("DevilsDealBox", game.DevilsDealBoxUI.transform).gameObject;
        dealBox.AddComponent<BoxCollider>();
        dealBox.AddComponent<DevilsDealBox>();
    }

    /// <summary>The end panel with its six score rows and the multiplier effects (starts inactive: its Awake ends the game).</summary>
    static GameObject EndPanel(Transform canvas)
    {
        var go = Image("EndPanel", canvas, false).gameObject;
        var end = go.AddComponent<EndPanel>();
        end.ThisPoint_text = new Text[6];
        end.TotalPoint_text = new Text[6];
        end.ThisTotal_text = new Text[6];
        // Six rows. Each holds this round's points with a hidden multiplier badge under that text,
        // the total points and the this-round total, all starting at "0".
        for (int i = 0; i < 6; i++)
        {
            var row = Ui("Row" + i, go.transform);
            end.ThisPoint_text[i] = Text("ThisPoint", row.transform, "0");
            // The badge is a child of the ThisPoint text, so it moves and hides with that text.
            var multiply = Ui("Multiply", end.ThisPoint_text[i].transform, false);
            Anim(multiply, "mutiply");
            Image("Badge", multiply.transform);
            end.TotalPoint_text[i] = Text("TotalPoint", row.transform, "0");
            end.ThisTotal_text[i] = Text("ThisTotal", row.transform, "0");
        }
        end.GameTotal_text = Text("GameTotal", go.transform, "0");
        end.Yes_btn = Button("Yes", go.transform, "再來一局");
        end.No_btn = Button("No", go.transform, "回到大廳");

        var mag = Ui("MagManager", go.transform).AddComponent<MagManager>();
        // Five multiplier sprites, Multiply0 to Multiply4.
        mag.multiply_sprite = Sprites("Multiply", 5);
        mag.GemList = new GameObject[3];
        // Three end gems, all hidden at start.
        for (int i = 0; i < 3; i++)
        {
            mag.GemList[i] = Image("Gem" + i, mag.transform, false).gameObject;
            mag.GemList[i].AddComponent<EndGemUse>().double_index = new[] { 2, 1, 3 }[i];   // ×2 gem (b102), ×3 gem (b101), c103
        }
        return go;
    }

    /// <summary>The in-game options: the option button, and the panel it opens (music, sound, tips).</summary>
    static void GameOptions(Transform canvas)
    {
        var settings = Ui("GameSetting", canvas).AddComponent<GameSettingManager>();
        settings._optionBtn = Button("Option", settings.transform, "設定");
        // The options panel starts hidden. The Back button below only deactivates it again and
        // calls nothing on the settings manager.
        var panel = Image("optionUI", settings.transform, false).gameObject;
        settings.optionUI = panel;
        settings.is_music = Slider("Music", panel.transform);
        settings.is_sound = Slider("Sound", panel.transform);
        settings.is_tipsbtn = Button("Tips", panel.transform);
        // Two sprites for the tips button, TipsOn first and then TipsOff.
        settings.is_tips_sprite = new[] { Sprite("TipsOn"), Sprite("TipsOff") };
        Button("Back", panel.transform, "返回").onClick.AddListener(() => panel.SetActive(false));
    }
}
