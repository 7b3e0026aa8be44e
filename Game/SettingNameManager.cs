/*
 * Renames the player. A confirm button sends the typed name to the database with the saved token,
 * and the reply applies it to Photon and to the option and main screens.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class SettingNameManager : MonoBehaviour
{
    public static SettingNameManager Manager = null;// 創造一個全域變數

    public InputField _ChangeInput;
    public Button NickYes_btn;
    private string sentName;
    private void Awake()
    {
        if (Manager == null)
        {
            Manager = this;
        }
        else
        {
            // Only the component is destroyed here, and Awake keeps going to the listener line
            // below.
            Destroy(this);
        }

        NickYes_btn.onClick.AddListener(() => Nick_yes_btn());
    }

    public void OnEnable()
    {
        // Each time the panel opens, the placeholder shows the current nickname and the field is
        // emptied, so leftover text is never sent.
        _ChangeInput.GetComponent<InputField>().placeholder.GetComponent<Text>().text = PhotonNetwork.player.NickName;
        _ChangeInput.GetComponent<InputField>().text = string.Empty;
    }

    void Nick_yes_btn()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        if (!string.IsNullOrEmpty(_ChangeInput.GetComponent<InputField>().text))
        {
            sentName = _ChangeInput.GetComponent<InputField>().text;
            // The name is saved in sentName because NickRequest runs later as the callback and
            // needs the value that was actually sent.
            DBManager.Manager.SettingRename(NickRequest, sentName, ObscuredPrefs.GetString("token"));
        }
        else
        {
            // An empty field sends nothing and puts a prompt into the placeholder instead.
            _ChangeInput.GetComponent<InputField>().placeholder.GetComponent<Text>().text = "請輸入名稱";
        }
    }

    void NickRequest(string request)
    {
        // The name applied is the one sent, whatever the field holds when the reply arrives.
        PhotonNetwork.player.NickName = sentName;
        // Both name labels are refreshed, then the parent panel is closed, which ends the rename
        // flow.
        optionUI._optionUI.PlayerName.text = PhotonNetwork.player.NickName;
        MainManager.Manager.PlayerInformation.text = "玩家名稱 " + PhotonNetwork.player.NickName;
        this.gameObject.transform.parent.gameObject.SetActive(false);
    }
}
