/*
 * Hides its object once its layer-0 animation state passes normalizedTime 1, one full playthrough.
 */
using UnityEngine;

public class YourTurn : MonoBehaviour {

	void Update ()
	{
        if (gameObject.activeSelf)
        {
            if (gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
