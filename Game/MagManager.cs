/*
 * Coroutines that reveal a multiplier badge and gem objects in timed steps; callers start them
 * with StartCoroutine and pass in the badge object. Each one sets the Image on the badge's first
 * child from multiply_sprite, activates the badge and turns on entries of GemList. The two-step
 * and three-step versions wait 0.5 s between steps and restart the mutiply animation at each
 * sprite change, while the single-step versions wait 0.1 s first. Nothing here hides the gems
 * again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MagManager : MonoBehaviour {
	// --- 單一實例
	public static MagManager Manager = null;

    public GameObject[] GemList;
    public Sprite[] multiply_sprite;
	// ---

	void Awake()
	{
		// --- 單一實例
		if (Manager == null) Manager = this;
		else Destroy(this);
	}

    /// <summary>
    /// This uses sprites 0, 3 and 4 and all three gems, so multiply_sprite needs at least five
    /// entries and GemList at least three.
    /// </summary>
    public IEnumerator X12Function(GameObject multiply) {
        multiply.transform.GetChild(0).GetComponent<Image>().sprite = multiply_sprite[0];
        multiply.SetActive(true);
        GemList[0].SetActive(true);
        yield return new WaitForSeconds(0.5f);
        multiply.transform.GetChild(0).GetComponent<Image>().sprite = multiply_sprite[3];
        GemList[1].SetActive(true);
        // Layer -1 with normalized time 0 plays the first state of that name from its start, so
        // the animation replays even if it is already running.
        multiply.GetComponent<Animator>().Play("mutiply",-1,0);
        yield return new WaitForSeconds(0.5f);
        multiply.transform.GetChild(0).GetComponent<Image>().sprite = multiply_sprite[4];
        GemList[2].SetActive(true);
        multiply.GetComponent<Animator>().Play("mutiply", -1, 0);
    }

    /// <summary>
    /// This differs from X6FunctionMagicS only in the second gem it turns on: GemList[1] here and
    /// GemList[2] there.
    /// </summary>
    public IEnumerator X6FunctionBadge(GameObject multiply) {
        multiply.transform.GetChild(0).GetComponent<Image>().sprite = multiply_sprite[0];
        multiply.SetActive(true);
        GemList[0].SetActive(true);
        yield return new WaitForSeconds(0.5f);
        multiply.transform.GetChild(0).GetComponent<Image>().sprite = multiply_sprite[3];
        GemList[1].SetActive(true);
        multiply.GetComponent<Animator>().Play("mutiply", -1, 0);
    }

    public IEnumerator X6FunctionMagicS(GameObject multiply) {
        multiply.transform.GetChild(0).GetComponent<Image>().sprite = multiply_sprite[0];
        multiply.SetActive(true);
        GemList[0].SetActive(true);
        yield return new WaitForSeconds(0.5f);
        multiply.transform.GetChild(0).GetComponent<Image>().sprite = multiply_sprite[3];
        GemList[2].SetActive(true);
        multiply.GetComponent<Animator>().Play("mutiply", -1, 0);
    }

    /// <summary>
    /// Follows the same two steps as the X6 versions, but switches to sprite 2 and turns on gems 0
    /// and 2.
    /// </summary>
    public IEnumerator X4Function(GameObject multiply) {
        multiply.transform.GetChild(0).GetComponent<Image>().sprite = multiply_sprite[0];
        multiply.SetActive(true);
        GemList[0].SetActive(true);
        yield return new WaitForSeconds(0.5f);
        multiply.transform.GetChild(0).GetComponent<Image>().sprite = multiply_sprite[2];
        GemList[2].SetActive(true);
        multiply.GetComponent<Animator>().Play("mutiply", -1, 0);
    }

    public IEnumerator X3Function(GameObject multiply) {
        yield return new WaitForSeconds(0.1f);
        multiply.transform.GetChild(0).GetComponent<Image>().sprite = multiply_sprite[1];
        multiply.SetActive(true);
        GemList[1].SetActive(true);
    }

    /// <summary>
    /// X2FunctionBadge and X2FunctionMagicS differ only in turning on gem 0 or gem 2.
    /// </summary>
    public IEnumerator X2FunctionBadge(GameObject multiply) {
        yield return new WaitForSeconds(0.1f);
        multiply.transform.GetChild(0).GetComponent<Image>().sprite = multiply_sprite[0];
        multiply.SetActive(true);
        GemList[0].SetActive(true);
    }

    public IEnumerator X2FunctionMagicS(GameObject multiply) {
        yield return new WaitForSeconds(0.1f);
        multiply.transform.GetChild(0).GetComponent<Image>().sprite = multiply_sprite[0];
        multiply.SetActive(true);
        GemList[2].SetActive(true);
    }
}
