// The scenes the game loads, built as their scene files would hold them: only the objects, child
// names and fields the game's code uses, with the animator states it waits on.
using UnityEngine;
using UnityEngine.UI;
using static Build;

static partial class Scenes
{
    /// <summary>
    /// Prefabs.Register runs before any scene is registered, because ShopPanel reads
    /// Prefabs.ShopChild while building MainUI. The ServerUI lambda captures apiUrl, so that scene
    /// gets the URL passed in here.
    /// </summary>
    public static void Register(string apiUrl)
    {
        Prefabs.Register();
        Engine.RegisterScene("ServerUI", () => ServerUI(apiUrl));
        Engine.RegisterScene("LoadingUI", LoadingUI);
        Engine.RegisterScene("MainUI", MainUI);
        Engine.RegisterScene("GameUI", GameUI);
    }

    /// <summary>Splash, then the server canvas that downloads the files; the kept object with the managers.</summary>
    static void ServerUI(string apiUrl)
    {
        // GameSystem holds the managers together with the components they use. AudioManager gets
        // two separate AudioSources on the same object: one in _backgroundMusic and one in _audio,
        // so music and other sounds do not share a source.
        var system = Go("GameSystem");
        var audio = system.AddComponent<AudioManager>();
        audio._backgroundMusic = system.AddComponent<AudioSource>();
        audio._audio = system.AddComponent<AudioSource>();
        // DBManager gets the same apiUrl that Register received. The client therefore talks to
        // whatever server address Program started.
        system.AddComponent<DBManager>().LocalUrl = apiUrl;
        system.AddComponent<GamePlayerScore>();
        system.AddComponent<photonManager>();
        system.AddComponent<PhotonVoiceSettings>();

        var canvas = Ui("ServerCanvas", null, false);
        var download = canvas.AddComponent<DownloadManager>();
        download.ServerTxt = Text("ServerTxt", canvas.transform);
        download._loadingBar = Slider("LoadingBar", canvas.transform);

        var splash = Ui("Splashscreen", null);
        Anim(splash, "Splash").Length("Splash", 2f);
        Image("Logo", splash.transform);

        var manager = Go("ServerUIManager").AddComponent<ServerUIManager>();
        manager._splashscreen = splash;
        manager.ServerCanvas = canvas;
    }

    /// <summary>The login screen and the nickname screen.</summary>
    static void LoadingUI()
    {
        // LoadingUI uses a single Animator for the login canvas. It goes to LoginManager.LoginAnim
        // and to NameManager.LoginCanvas, so both managers drive the same login-to-nickname
        // transition.
        var canvas = Ui("LoginCanvas", null);
        var anim = Anim(canvas, "LoginCanvas_Idle", ("toNick", "LoginCanvas_toNickName"));
        var login = Ui("Login", canvas.transform);
        var manager = canvas.AddComponent<LoginManager>();
        manager.LoginAnim = anim;
        manager.Guest_btn = Button("Guest", login.transform, "遊客登入");
        manager.Other_btn = Button("Google", login.transform, "Google 登入");

        var nick = Ui("Nickname", canvas.transform);
        var chat = Ui("Loading_chat", nick.transform, false);
        Anim(chat, "Chat_In");
        var input = Ui("inputName", nick.transform, false);
        // The placeholder text is set through the Text component on the input field's placeholder
        // object. The typed name itself is read through NameManager.inputName and its children.
        Input("InputField", input.transform).placeholder.GetComponent<Text>().text = "輸入名稱";
        var names = canvas.AddComponent<NameManager>();
        names.LoginCanvas = anim;
        names.Loading_chat = chat;
        names.inputName = input;
        names.NickYes_btn = Button("Yes", input.transform, "確定");
        // txtDisplay is assigned through Set by the field's name, unlike the other NameManager
        // fields, which are assigned directly.
        Set(names, "txtDisplay", Text("txtDisplay", chat.transform));
        names.FadeOut = Ui("FadeOut", canvas.transform, false);
        Anim(names.FadeOut, "FadeOut");

        Go("Loading").AddComponent<Loading>();
    }

