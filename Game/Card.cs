/*
 * Handles dragging and clicking of a hand card. A drag counts in two cases. In the first, it is
 * the local player's turn and the card is playable, meaning card_s is not gray and drop_card is
 * set. In the second, a Panic, DevilsDeal or Judgment marker child is active, or the temptation
 * marker is active on a drop_card. While dragged, the card follows the pointer and sits in
 * MyCard.Instance.DragCard. On release it tweens back unless a FireCard or FireCards has been set.
 * A click shows its tip when the isTips preference is true.
 */
using Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Card : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
    [HideInInspector]
    public bool ShowCard = true;//正反面用
    public Animator _CardAnim;
    public Image card_b;
    public Image card_s;
    [HideInInspector]
    public int MyCardNumber;
    [HideInInspector]
    public CardType cardType;
    public bool drop_card;
    [HideInInspector]
    public bool ThisCardisCover;
    /// <summary>
    /// The position captured at drag start; every snap-back tweens to it over one second.
    /// </summary>
    private Vector3 startVector3;

    public void SetCardInfo(int Number, CardType _cardType)
    {
        MyCardNumber = Number;
        cardType = _cardType;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        Cardtips.instance.tipsBar.SetActive(false);
        // Captured before any check, so even a drag that fails every condition has a return point;
        // the later assignments store the same value.
        startVector3 = gameObject.transform.position;
        if (GameManager.Instance.NowPlayer == PhotonNetwork.player.ID && gameObject.GetComponent<Card>().card_s.color != Color.gray && gameObject.GetComponent<Card>().drop_card)
        {
            GameManager.Instance.ShowCardUI.SetActive(true);
            MyCard.Instance.DragCard = GetComponent<Card>();
            startVector3 = gameObject.transform.position;
        }
        // Transform.Find returns null when no child has that name, so each card needs children
        // named Panic, DevilsDeal, Judgment and temptation or this line throws.
        if (gameObject.transform.Find("Panic").gameObject.activeSelf || gameObject.transform.Find("DevilsDeal").gameObject.activeSelf || gameObject.transform.Find("Judgment").gameObject.activeSelf)
        {
            MyCard.Instance.DragCard = GetComponent<Card>();
            startVector3 = gameObject.transform.position;
        }
        else if (gameObject.transform.Find("temptation").gameObject.activeSelf && drop_card)
        {
            MyCard.Instance.DragCard = GetComponent<Card>();
            startVector3 = gameObject.transform.position;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (GameManager.Instance.NowPlayer == PhotonNetwork.player.ID && gameObject.GetComponent<Card>().card_s.color != Color.gray && gameObject.GetComponent<Card>().drop_card)
        {
            // A z of 100 places the card 100 units in front of the main camera, so it tracks the
            // pointer on that plane.
            Vector3 vector = eventData.position;
            vector.z = 100f;
            transform.position = Camera.main.ScreenToWorldPoint(vector);
        }
        if (gameObject.transform.Find("Panic").gameObject.activeSelf || gameObject.transform.Find("DevilsDeal").gameObject.activeSelf || gameObject.transform.Find("Judgment").gameObject.activeSelf)
        {
            Vector3 vector = eventData.position;
            vector.z = 100f;
            transform.position = Camera.main.ScreenToWorldPoint(vector);
        }
        else if (gameObject.transform.Find("temptation").gameObject.activeSelf && drop_card)
        {
            Vector3 vector = eventData.position;
            vector.z = 100f;
            transform.position = Camera.main.ScreenToWorldPoint(vector);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Hidden on every release, before any condition, so ShowCardUI and the tip bar close even
        // when the drag was not allowed.
        GameManager.Instance.ShowCardUI.SetActive(false);
        Cardtips.instance.tipsBar.SetActive(false);
        if (GameManager.Instance.NowPlayer == PhotonNetwork.player.ID && gameObject.GetComponent<Card>().card_s.color != Color.gray && gameObject.GetComponent<Card>().drop_card)
        {
            // While the DevilsDeal or Panic box is open, the card returns only if neither that
            // box's FireCard nor ShowCardPanel's FireCards is set.
            if (GameManager.Instance.DevilsDealBoxUI.activeSelf)
            {
                if (DevilsDealBox.Instance.FireCard == null && ShowCardPanel.Instance.FireCards == null)
                {
                    iTween.MoveTo(gameObject, startVector3, 1f);
                }
            }
            else if (GameManager.Instance.PanicUI.activeSelf)
            {
                if (PlayerCardBox.Instance.FireCard == null && ShowCardPanel.Instance.FireCards == null)
                {
                    iTween.MoveTo(gameObject, startVector3, 1f);
                }
            }
            else
            {
                // Outside those boxes, two independent checks can each start the return tween:
                // CanShowCards being false, or no FireCards with SelectPlayer at 0.
                if (!GameManager.Instance.CanShowCards)
                    iTween.MoveTo(gameObject, startVector3, 1f);

                if (ShowCardPanel.Instance.FireCards == null)
                {
                    if (RotateBGCam.Instance.SelectPlayer == 0)
                    {
                        Debug.Log("Here Run!");
                        iTween.MoveTo(gameObject, startVector3, 1f);
                        // pointerDrag is the dragged object; if that card is covered, its
                        // temptation marker is shown again as it is sent back.
                        if (eventData.pointerDrag.GetComponent<Card>().ThisCardisCover)
                            eventData.pointerDrag.transform.Find("temptation").gameObject.SetActive(true);
                    }
                }
            }
            MyCard.Instance.DragCard = null;
        }
        // Marker drags are checked separately and can run after the turn branch above for the same
        // card; DragCard is cleared here before the box checks.
        if (gameObject.transform.Find("Panic").gameObject.activeSelf || gameObject.transform.Find("DevilsDeal").gameObject.activeSelf || gameObject.transform.Find("Judgment").gameObject.activeSelf)
        {
            MyCard.Instance.DragCard = null;
            if (GameManager.Instance.DevilsDealBoxUI.activeSelf)
            {
                if (DevilsDealBox.Instance.FireCard == null && ShowCardPanel.Instance.FireCards == null)
                {
                    iTween.MoveTo(gameObject, startVector3, 1f);
                }
            }
            else if (GameManager.Instance.PanicUI.activeSelf)
            {
                if (PlayerCardBox.Instance.FireCard == null && ShowCardPanel.Instance.FireCards == null)
                {
                    iTween.MoveTo(gameObject, startVector3, 1f);
                }
            }
        }
        else if (gameObject.transform.Find("temptation").gameObject.activeSelf && drop_card)
        {
            // A temptation-marked card returns under the Panic box rule, and otherwise only when
            // SelectPlayer is 0.
            if (GameManager.Instance.PanicUI.activeSelf)
            {
                if (PlayerCardBox.Instance.FireCard == null && ShowCardPanel.Instance.FireCards == null)
                {
                    iTween.MoveTo(gameObject, startVector3, 1f);
                }
            }
            else
            {
                if (RotateBGCam.Instance.SelectPlayer == 0)
                    iTween.MoveTo(gameObject, startVector3, 1f);
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The preference is read through the anti-cheat ObscuredPrefs store; the tip uses the type
        // and number held by the Card on pointerDrag.
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("isTips") == true)
        {
            Cardtips.instance.ShowCardtips(eventData.pointerDrag.GetComponent<Card>().cardType, eventData.pointerDrag.GetComponent<Card>().MyCardNumber);
        }
    }
}
