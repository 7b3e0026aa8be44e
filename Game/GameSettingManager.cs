/*
 * Connects the settings UI. Awake hooks two sliders, a tips toggle button and an options button to
 * their handlers. The slider handlers set the volume on the shared audio sources and save the
 * value in ObscuredPrefs. The tips button flips a stored flag and swaps its sprite, and the
 * options button opens the options panel.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameSettingManager : MonoBehaviour
{
    public GameObject optionUI;

    public Button _optionBtn;

    public Slider is_music;
    public Slider is_sound;

    public Button is_tipsbtn;

    public Sprite[] is_tips_sprite;

    private void Awake()
    {
        // The new value passed in is ignored, because each handler reads the slider again.
        is_music.onValueChanged.AddListener((a) =>
        {
            MusicValueChange();
        });
        is_sound.onValueChanged.AddListener((a) =>
        {
            AudioValueChange();
        });
        is_tipsbtn.onClick.AddListener(() =>
        {
            OnClick_isTips();
        });
        _optionBtn.onClick.AddListener(() =>
        {
            onClick_optionBtn();
        });
    }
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
    public void OnClick_isTips()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        ObscuredPrefs.SetBool("isTips", !ObscuredPrefs.GetBool("isTips"));
        // Reads back the flag it just wrote: false shows sprite 1 and true shows sprite 0, so the
        // array needs at least two entries.
        if(ObscuredPrefs.GetBool("isTips") == false)
        {
            is_tipsbtn.GetComponent<Image>().sprite = is_tips_sprite[1];
        }
        else
        {
            is_tipsbtn.GetComponent<Image>().sprite = is_tips_sprite[0];
        }
    }

    public void onClick_optionBtn()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        optionUI.SetActive(true);
    }
}