    /// <summary>The lobby and its panels.</summary>
    static void MainUI()
    {
        var canvas = Ui("MainCanvas", null);
        Go("ListBank", canvas.transform).AddComponent<ListBank>();
        Go("CardListBank", canvas.transform).AddComponent<CardListBank>();

        // The mask's background, loading text and PP object are all children of the Mask object.
        // MainManager reaches them only through _Mask.
        var mask = Ui("Mask", canvas.transform).AddComponent<CanvasMask>();
        mask.Bg_img = Image("Bg", mask.transform);
        mask.LoadingUI = Ui("LoadingText", mask.transform).AddComponent<TMPro.TextMeshProUGUI>();
        mask.LoadingUI.text = "Loading...";
        mask.PP = Ui("PP", mask.transform);

        var main = canvas.AddComponent<MainManager>();
        main._Mask = mask;
        main.PlayerInformation = Text("PlayerInformation", canvas.transform);
        main.RoomType_btn = Button("RoomType", canvas.transform, "三人組");
        main.GameNumber_btn = Button("GameNumber", canvas.transform, "二回合");
        main.shop_btn = Button("Shop", canvas.transform, "商店");
        main.skill_btn = Button("Skill", canvas.transform, "寶石");
        main.Leaderboard_btn = Button("Leaderboard", canvas.transform, "排行榜");
        main.Room_btn = Button("Room", canvas.transform, "開始配對");
        main.Cards_btn = Button("Cards", canvas.transform, "卡牌");
        main.Info_btn = Button("Info", canvas.transform, "公告");
        main.option_btn = Button("Option", canvas.transform, "設定");
        main.TeachOBJ = Ui("Teach", canvas.transform);
        Text("Text", main.TeachOBJ.transform, "新手教學：點「卡牌」認識每張牌");

        main.ShopPanel = ShopPanel(canvas.transform);
        main.SkillPanel = SkillPanel(canvas.transform);
        main.BookUI = Ui("BookUI", canvas.transform, false);
        main.BookUI.AddComponent<Image>();
        Go("Book", main.BookUI.transform).AddComponent<Book>();
        // The rank table is built under BookUI, so it shows and hides with the book panel.
        main._rankBase = RankTable(main.BookUI.transform);
        // The local copy is captured by the Back listener. The button then closes this BookUI
        // object even if main.BookUI is reassigned later.
        var bookUi = main.BookUI;
        Button("Back", bookUi.transform, "返回").onClick.AddListener(() => bookUi.SetActive(false));

        main.PostPanel = Ui("PostPanel", canvas.transform, false);
        var post = Ui("Post", main.PostPanel.transform).AddComponent<PostPanel>();
        post.content = Text("Content", post.transform);
        post.Back_btn = Button("Back", post.transform, "返回");

        main.WarehousePanel = Ui("WarehousePanel", canvas.transform, false);
        var warehouse = Ui("Warehouse", main.WarehousePanel.transform).AddComponent<WarehousePanel>();
        warehouse.Back_btn = Button("Back", warehouse.transform, "返回");
        warehouse.Left_btn = Button("Left", warehouse.transform, "<");
        warehouse.Right_btn = Button("Right", warehouse.transform, ">");
        var cardList = Ui("CardList", warehouse.transform);
        cardList.AddComponent<ListPositionCtrl>();
        // Ten list boxes get IDs 0 to 9, and all of them share the one CardListBank found above.
        // The ListPositionCtrl on CardList sits alongside them as siblings' parent.
        var cardBank = canvas.transform.Find("CardListBank").GetComponent<CardListBank>();
        for (int i = 0; i < 10; i++)
        {
            var box = Image("ListBox" + i, cardList.transform).gameObject.AddComponent<ListBox>();
            box.listBoxID = i;
            box.listBank = cardBank;
        }

        main.optionUI = OptionPanel(canvas.transform);

        // The waiting dialog carries its own PhotonView for waitPanel. RoomManager is a separate
        // object that holds the dialog and the LeaveRoom button placed inside it.
        var dialog = Ui("WaitingDialog", canvas.transform, false);
        var wait = dialog.AddComponent<waitPanel>();
        wait.photonView = dialog.AddComponent<PhotonView>();
        wait.pair_txt = Text("Pair", dialog.transform);
        wait.waitTime_txt = Text("WaitTime", dialog.transform);
        wait.waitPlayer_txt = Text("WaitPlayer", dialog.transform);
        var rooms = Go("RoomManager", canvas.transform).AddComponent<RoomManager>();
        rooms.WaitingDialog = dialog;
        rooms.LeaveRoom_btn = Button("LeaveRoom", dialog.transform, "離開");
    }

    static GameObject ShopPanel(Transform parent)
    {
        // ShopManager gets Content as the parent transform and ShopChild as the prefab. ShopChild
        // is already built because Register ran Prefabs.Register before the scenes.
        var panel = Ui("ShopPanel", parent, false);
        var shop = Ui("Shop", panel.transform).AddComponent<ShopManager>();
        shop.Content = Ui("Content", shop.transform).transform;
        shop.ChildPrefab = Prefabs.ShopChild;
        shop.Back_btn = Button("Back", shop.transform, "返回");
        shop.Left_btn = Button("Left", shop.transform, "<");
        shop.Right_btn = Button("Right", shop.transform, ">");
        return panel;
    }

