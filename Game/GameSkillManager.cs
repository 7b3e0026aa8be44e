/*
 * Lists the saved gem combinations as skill entries, lets the player cycle through them and shows
 * how many of each gem the server reports for the chosen one. Awake reads the byte arrays stored
 * under GemList0 to GemList4, builds one entry for each slot that holds a nonzero byte and records
 * that slot's number. The next and previous buttons move GameSkillIndex around that list and blank
 * the gem texts, and after one second they request gem counts with the saved token. GemRequest
 * fills the texts and shares the parsed reply through Game_SkillBar.Manager.GemsJson. The confirm
 * button sends an RPC to all players, passes the chosen slot's bytes to the skill bar and hides
 * its parent object.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameSkillManager : MonoBehaviour
{
    // --- 單一實例
    public static GameSkillManager Manager = null;
    // --- 所有公用資源
    public Text[] GemText;
    public Game_SkillBar _SkillBar; 
    public Button Yes_btn;  //Yes按鈕
    public Button NextBtn; //下個技能切換按鈕
    public Button PrevBtn; //上個技能切換按鈕

    public GameObject _skillprefab;
    public Transform SkillContent; // 技能所屬的所有技能裏面的Content底下
    public Sprite[] ItemIcon;   //物品圖示
    // --- 目前組合技能編號
    [HideInInspector]
    public int GameSkillIndex = -1;
    /// <summary>
    /// Holds slot numbers in ascending order, one for each slot that Awake found nonempty.
    /// </summary>
    private List<int> SkillIndexList = new List<int>(); // 已列出的組合編號
    [HideInInspector]
    public Game_SkillGemChild[] UseGemList = new Game_SkillGemChild[3];

    private void Awake()
    {
        // --- 單一實例
        if (Manager == null) Manager = this;
        else Destroy(this);
        Yes_btn.onClick.AddListener(() => { onClick_yesBtn(); });
        NextBtn.onClick.AddListener(() => { onClick_NextBtn(); });
        PrevBtn.onClick.AddListener(() => { onClick_PrevBtn(); });

        
        // Example: GemList2 holds {0,3,0} and every other slot is all zero; the second byte
        // creates one entry and adds 2, and break stops further entries for that slot.
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < ObscuredPrefs.GetByteArray("GemList" + i).Length; j++)//寶石數量
            {
                if (ObscuredPrefs.GetByteArray("GemList" + i)[j] != 0)
                {
                    GameObject skillPrefeb = Instantiate(_skillprefab, SkillContent);
                    GameSkillChild skillInfo = skillPrefeb.GetComponent<GameSkillChild>();
                    skillInfo.setInfo(ObscuredPrefs.GetByteArray("GemList" + i));
                    SkillIndexList.Add(i);
                    break;
                }
             }
        }
    }

    private void onClick_yesBtn()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        GameManager.Instance.photonView.RPC("SendSkillisOK", PhotonTargets.All);
        if (GameSkillIndex != -1)
        {
            _SkillBar.setChild(ObscuredPrefs.GetByteArray("GemList" + GameSkillIndex));
        }
        transform.parent.gameObject.SetActive(false);
    }

    private void onClick_NextBtn()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        // IndexOf returns -1 for the starting value -1, so the first press lands on the first
        // entry. With slots [0,2,4] and slot 4 chosen, (2+1)%3 = 0 wraps to slot 0. An empty list
        // leaves the index at -1.
        if (SkillIndexList.Count > 0) GameSkillIndex = SkillIndexList[(SkillIndexList.IndexOf(GameSkillIndex) + 1) % SkillIndexList.Count];
        StartCoroutine(NextbtnClick());
        // The texts are blanked at once and refilled only when GemRequest runs.
        for (int i = 0; i < GemText.Length; i++)
        {
            GemText[i].text = string.Empty;
        }
    }

    private void onClick_PrevBtn()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        // Max clamps a -1 from IndexOf to 0, and adding Count before subtracting 1 keeps the value
        // nonnegative. With [0,2,4], both the start state and slot 0 give (0+3-1)%3 = 2, which is
        // slot 4.
        if (SkillIndexList.Count > 0) GameSkillIndex = SkillIndexList[(Mathf.Max(SkillIndexList.IndexOf(GameSkillIndex), 0) + SkillIndexList.Count - 1) % SkillIndexList.Count];
        StartCoroutine(PrevbtnClick());
        for (int i = 0; i < GemText.Length; i++)
        {
            GemText[i].text = string.Empty;
        }
    }

    /// <summary>
    /// Waits one second for the switch to the chosen combination before gems are requested with
    /// the stored token.
    /// </summary>
    private IEnumerator NextbtnClick()
    {
        yield return new WaitForSeconds(1f);
        if (GameSkillIndex != -1)
        {
            DBManager.Manager.GetGems(GemRequest, ObscuredPrefs.GetString("token"));
            //USE TOKEN TO REQUEST GEM
        }
    }

    private IEnumerator PrevbtnClick()
    {
        yield return new WaitForSeconds(1f);
        if (GameSkillIndex != -1)
        {
            DBManager.Manager.GetGems(GemRequest, ObscuredPrefs.GetString("token"));
            //USE TOKEN TO REQUEST GEM
        }
    }

    /// <summary>
    /// The gem code at position i of the slot's array writes into GemText[i], so array positions
    /// and text fields line up. Codes 1 and 6 show c101, 2 and 7 show c102, 3 and 8 show c103, 4
    /// and 9 show b102, and 5 and 10 show b101; zero or any other code leaves that text blank.
    /// </summary>
    private void GemRequest(string request) {
        requestGemsInfo tmepInfo = JsonMapper.ToObject<requestGemsInfo>(request);
        Game_SkillBar.Manager.GemsJson = tmepInfo;
        for (int i = 0; i < ObscuredPrefs.GetByteArray("GemList" + GameSkillIndex).Length; i++)//寶石數量
        {
            if (ObscuredPrefs.GetByteArray("GemList" + GameSkillIndex)[i] != 0)
            {
                Debug.Log(ObscuredPrefs.GetByteArray("GemList" + GameSkillIndex)[i]);
                switch (ObscuredPrefs.GetByteArray("GemList" + GameSkillIndex)[i])
                {
                    case 1:
                    case 6:
                        GemText[i].text = tmepInfo.data.c101.ToString();
                        break;
                    case 2:
                    case 7:
                        GemText[i].text = tmepInfo.data.c102.ToString();
                        break;
                    case 3:
                    case 8:
                        GemText[i].text = tmepInfo.data.c103.ToString();
                        break;
                    case 4:
                    case 9:
                        GemText[i].text = tmepInfo.data.b102.ToString();
                        break;
                    case 5:
                    case 10:
                        GemText[i].text = tmepInfo.data.b101.ToString();
                        break;
                }
            }

        }
    }
}
