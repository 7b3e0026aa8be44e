/*
 * Runs guest and Google Play Games sign-in, then either logs a known player in or starts the
 * nickname step. Both paths look for a saved ID in ObscuredPrefs and count an empty string as no
 * ID; the Google path does this only after authentication succeeds. A saved ID goes to
 * DBManager.Login with HttpRequest as the callback, while no ID fires the toNick animator trigger.
 * HttpRequest stores the token from the reply, restores the saved volumes, sets the Photon
 * nickname and sets IsLogin.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoginManager : MonoBehaviour {

    // --- 單一實例
    public static LoginManager Manager = null;

    public bool IsGuest { get; private set; }

    public Animator LoginAnim;

    public ObscuredBool IsLogin;
    public Button Guest_btn;
    public Button Other_btn;

    private void Awake()
    {
        // --- 單一實例
        if (Manager == null) Manager = this;
        else Destroy(this);
        Guest_btn.onClick.AddListener(() => { OnClick_GuestLogin(); });
        Other_btn.onClick.AddListener(() => { OnClick_OtherLogin(); });
        AudioManager.Manager.ChangeBGMusic("MUSIC_LOGIN");
        // Play Games is set up here at Awake, and OtherLogin repeats the same setup before it
        // authenticates.
        PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
        PlayGamesPlatform.Activate();
    }
    void OnClick_GuestLogin() {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        // NameManager reads PlayerPlatform later to choose the registration call for a new player.
        GamePlayerScore.Instance.PlayerPlatform = "Guest";
        GuestLogin();
    }

    void GuestLogin() {
        IsGuest = true;
        string playerID = string.Empty;
        if (ObscuredPrefs.HasKey("PlayerID") && !string.IsNullOrEmpty(ObscuredPrefs.GetString("PlayerID")))
        {
            playerID = ObscuredPrefs.GetString("PlayerID");
            DBManager.Manager.Login(HttpRequest, playerID);
        }
        else
        {
            StartCoroutine(NicknameAnim());
        }
    }

    void OnClick_OtherLogin() {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        OtherLogin();
        GamePlayerScore.Instance.PlayerPlatform = "Android";
    }

    void OtherLogin() {
        PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
        PlayGamesPlatform.Activate();
        // On success the platform user id is kept in Platform_ID, which NameManager passes to
        // registerGoogle. On failure only a log line is written and no retry follows.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("玩家ID :" + Social.localUser.id);
                GamePlayerScore.Instance.Platform_ID = Social.localUser.id;
                if (ObscuredPrefs.HasKey("GooglePlayerID") && !string.IsNullOrEmpty(ObscuredPrefs.GetString("GooglePlayerID")))
                {
                    string playerID = ObscuredPrefs.GetString("GooglePlayerID");
                    DBManager.Manager.Login(HttpRequest, playerID);
                }
                else
                {
                    StartCoroutine(NicknameAnim());
                }
            }
            else
            {
                Debug.Log("登入失敗!");
            }
        });
    }
    
    void StartLoading() {
        IsLogin = true;
    }

    void HttpRequest(string request) {
        LoginrequestInfo tmepInfo = JsonMapper.ToObject<LoginrequestInfo>(request);
        // Player_equip receives the number of equip entries, not their contents.
        GamePlayerScore.Instance.Player_equip = tmepInfo.data.equip.Length;
        // The token saved here is the one GameSkillManager later sends with its gem requests.
        ObscuredPrefs.SetString("token", tmepInfo.data.token);
        AudioManager.Manager._backgroundMusic.volume = ObscuredPrefs.GetFloat("Musicvolume");
        AudioManager.Manager._audio.volume = ObscuredPrefs.GetFloat("Audiovolume");
        PhotonNetwork.player.NickName = tmepInfo.data.name;
        StartLoading();
    }

    IEnumerator NicknameAnim() {                       
        yield return new WaitForSeconds(0.1f);
        LoginAnim.SetTrigger("toNick");
    }

}
