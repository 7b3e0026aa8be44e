/*
 * Drives the skill gem screen. On enable, each row's gem bytes are loaded from ObscuredPrefs under
 * "GemList" plus the row index, and leaving saves them back under the same keys. Which gem slots
 * are open depends on Player_equip. The unlock buttons play an animation before removing the black
 * cover.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SkillManager : MonoBehaviour
{
    public static SkillManager Manager = null;

    public bool isSideGem = false;
    public GameObject GemOBJ;
    public Button Leave_btn;
    public Button Left_btn;
    public Button Right_btn;
    /// <summary>
    /// The array order sets the save keys, so reordering rows would load lists saved under other
    /// rows' keys.
    /// </summary>
    public Skill_GemChild[] Skillchild;
    public Sprite[] ItemIcon;
    public Animator[] unLock_anim;
    public GameObject[] GemBlack;
    public GameObject[] LockProp;

    private void Awake()
    {
        if (Manager == null)
        {
            Manager = this;
        }
        else
        {
            Destroy(this);
        }

        Leave_btn.onClick.AddListener(() => onClick_Leave());
        Left_btn.onClick.AddListener(() => OnClick_LeftBtn());
        Right_btn.onClick.AddListener(() => OnClick_RightBtn());

        // An equip value of 4 opens the first slot, and 5 opens the first two. Any other value
        // leaves both covers and lock props showing.
        if (GamePlayerScore.Instance.Player_equip == 4)
        {
            GemBlack[0].SetActive(false);
            LockProp[0].SetActive(false);
        }
        else if (GamePlayerScore.Instance.Player_equip == 5)
        {
            GemBlack[0].SetActive(false);
            LockProp[0].SetActive(false);
            GemBlack[1].SetActive(false);
            LockProp[1].SetActive(false);
        }
    }

    private void OnEnable()
    {
        for (int i = 0; i < Skillchild.Length; i++)
        {
            // setInfo writes only non-zero bytes, so zeros in a saved list leave the row's slot as
            // it is.
            Skillchild[i].setInfo(ObscuredPrefs.GetByteArray("GemList" + i));
        }
    }

    public void onClick_Leave()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        // isSkill is cleared before the lists are saved and the panel closes.
        MainManager.Manager.isSkill = false;

        for (int i = 0; i < Skillchild.Length; i++)
        {
            // The lists are saved here, and reopening the panel reads them in OnEnable.
            ObscuredPrefs.SetByteArray("GemList" + i, Skillchild[i].Skill_GemChild_list);
        }

        transform.parent.gameObject.SetActive(false);
    }

    public void OnClick_LeftBtn()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
    }

    public void OnClick_RightBtn()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
    }

    public void onClick_GemunLockBtn1()
    {
        StartCoroutine(WaitAnim1());
    }

    public void onClick_GemunLockBtn2()
    {
        StartCoroutine(WaitAnim2());

    }

    /// <summary>
    /// The unlock sequence waits 0.5 s and then for the "unlock" state before checking
    /// normalizedTime. Without that, the previous state's time, which may already be past 1, could
    /// end the wait at once. Only the cover is hidden here, not the lock prop.
    /// </summary>
    IEnumerator WaitAnim1()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_UNLOCK");
        unLock_anim[0].SetTrigger("unlock");
        yield return new WaitForSeconds(0.5f);
        yield return new WaitUntil(() => (unLock_anim[0].GetCurrentAnimatorStateInfo(0).IsName("unlock") == true));
        yield return new WaitUntil(() => (unLock_anim[0].GetCurrentAnimatorStateInfo(0).normalizedTime > 1));
        unLock_anim[0].gameObject.SetActive(false);
        GemBlack[0].SetActive(false);
    }

    /// <summary>
    /// Same sequence as WaitAnim1, but for the second animator and cover.
    /// </summary>
    IEnumerator WaitAnim2()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_UNLOCK");
        unLock_anim[1].SetTrigger("unlock");
        yield return new WaitForSeconds(0.5f);
        yield return new WaitUntil(() => (unLock_anim[1].GetCurrentAnimatorStateInfo(0).IsName("unlock") == true));
        yield return new WaitUntil(() => (unLock_anim[1].GetCurrentAnimatorStateInfo(0).normalizedTime > 1));
        unLock_anim[1].gameObject.SetActive(false);
        GemBlack[1].SetActive(false);
    }
}