    /// <summary>The loadout slots come before the manager, so they wake first when the panel opens.</summary>
    static GameObject SkillPanel(Transform parent)
    {
        var panel = Ui("SkillPanel", parent, false);
        var slots = Ui("Slots", panel.transform);
        var skills = Ui("Skill", panel.transform).AddComponent<SkillManager>();
        // skills.Skillchild has five entries, one per slot, and each slot holds three gem images
        // with GemIndex 0 to 2. The images start with alpha 0, which leaves them fully transparent
        // until their color is changed.
        skills.ItemIcon = Sprites("Gem", 11);
        skills.Skillchild = new Skill_GemChild[5];
        for (int i = 0; i < 5; i++)
        {
            var child = Ui("Slot" + i, slots.transform).AddComponent<Skill_GemChild>();
            child.Skill_img = new Image[3];
            for (int j = 0; j < 3; j++)
            {
                var gem = Ui("Gem" + j, child.transform);
                child.Skill_img[j] = gem.AddComponent<Image>();
                child.Skill_img[j].color = new Color(1, 1, 1, 0);
                gem.AddComponent<SkillGemItem>().GemIndex = j;
            }
            skills.Skillchild[i] = child;
        }
        skills.GemBlack = new GameObject[2];
        skills.LockProp = new GameObject[2];
        skills.unLock_anim = new Animator[2];
        // Only the last two slots get a black gem and a lock. GetChild(3 + i) relies on Slot0 to
        // Slot4 having been added in order as children 0 to 4 of Slots: i = 0 gives Slot3 and i =
        // 1 gives Slot4. Array index 0 therefore stands for Slot3.
        for (int i = 0; i < 2; i++)
        {
            skills.GemBlack[i] = Image("GemBlack" + i, slots.transform.GetChild(3 + i)).gameObject;
            skills.LockProp[i] = Ui("LockProp" + i, slots.transform.GetChild(3 + i));
            skills.unLock_anim[i] = Anim(skills.LockProp[i], "lock", ("unlock", "unlock"));
        }
        // Both buttons are named Unlock but sit under different LockProp objects. The lock on
        // Slot3 calls onClick_GemunLockBtn1, and the lock on Slot4 calls onClick_GemunLockBtn2.
        Button("Unlock", skills.LockProp[0].transform, "解鎖").onClick.AddListener(skills.onClick_GemunLockBtn1);
        Button("Unlock", skills.LockProp[1].transform, "解鎖").onClick.AddListener(skills.onClick_GemunLockBtn2);

        skills.GemOBJ = Image("GemOBJ", skills.transform, false).gameObject;
        skills.GemOBJ.AddComponent<SkillGemObj>();
        var viewport = Ui("Viewport", skills.transform).AddComponent<SkillViewport>();
        viewport.SkillContent = Ui("Content", viewport.transform);
        var list = Ui("GemList", skills.transform);
        // SkillGemContent gets the very GameObject created as the viewport's Content, not a copy.
        // The viewport and the gem list therefore refer to one content object.
        list.AddComponent<SkillGemContent>().SkillContent = viewport.SkillContent;
        list.AddComponent<ListPositionCtrl>();
        var bank = parent.Find("ListBank").GetComponent<ListBank>();
        for (int i = 0; i < 10; i++)
        {
            var box = Image("ListBox" + i, list.transform).gameObject.AddComponent<ListBox>();
            box.listBoxID = i;
            box.listBank = bank;
        }
        Image("InsideBG", skills.transform).gameObject.AddComponent<SkillInSideBG>();
        skills.Leave_btn = Button("Leave", skills.transform, "返回");
        skills.Left_btn = Button("Left", skills.transform, "<");
        skills.Right_btn = Button("Right", skills.transform, ">");
        return panel;
    }

    static RankBase RankTable(Transform parent)
    {
        // The table has eleven rows. Row 0 gets an empty number, while rows 1 to 10 show 1 to 10
        // as text. Each row keeps its number, name and score texts on its RankItem.
        var table = Ui("Rank", parent);
        for (int i = 0; i < 11; i++)
        {
            var item = Ui("RankItem" + i, table.transform).AddComponent<RankItem>();
            item.RankNum_txt = Text("Num", item.transform, (i == 0 ? "" : i.ToString()));
            item.RankPlayerName_txt = Text("Name", item.transform);
            item.RankWinNum_txt = Text("Score", item.transform);
        }
        return table.AddComponent<RankBase>();
    }

    static GameObject OptionPanel(Transform parent)
    {
        var panel = Ui("OptionUI", parent, false);
        var option = panel.AddComponent<optionUI>();
        option.PlayerName = Text("PlayerName", panel.transform);
        option.is_music = Slider("Music", panel.transform);
        option.is_sound = Slider("Sound", panel.transform);
        option.is_tipsbtn = Button("Tips", panel.transform);
        // Index 0 of is_tips_sprite is the TipsOn sprite and index 1 is the TipsOff sprite.
        option.is_tips_sprite = new[] { Sprite("TipsOn"), Sprite("TipsOff") };
        option.account_btn = Button("BindAccount", panel.transform, "綁定帳號");
        option.accountLogout_btn = Button("ChangeAccount", panel.transform, "更換帳號");
        option.SetNewName_btn = Button("SetNewName", panel.transform, "更改名稱");
        option.Back_btn = Button("Back", panel.transform, "返回");

        // The rename panel is a child of the option panel. The SetNewName button activates it by
        // adding this listener, and optionUI itself also holds that button.
        var renamePanel = Ui("RenamePanel", panel.transform, false);
        var rename = Ui("Rename", renamePanel.transform).AddComponent<SettingNameManager>();
        rename._ChangeInput = Input("InputField", rename.transform);
        rename.NickYes_btn = Button("Yes", rename.transform, "確定");
        option.SetNewName_btn.onClick.AddListener(() => renamePanel.SetActive(true));
        return panel;
    }
}
