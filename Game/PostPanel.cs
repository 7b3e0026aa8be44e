/*
 * Requests the announcement when the panel wakes and shows its post text. The back button plays a
 * click and hides the parent object.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class PostPanel : MonoBehaviour
{
    [SerializeField] public Text content;
    [SerializeField] public Button Back_btn;

    private void Awake()
    {
        DBManager.Manager.getAnnouncement(Request);
        Back_btn.onClick.AddListener(() =>
        {
            OnClick_BackBtn();
        });
    }

    /// <summary>
    /// 返回
    /// </summary>
    public void OnClick_BackBtn()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        this.transform.parent.gameObject.SetActive(false);
    }

    private void Request(string request)
    {
        // The reply is expected as JSON whose data.post holds the announcement text.
        announcementFileInfo myObject = JsonMapper.ToObject<announcementFileInfo>(request);
        string contentText = myObject.data.post;
        // Every "<br>" becomes a newline, so "a<br>b" shows as two lines.
        content.text = contentText.Replace("<br>", "\n");
    }
}
