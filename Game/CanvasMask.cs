/*
 * On enable, resets Bg_img to StartColor, blocks clicks and waits for IsStart. Once IsStart is
 * set, PP is hidden, the image fades toward EndColor one step per frame, and the object then
 * disables itself.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CanvasMask : MonoBehaviour
{
    public Image Bg_img;
    public bool IsStart;
    public TextMeshProUGUI LoadingUI;
    public float duration = 5;
    public float smoothness = 0.01f;
    public Color StartColor = Color.black;
    public Color EndColor = Color.white;
    public GameObject PP;
    private float increment;
    private float progress;

    private void OnEnable()
    {
        progress = 0;
        Bg_img.color = StartColor;
        Bg_img.raycastTarget = true;
        // Steps count frames, not seconds: with the defaults 0.01 / 5 the step is 0.002, so about
        // 500 frames pass before progress exceeds 1.
        increment = smoothness / duration;
        StartCoroutine(DelayApha());
        StartCoroutine(LoadingGame());
    }

    private IEnumerator DelayApha()
    {
        yield return new WaitUntil(() => IsStart == true);
        yield return new WaitUntil(() => Apha() == true);
        // Clearing IsStart makes the next enable wait for a fresh start signal.
        IsStart = false;
        gameObject.SetActive(false);
    }

    private bool Apha()
    {
        Bg_img.color = Color.Lerp(StartColor, EndColor, progress);
        progress += increment;
        if (progress > 1f)
        {
            return true;
        }
        if(progress > 0.5f)
        {
            Bg_img.raycastTarget = false;
        }
        return false;
    }

    private IEnumerator LoadingGame()
    {
        yield return new WaitUntil(() => IsStart == true);
        PP.SetActive(false);
    }
}
