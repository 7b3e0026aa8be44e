/*
 * Shows a hand for the witch temptation effect across four fixed slots, Card_prefab0 to
 * Card_prefab3. FlipCard fills one slot for each boxed-int entry and plays a fire animation on
 * each slot left over. It then moves the filled cards into a row and flips them. Whether a card
 * may be shown depends on its type and on the hand size. CloseAllCard hides all four slots, puts
 * them back at their resting spots and empties Card_aniList for the next call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cardeffect_WitchT : MonoBehaviour {
    public static Cardeffect_WitchT Instance;
    [HideInInspector]
    public List<GameObject> Card_aniList = new List<GameObject>();
    public GameObject WitchT_tips;
    public Transform WhisperStartTrans;
    public GameObject BG_img;
    public Animator WitchPAnim;
    private float xOffset;
    public int WitchT_PlayerID;

    void Awake() {
        if (Instance == null)
            Instance = this; 
        else           
            Destroy(this);
    }

    public void FlipCard(object[] SpriteArray) {
        StartCoroutine(WaitSprite(SpriteArray));
    }

    IEnumerator WaitSprite(object[] SpriteArray) {
        BG_img.SetActive(true);
        // Only four slots exist, so entries past the fourth are never shown. With two cards, slots
        // 0 and 1 are filled and slots 2 and 3 burn, 0.3 s apart.
        for (var i = 0; i <= 3; i++) {
            if (i < SpriteArray.Length) {
                Transform card = transform.Find("Card_prefab" + i);
                card.GetChild(0).GetComponent<SpriteRenderer>().material.SetTexture("_BackMainTex", DealController.Instance.CardSprite[(int)SpriteArray[i]].texture);
                card.gameObject.SetActive(true);
                card.GetComponent<Card_Ani>().PlayerCardsNumber = i;
                card.GetComponent<Card_Ani>().GetCardSprite((int)SpriteArray[i]);
                card.GetComponent<Card_Ani>().itsCanShow = false;
                Card_aniList.Add(card.gameObject);
                // The witch stays hidden and is marked as the only card when it is alone. An
                // accusation card becomes showable only in a hand of at most two. Any other card
                // is showable.
                switch ((CardType)Card_aniList[i].GetComponent<Card_Ani>().GetCardType()) {
                    case CardType.Witch: {
                            if (SpriteArray.Length == 1) {
                                card.GetComponent<Card_Ani>().itsCanShow = false;
                                card.GetComponent<Card_Ani>().itsOnlyOne = true;
                            } break;
                        }
                    case CardType.Allegations: {
                            if (SpriteArray.Length <= 2) {
                                card.GetComponent<Card_Ani>().itsCanShow = true;
                            } break;
                        }
                    default: {
                            Card_aniList[i].GetComponent<Card_Ani>().itsCanShow = true;
                            break;
                        }
                }
                yield return new WaitForSeconds(0.3f);
            }
            else {
                Transform card = transform.Find("Card_prefab" + i);
                card.gameObject.SetActive(true);
                card.GetComponent<Animator>().SetTrigger("Fire");
                yield return new WaitForSeconds(0.3f);
            }
        }
        for (var i = 0; i < Card_aniList.Count; i++) {
            if (i < SpriteArray.Length) {
                iTween.MoveTo(Card_aniList[i].gameObject, WhisperStartTrans.localPosition + Vector3.left * i * 1.3f, 1f);
                Card_aniList[i].GetComponent<Card_Ani>().StartFlip(Card_aniList[i].gameObject);
                yield return new WaitForSeconds(0.6f);
            }
        }
    }

    public void CloseAllCard(int CardNum) {
        for (int a = 0; a <= 3; a++) {
            Transform card = transform.Find("Card_prefab" + a);
            // Resting x moves 1.5 further left for each slot, starting from -4.27, so slot 2 goes
            // to -7.27.
            card.localPosition = new Vector3(-4.27f - a * 1.5f,-0.5f, -50);
            card.gameObject.SetActive(false);
        }
        BG_img.SetActive(false);
        Card_aniList.Clear();
    }
}
