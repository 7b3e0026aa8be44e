/*
 * Activates each child in hierarchy order, one every 0.03 seconds, when the object starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CandlefireManager : MonoBehaviour
{
    IEnumerator Start()
    {
        foreach(Transform child in transform)
        {
            child.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.03f);
        }
    }
}
