/*
 * Keeps one shared instance with two AudioSources: one for background music and one for
 * overlapping sound effects. Clips are looked up by asset name in the two lists, and the level
 * methods chain effects with half-second coroutine delays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake. Other scripts reach the audio sources through it, so it is null
    /// until that Awake runs.
    /// </summary>
    public static AudioManager Manager = null;
    public AudioSource _backgroundMusic; //音源
    public AudioSource _audio;
    public List<AudioClip> Music_List = new List<AudioClip>();
    public List<AudioClip> Audio_List = new List<AudioClip>();
    private void Awake()
    {
        if (Manager == null)
        {
            Manager = this;
        }
        else
        {
            // A duplicate removes only this component, and its object is not kept across loads.
            Destroy(this);
            return;
        }
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Checks every clip in Music_List and assigns and plays each one whose name equals BGName.
    /// With duplicate names the last match ends up on the source, and no match leaves the current
    /// music untouched.
    /// </summary>
    public void ChangeBGMusic(string BGName)
    {
        foreach (var a in Music_List)
        {
            if (a.name == BGName)
            {
                _backgroundMusic.clip = a;
                _backgroundMusic.Play();
            }
        }
    }

    public void PlaySoundEffect(string soundName)
    {
        foreach (var a in Audio_List)
        {
            if (a.name == soundName)
            {
                // PlayOneShot lets effects overlap on one source, so every matching clip plays and
                // an unknown name plays nothing.
                _audio.PlayOneShot(a);
            }
        }
    }


    #region 遊戲中音效
    public void UseGmeLevel1()
    {
        PlaySoundEffect("AUDIO_POINTS_EFFECT_2");
    }

    public void UseGmeLevel2()
    {
        StartCoroutine(playAudio2());
    }

    /// <summary>
    /// Plays two effects 0.5 seconds apart: effect 2 at 0s, then effect 6 at 0.5s.
    /// </summary>
    IEnumerator playAudio2()
    {
        PlaySoundEffect("AUDIO_POINTS_EFFECT_2");
        yield return new WaitForSeconds(0.5f);
        PlaySoundEffect("AUDIO_POINTS_EFFECT_6");
    }

    public void UseGmeLevel3()
    {
        StartCoroutine(playAudio3());
    }

    IEnumerator playAudio3()
    {
        PlaySoundEffect("AUDIO_POINTS_EFFECT_2");
        yield return new WaitForSeconds(0.5f);
        PlaySoundEffect("AUDIO_POINTS_EFFECT_6");
        yield return new WaitForSeconds(0.5f);
        PlaySoundEffect("AUDIO_POINTS_EFFECT_12");
    }
    #endregion

}
