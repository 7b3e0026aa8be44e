/*
 * Waits for the splash animation to finish, holds for another second, then swaps the splash screen
 * for the server canvas.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Policy;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ServerUIManager : MonoBehaviour
{
    public GameObject _splashscreen;
    public GameObject ServerCanvas;

    private void Awake()
    {
        StartCoroutine(WaitAnim());
    }

    IEnumerator WaitAnim()
    {
        // normalizedTime above 1 means the current layer-0 state has played through once. If the
        // Animator is missing, GetComponent returns null and this check throws.
        yield return new WaitUntil(() => (_splashscreen.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1));
        yield return new WaitForSeconds(1);

        _splashscreen.SetActive(false);
        ServerCanvas.SetActive(true);
    }
}
