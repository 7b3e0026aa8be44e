/*
 * Shows the whisper card effect on screen. SetCardSprite deals one card for each entry of a
 * boxed-int array into the child slots Card_prefab0, Card_prefab1 and so on, then lines the cards
 * up to be clicked. CloseAllCard takes the picked index, burns that card, hides the rest and shows
 * a wait count. EndSetting later clears the wait text and the dark overlay. Card_aniList holds the
 * dealt cards between these calls, and CloseAllCard empties it so the next deal indexes it from 0
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Cardeffect_Whisper : MonoBehaviour {
    public static Cardeffect_Whisper Instance;
    [HideInInspector]
    public List<GameObject> Card_aniList = new List<GameObject>();
    public Transform WhisperStartTrans;
    public GameObject BG_img;
    public GameObject Black;
    public GameObject Wait_txt;
    public int Whisper_PlayerID;
    public int Whisper_LosePlayerID;

    void Awake() {
        if (Instance == null)
            Instance = this; 
        else           
            Destroy(this);
    }

    public void SetCardSprite(object[] SpriteArray) {
        StartCoroutine(WaitSprite(SpriteArray));
    }

    /// <summary>
    /// If the card info view is showing, this waits until its animation is 95% through. Each entry
    /// must be a boxed int, and it selects both the back texture from DealController.CardSprite and
    /// the card's sprite.
    /// </summary>
    IEnumerator WaitSprite(object[] SpriteArray) {
        if (ShowCardInfo.Instance.gameObject.activeSelf)
            yield return new WaitUntil(() => ShowCardInfo.Instance.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f);
        AudioManager.Manager.PlaySoundEffect("AUDIO_RUMOR");
        BG_img.SetActive(true);
        Black.SetActive(true);
        for (int i = 0; i < SpriteArray.Length; i++) {
            Transform card = transform.Find("Card_prefab" + i);
            card.GetChild(0).GetComponent<SpriteRenderer>().material.SetTexture("_BackMainTex", DealController.Instance.CardSprite[(int)SpriteArray[i]].texture);
            card.gameObject.SetActive(true);
            card.GetComponent<Card_Ani>().PlayerCardsNumber = i;
            card.GetComponent<Card_Ani>().GetCardSprite((int)SpriteArray[i]);
            Card_aniList.Add(card.gameObject);
            yield return new WaitForSeconds(0.6f);
            // Indexing by i works only if the list was empty when the deal began; a card becomes
            // showable only after its 0.6 s pause.
            Card_aniList[i].GetComponent<Card_Ani>().itsCanShow = true;
        }
        // Colliders are switched on only here, after every card is dealt. Card i slides 1.3·i
        // units left of WhisperStartTrans, so the third card (i = 2) ends 2.6 units left.
        for (int i = 0; i < Card_aniList.Count; i++) {
            Card_aniList[i].GetComponent<BoxCollider2D>().enabled = true;
            iTween.MoveTo(Card_aniList[i].gameObject, WhisperStartTrans.localPosition + Vector3.left * i * 1.3f, 1f);
            yield return new WaitForSeconds(0.6f);
        }
    }

    public void CloseAllCard(int CardNum) {
        // Fire reads Card_aniList synchronously up to its first yield, so it has to start before
        // the list is cleared. The picked card stays up until its fire has played.
        StartCoroutine(Fire(CardNum));
        for (int a = 0; a < Card_aniList.Count; a++) {
            Card_aniList[a].GetComponent<BoxCollider2D>().enabled = false;
            if (a != CardNum) Card_aniList[a].SetActive(false);
        }
        BG_img.SetActive(false);
        Wait_txt.SetActive(true);
        Wait_txt.GetComponent<TextMeshPro>().text = "等待其餘玩家 " + GameManager.Instance.WhisperSum + "/" + PhotonNetwork.room.MaxPlayers + "...";
        Card_aniList.Clear();
    }

    IEnumerator Fire(int CardNum) {
        var _CardAnim = Card_aniList[CardNum].GetComponent<Animator>();
        _CardAnim.GetComponent<Animator>().Play("ACardFire");
        // Waits for the fire clip to pass its end and for any blend to finish before it hides the
        // card.
        yield return new WaitUntil(() => _CardAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f && !_CardAnim.IsInTransition(0));
        _CardAnim.gameObject.SetActive(false);
    }

    public void setWhisperLosePlayerID(int LosePlayerID) {
        Whisper_LosePlayerID = LosePlayerID; 
    }

    /// <summary>
    /// Stops further clicks without hiding or removing any card.
    /// </summary>
    public void CloseAllCardsCollider() {
        for (int a = 0; a < Card_aniList.Count; a++) {
            Card_aniList[a].GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    public void EndSetting() {
        Wait_txt.GetComponent<TextMeshPro>().text = string.Empty;
        Wait_txt.SetActive(false);
        Black.SetActive(false);
    }
}
