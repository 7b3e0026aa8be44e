/*
 * Hides its object once its layer-0 animation has played past one full run.
 */
using UnityEngine;

public class WitchT_tips : MonoBehaviour
{
    void Update()
    {
        if (gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
        {
            gameObject.SetActive(false);
        }
    }
}
