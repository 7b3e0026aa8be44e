/*
 * Waits each frame until the login manager reports a login, then loads the MainUI scene, starting
 * the wait on Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading : MonoBehaviour {
    void Start()
    {
        StartCoroutine(LoadLevelWithBar());
    }

    IEnumerator LoadLevelWithBar()
    {
        yield return new WaitUntil(delegate() { return LoginManager.Manager.IsLogin == true; });
        SceneManager.LoadScene("MainUI");
    }
}
