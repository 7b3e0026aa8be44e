/*
 * Loads the saved music volume, effect volume and tips flag from ObscuredPrefs each time the
 * screen is enabled, and saves them again as the sliders or the tips button change. Slider changes
 * also set the volume on AudioManager's two sources at once. Binding activates Google Play Games,
 * authenticates, and sends the player id with the stored token to DBManager; the reply hides the
 * bind button. Logging out reloads the LoadingUI scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class optionUI : MonoBehaviour
{ 

    [SerializeField] public Text PlayerName;
    public Slider is_music;
    public Slider is_sound;
    [SerializeField] public Button is_tipsbtn;
    [SerializeField] public Button account_btn;
    [SerializeField] public Button accountLogout_btn;
    [SerializeField] public Button SetNewName_btn;
    [SerializeField] public Button Back_btn;
    [SerializeField] public Sprite[] is_tips_sprite;
    public static optionUI _optionUI = null;

    private void Awake()
    {
        // First instance becomes _optionUI; a later one destroys only this component and
        // registers no listeners.
        if (_optionUI == null)
        {
            _optionUI = this;
        }
        else
        {
            Destroy(this);
            return;
        }

        is_tipsbtn.onClick.AddListener(() =>
        {
            OnClick_isTips();
        });
        account_btn.onClick.AddListener(() =>
        {
            Bind_Account();
        });
        accountLogout_btn.onClick.AddListener(() =>
        {
            Account_LogOut();
        });
        SetNewName_btn.onClick.AddListener(() =>
        {
            OnClick_SetNewName();
        });
        Back_btn.onClick.AddListener(() =>
        {
            OnClick_BackBtn();
        });
        is_music.onValueChanged.AddListener((float a) =>
        {
            MusicValueChange();
        });
        is_sound.onValueChanged.AddListener((float a) =>
        {
            AudioValueChange();
        });
        // Checked only in the first Awake; a sign-in made later hides the button through Request
        // instead.
        if (UnityEngine.Social.localUser.authenticated)
        { //已登入帳號就不顯示綁定按鈕
            account_btn.gameObject.SetActive(false);
        }

    }

    public void OnEnable()
    {
        PlayerName.text = PhotonNetwork.player.NickName;
        // Setting a slider to a stored value that differs from its current one fires
        // onValueChanged, which pushes the volume to AudioManager and saves it again.
        is_music.value = ObscuredPrefs.GetFloat("Musicvolume");
        is_sound.value = ObscuredPrefs.GetFloat("Audiovolume");
        // Sprite [1] marks tips off and [0] marks tips on, so the array needs at least two
        // sprites.
        if (ObscuredPrefs.GetBool("isTips") == false)
        {
            is_tipsbtn.GetComponent<Image>().sprite = is_tips_sprite[1];
        }
        else
        {
            is_tipsbtn.GetComponent<Image>().sprite = is_tips_sprite[0];
        }
    }

    /// <summary>
    /// 音量調整
    /// </summary>
    public void MusicValueChange()
    {
        AudioManager.Manager._backgroundMusic.volume = is_music.value;
        ObscuredPrefs.SetFloat("Musicvolume", is_music.value);
    }

    public void AudioValueChange()
    {
        AudioManager.Manager._audio.volume = is_sound.value;
        ObscuredPrefs.SetFloat("Audiovolume", is_sound.value);
    }


    /// <summary>
    /// 新手提示
    /// </summary>
    public void OnClick_isTips()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        // Flips the stored flag, then reads it back so the sprite matches what was saved.
        ObscuredPrefs.SetBool("isTips", !ObscuredPrefs.GetBool("isTips"));
        if (ObscuredPrefs.GetBool("isTips") == false)
        {
            is_tipsbtn.GetComponent<Image>().sprite = is_tips_sprite[1];
        }
        else
        {
            is_tipsbtn.GetComponent<Image>().sprite = is_tips_sprite[0];
        }
    }

    /// <summary>
    /// 設置名稱
    /// </summary>
    public void OnClick_SetNewName()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
    }

    /// <summary>
    /// 返回
    /// </summary>
    public void OnClick_BackBtn()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        // Hides this object itself, not its parent as the other panels do.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 綁定帳號
    /// </summary>
    private void Bind_Account()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        // Configures and activates Play Games as the Social platform on every press, before
        // authenticating.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true; // 是否要輸出DEBUG訊息
        PlayGamesPlatform.Activate();
        // 嘗試登入
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                // The reply goes to Request, and the Google id is also kept locally under
                // "GooglePlayerID".
                DBManager.Manager.foreignGoogle(Request, Social.localUser.id, ObscuredPrefs.GetString("token"));
                ObscuredPrefs.SetString("GooglePlayerID", Social.localUser.id);
                // 成功登入，使用 Social.localUser 存取已登入的玩家的資訊
            }
            else
            {
                Debug.Log("登入失败");
            }

        });

    }

    /// <summary>
    /// 更改帳號登入
    /// </summary>
    private void Account_LogOut()
    {
        SceneManager.LoadScene("LoadingUI");
    }
    /// <summary>
    /// Ignores the reply's content and hides the bind button whenever DBManager answers.
    /// </summary>
    private void Request(string request)
    {
        account_btn.gameObject.SetActive(false);
    }

}
