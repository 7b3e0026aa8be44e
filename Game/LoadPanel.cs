/*
 * Hides its own GameObject one second after it wakes, using a coroutine that waits and then
 * deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadPanel : MonoBehaviour
{
    private void Awake()
    {
        StartCoroutine(WaitClose());
    }

    IEnumerator WaitClose()
    {
        yield return new WaitForSeconds(1);
        this.gameObject.SetActive(false);
    }
}
