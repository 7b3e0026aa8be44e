/*
 * Fires the Animator's "close" trigger when created, then hides the object once its Text alpha
 * reaches exactly zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTips : MonoBehaviour
{
    private void Awake()
    {
        gameObject.GetComponent<Animator>().SetTrigger("close");
    }
    private void Update()
    {
        if(gameObject.GetComponent<Text>().color.a == 0)
        {
            gameObject.SetActive(false);
        }
    }
}
