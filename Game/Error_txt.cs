/*
 * Hides its own object once its Text colour has fully faded out.
 */
using UnityEngine;
using UnityEngine.UI;

public class Error_txt : MonoBehaviour {

	void Update () {
		if (gameObject.GetComponent<Text>().color.a <= 0)
        {
            gameObject.SetActive(false);
        }
	}
}
