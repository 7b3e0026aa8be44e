/*
 * Shows the Panic choice as a row of card slots and tears it down after a pick. SetCardSprite
 * fills PanicCardList with the received type numbers and reveals one child slot per type.
 * CloseAllCard hides the slots, plays the fire animation on the picked one and empties both lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cardeffect_Panic : MonoBehaviour
{
    public static Cardeffect_Panic Instance;
    private List<GameObject> Card_aniList = new List<GameObject>();
    public List<int> TurnCards = new List<int>();
    public List<object> PanicCardList = new List<object>();
    public int PanicPlayerID;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    public void SetCardSprite(object[] SpriteArray)
    {
        StartCoroutine(WaitSprite(SpriteArray));
        PanicCardList.Clear();
        PanicCardList.AddRange(SpriteArray);
    }

    IEnumerator WaitSprite(object[] SpriteArray)
    {
        for (int i = 0; i < SpriteArray.Length; i++)
        {
            // Slots are children named Card_prefab0, Card_prefab1 and so on, and each type must be
            // a boxed int, as the casts require.
            Transform card = transform.Find("Card_prefab" + i);
            card.transform.Find("Content").GetComponent<SpriteRenderer>().sprite = DealController.Instance.CardSprite[(int)SpriteArray[i]];
            card.gameObject.SetActive(true);
            card.GetComponent<Card_Ani>().PlayerCardsNumber = i;
            card.GetComponent<Card_Ani>().GetCardSprite((int)SpriteArray[i]);
            // Card_aniList is emptied only in CloseAllCard, so each round must be closed before
            // the next SetCardSprite.
            Card_aniList.Add(card.gameObject);
            // Slots appear 0.6 s apart and colliders switch on only after the loop, so with four
            // types clicks start working 2.4 s after the call.
            yield return new WaitForSeconds(0.6f);
        }

        for (int i = 0; i < Card_aniList.Count; i++)
        {
            Card_aniList[i].GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    public void CloseAllCard(int CardNum)
    {
        // The coroutine reads Card_aniList[CardNum] before its first yield. That is why it starts
        // before the list is cleared below. The picked card stays up until its fire has played.
        StartCoroutine(Fire(CardNum));
        for (int i = 0; i < Card_aniList.Count; i++)
        {
            Card_aniList[i].GetComponent<BoxCollider2D>().enabled = false;
            if (i != CardNum) Card_aniList[i].SetActive(false);
        }
            Card_aniList.Clear();
        PanicCardList.Clear();
    }
    IEnumerator Fire(int CardNum)
    {
        Animator _CardAnim = Card_aniList[CardNum].GetComponent<Animator>();
        _CardAnim.SetTrigger("Fire");
        // Waits for the Animator to enter ACardFire, then until that state has played through once
        // with no transition pending, before hiding the card.
        yield return new WaitUntil(() => _CardAnim.GetCurrentAnimatorStateInfo(0).IsName("ACardFire") == true);
        yield return new WaitUntil(() => _CardAnim.GetCurrentAnimatorStateInfo(0).normalizedTime >1f && _CardAnim.IsInTransition(0)==false);
        _CardAnim.gameObject.SetActive(false);
    }


}
