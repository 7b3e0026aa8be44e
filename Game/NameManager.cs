/*
 * Drives the nickname step for a new player, from the welcome text through registration and first
 * login to the switch to the MainUI scene. Awake starts display, which waits for LoginCanvas to
 * reach the LoginCanvas_toNickName state and then shows Loading_chat. It then types the welcome
 * text one character at a time before it shows the name input and wires its button. Confirm calls
 * the DBManager registration for the current PlayerPlatform. HttpRequest saves the new id and
 * default prefs, then logs in, and LoginRequest stores the token and fades out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

public class NameManager : MonoBehaviour
{ 
	// --- 單一實例
	public static NameManager Manager = null;

	// ---
	public Animator LoginCanvas;
	public GameObject Loading_chat , inputName, FadeOut;			    // --- InputField欄位、暫時要隱藏的過場物件1
    public Button NickYes_btn;

    [SerializeField] private Text txtDisplay;   // 在Inpector面板中拖入txtDisplay物件底下的標頭
    private int index;                          // 用來記下顯示到字串的第幾個字母的變數
    private string words;                       // 用來存放單句文字的變數
    private float letterPause = 0.1f;           // 設定每個字元顯示的間隔多久，0.1數字越小文字顯示的速度越快
    private string Chinese_txt = "歡迎來到遊戲中▼";

    // Use this for initialization
    void Awake () {
        // --- 單一實例
        if (Manager == null) Manager = this;
        else Destroy(this);

        // Starting this at Awake is harmless, because display idles until the login animator
        // reaches the nickname state.
        StartCoroutine(display(Chinese_txt));   // 呼叫過場文字


    }

    public IEnumerator display(string displayStr)           // 顯示文字技能
    {
        // 動畫判定
         yield return new WaitUntil(()=> LoginCanvas.GetCurrentAnimatorStateInfo(0).IsName("LoginCanvas_toNickName"));      
        // Both waits check layer 0 on every frame, and the second one holds until 30% of that
        // state has played.
        yield return new WaitUntil(() => LoginCanvas.GetCurrentAnimatorStateInfo(0).normalizedTime>0.3);

        Loading_chat.SetActive(true);
        // Typing starts only once the Loading_chat animation is past 90%.
        yield return new WaitUntil(()=> Loading_chat.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime>0.9);
        
        words = displayStr;                             // 將传入的句子赋值给words
        Chinese_txt = string.Empty;                     // 将句子的字符串变量从这一行脚本实体语句中清空

        yield return new WaitForSeconds(0.1f);

        StartCoroutine(TypeText(22));                   // 開始逐字顯示
    }

    IEnumerator TypeText(int wordindex)                 // 文字显示协程
    {
        foreach (char word in words)                    // 用foreach方式来遍历words中的每一个字母
        {
            index += 1;                                 // 变量index的值每一轮循环都会加1         
            // Each character is appended to whatever txtDisplay already shows.
            txtDisplay.text += word;                    // 将文本一位一位地附加到文本框组件txtDisplay的显示内容上
            yield return new WaitForSeconds(letterPause); // 按照我们设定的字符显示时间间隔暂停
        }


        inputName.SetActive(true);
        // The listener is attached only after typing ends, so the confirm button does nothing
        // before then.
        NickYes_btn.onClick.AddListener(() => { Nick_yes_btn(); });

    }

    void Nick_yes_btn() {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        // An empty name sends nothing and puts a prompt in the placeholder instead. A
        // PlayerPlatform other than the three checked here also sends nothing.
        if (!string.IsNullOrEmpty(inputName.transform.Find("InputField").GetComponent<InputField>().text))
        {
            if (GamePlayerScore.Instance.PlayerPlatform == "Guest") {
                DBManager.Manager.register(HttpRequest, inputName.transform.Find("InputField").GetComponent<InputField>().text);
            }
            else if (GamePlayerScore.Instance.PlayerPlatform == "Android"){
                DBManager.Manager.registerGoogle(HttpRequest, GamePlayerScore.Instance.Platform_ID, inputName.transform.Find("InputField").GetComponent<InputField>().text);
            }
            else if (GamePlayerScore.Instance.PlayerPlatform == "Apple") {
                DBManager.Manager.registerApple(HttpRequest, GamePlayerScore.Instance.Platform_ID, inputName.transform.Find("InputField").GetComponent<InputField>().text);
            }
        }
        else
        {
            inputName.transform.Find("InputField").GetComponent<InputField>().placeholder.GetComponent<Text>().text = "請輸入名稱";
        }
    }

    void HttpRequest(string request) {
        requestInfo tmepInfo = JsonMapper.ToObject<requestInfo>(request);
        // Any code other than 200 stops here and leaves the player on the name screen.
        if (tmepInfo.code == 200){
            if (GamePlayerScore.Instance.PlayerPlatform == "Guest") {
                // The new id is written only when both checks pass, so an existing PlayerID is
                // kept; GuestLogin reads this key on later starts.
                if (!ObscuredPrefs.HasKey("PlayerID") && string.IsNullOrEmpty(ObscuredPrefs.GetString("PlayerID")))
                {
                    ObscuredPrefs.SetString("PlayerID", tmepInfo.data.id);
                }
            }
            else if (GamePlayerScore.Instance.PlayerPlatform == "Android") {
                if (!ObscuredPrefs.HasKey("GooglePlayerID") && string.IsNullOrEmpty(ObscuredPrefs.GetString("GooglePlayerID")))
                {
                    ObscuredPrefs.SetString("GooglePlayerID", tmepInfo.data.id);
                }
            }
            else if (GamePlayerScore.Instance.PlayerPlatform == "Apple") {
                if (!ObscuredPrefs.HasKey("ApplePlayerID") && string.IsNullOrEmpty(ObscuredPrefs.GetString("ApplePlayerID")))
                {
                    ObscuredPrefs.SetString("ApplePlayerID", tmepInfo.data.id);
                }
            }
            // The five slots of three zero bytes match what GameSkillManager reads. It skips
            // all-zero slots, so a new player starts with no combinations listed.
            for (int i = 0; i < 5; i++)
            {
                byte[] empty = new byte[3];
                ObscuredPrefs.SetByteArray("GemList" + i, empty);
            }
            ObscuredPrefs.SetBool("isNew", true);
            // Both volumes start at 1 and are read back in LoginRequest and in LoginManager's
            // login reply handler.
            ObscuredPrefs.SetFloat("Musicvolume", 1);
            ObscuredPrefs.SetFloat("Audiovolume", 1);
            ObscuredPrefs.SetBool("isTips", true);
            PhotonNetwork.player.UserId = tmepInfo.data.id;
            DBManager.Manager.Login(LoginRequest, tmepInfo.data.id);
        }
    }

    void LoginRequest(string request) {
        LoginrequestInfo tmepInfo = JsonMapper.ToObject<LoginrequestInfo>(request);
        ObscuredPrefs.SetString("token", tmepInfo.data.token);
        AudioManager.Manager._backgroundMusic.volume = ObscuredPrefs.GetFloat("Musicvolume");
        AudioManager.Manager._audio.volume = ObscuredPrefs.GetFloat("Audiovolume");
        PhotonNetwork.player.NickName = tmepInfo.data.name;
        StartCoroutine(Fadeout());
    }

    IEnumerator Fadeout()
    {
        FadeOut.gameObject.SetActive(true);
        // normalizedTime passes 1 only after the fade has played once in full, so the scene loads
        // only after it ends.
        yield return new WaitUntil(()=> FadeOut.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime>1);
        SceneManager.LoadScene("MainUI");
    }
}
