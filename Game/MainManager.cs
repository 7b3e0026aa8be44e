/*
 * Drives the lobby screen. Awake keeps the first instance as Manager, shows the Photon nickname,
 * wires every button to its handler, starts the lobby music and hides the tutorial unless the
 * stored isNew flag is true. Most handlers play a click sound and open one panel. RoomType and
 * GameNumber are cycled and relabelled by their own buttons, and the room button hands both to
 * RoomManager. The leaderboard handler picks a DBManager ranking call from the book's page, and
 * Request parses the JSON reply for _rankBase.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Lobby screen: room setup, shop, rankings, skills, cards and options, with the tutorial shown
/// only to new players.
/// </summary>
public class MainManager : MonoBehaviour
{
    // --- 單一實例

    public static MainManager Manager;

    public GameObject TeachOBJ;

    public RankBase _rankBase;

    public Text PlayerInformation;
    public Button RoomType_btn;
    public Button GameNumber_btn;
    public Button shop_btn;
    public Button skill_btn;
    public Button Leaderboard_btn;
    public Button Room_btn;
    public Button Cards_btn;
    public Button Info_btn;
    public Button option_btn;

    public GameObject optionUI;
    public GameObject ShopPanel;
    public GameObject SkillPanel;
    public GameObject BookUI;

    public GameObject PostPanel;
    public GameObject WarehousePanel;

    public CanvasMask _Mask;

    /// <summary>
    /// Set true when the skill panel opens; nothing in this class sets it back to false.
    /// </summary>
    [HideInInspector]
    public bool isSkill;

    /// <summary>
    /// Player-count setting, kept between 1 and 6 by onClick_RoomType and passed unchanged to
    /// RoomManager.
    /// </summary>
    [HideInInspector]
    public int RoomType = 1;
    /// <summary>
    /// Round count, which onClick_GameNumber only ever sets to 2, 4 or 8.
    /// </summary>
    [HideInInspector]
    public int GameNumber = 2;

    // Use this for initialization
    void Awake()
    {
        // --- 單一實例
        if (Manager == null) Manager = this;
        else Destroy(this);

        // Uses the nickname already on the Photon player, which the nickname screen sets from the
        // login reply.
        PlayerInformation.text = "玩家名稱 " + PhotonNetwork.player.NickName;
        RoomType_btn.onClick.AddListener(() => { onClick_RoomType(); });
        GameNumber_btn.onClick.AddListener(() => { onClick_GameNumber(); });
        Room_btn.onClick.AddListener(() => { onClick_Room_btn(); });
        // The mask is flagged to start before the listeners are attached.
        _Mask.IsStart = true;
        Leaderboard_btn.onClick.AddListener(() => { onClick_Leaderboard(); });
        skill_btn.onClick.AddListener(() => { onClick_Skillbtn(); });
        Cards_btn.onClick.AddListener(() => { onClick_Cardbtn(); });
        shop_btn.onClick.AddListener(() => { onClick_ShopType(); });
        Info_btn.onClick.AddListener(() => { onClick_InfoType(); });
        option_btn.onClick.AddListener(() => { onClick_option_btn(); });
        // The tutorial starts visible, so it is only switched off here when isNew is false or
        // missing.
        AudioManager.Manager.ChangeBGMusic("MUSIC_LOBBY");
        // isNew is set true at registration and cleared when cards are first opened, which hides
        // the tutorial from then on.
        if (!ObscuredPrefs.GetBool("isNew")) {
            TeachOBJ.SetActive(false);
        }
    }

    void onClick_ShopType() {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        ShopPanel.SetActive(true);
    }

    void onClick_InfoType() {
        AudioManager.Manager.PlaySoundEffect("AUDIO_PAGE");
        PostPanel.SetActive(true);
    }

    void onClick_option_btn() {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        optionUI.SetActive(true);
    }

    void onClick_RoomType() {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        // Cycles 1 to 6 and wraps back to 1.
        if (RoomType < 6)
        {
            RoomType++;
        }
        else
        {
            RoomType = 1;
        }
        // For example, pressing at 6 sets RoomType to 1, and the label then falls to the default
        // three-player text.
        SelectType_Name(RoomType);
    }

    //選擇遊戲回合數
    void onClick_GameNumber()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        if (GameNumber < 4)
        {
            // Doubling gives 2 to 4 to 8, then back to 2; the label is written for the new value.
            GameNumber += GameNumber;
            GameNumber_btn.transform.GetChild(0).GetComponent<Text>().text = "四回合";
        }
        else if (GameNumber < 8)
        {
            GameNumber += GameNumber;
            GameNumber_btn.transform.GetChild(0).GetComponent<Text>().text = "八回合";
        }
        else
        {
            // From 8, the next press returns to 2.
            GameNumber = 2;
            GameNumber_btn.transform.GetChild(0).GetComponent<Text>().text = "二回合";
        }
    }

    public void onClick_Room_btn()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        // Sends the current pair of settings; for example RoomType 3 with GameNumber 4 asks for a
        // five-player, four-round room.
        RoomManager.Manager.OnClick_Room(RoomType, GameNumber);
    }

    /// <summary>
    /// Reads the field RoomType, not the parameter; any value outside 2 to 6 shows three players.
    /// </summary>
    void SelectType_Name(int roomType)
    {
        // Because the switch reads the field, the label always matches the current RoomType.
        switch (RoomType)
        {
            default:
                RoomType_btn.transform.GetChild(0).GetComponent<Text>().text = "三人組";
                break;
            case 2:
                RoomType_btn.transform.GetChild(0).GetComponent<Text>().text = "四人組";
                break;
            case 3:
                RoomType_btn.transform.GetChild(0).GetComponent<Text>().text = "五人組";
                break;
            case 4:
                RoomType_btn.transform.GetChild(0).GetComponent<Text>().text = "六人組";
                break;
            case 5:
                RoomType_btn.transform.GetChild(0).GetComponent<Text>().text = "七人組";
                break;
            case 6:
                RoomType_btn.transform.GetChild(0).GetComponent<Text>().text = "八人組";
                break;
        }
    }

    public void onClick_Leaderboard()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        BookUI.SetActive(true);
        // The book's current page picks the ranking; only even pages 0 to 10 send a request, other
        // pages leave the list as it was.
        SelectRankRequest(BookUI.transform.Find("Book").GetComponent<Book>().currentPage);
    }

    void SelectRankRequest(int RankType)
    {
        // Page numbers map to ranking kinds, such as page 4 to RankJudgment. Each call sends the
        // stored token, and every reply goes to Request.
        switch (RankType)
        {
            case 10:
                DBManager.Manager.RankWitch(Request, ObscuredPrefs.GetString("token"));
                break;

            case 8:
                DBManager.Manager.RankServant(Request, ObscuredPrefs.GetString("token"));
                break;

            case 6:
                DBManager.Manager.RankHuman(Request, ObscuredPrefs.GetString("token"));
                break;

            case 4:
                DBManager.Manager.RankJudgment(Request, ObscuredPrefs.GetString("token"));
                break;

            case 2:
                DBManager.Manager.RankAccusation(Request, ObscuredPrefs.GetString("token"));
                break;

            case 0:
                DBManager.Manager.RankScore(Request, ObscuredPrefs.GetString("token"));
                break;
        }


    }

    void Request(string request)
    {
        Debug.Log(request);
        // The reply is logged, then parsed by LitJson into RankrequestInfo before the rank view is
        // rebuilt.
        RankrequestInfo tmepInfo = LitJson.JsonMapper.ToObject<RankrequestInfo>(request);

        //排名封裝
        _rankBase.UpdateRankinfo(tmepInfo);
    }


    //連結到技能UI
    public void onClick_Skillbtn()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        SkillPanel.SetActive(true);
        // Marks that the skill panel has been opened from the lobby.
        isSkill = true;
    }

    public void onClick_Cardbtn()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        WarehousePanel.SetActive(true);
        // Opening cards ends the tutorial for good.
        TeachOBJ.SetActive(false);
        // Saving false makes the check in Awake hide TeachOBJ on every later visit to this screen.
        ObscuredPrefs.SetBool("isNew", false);
    }
}
