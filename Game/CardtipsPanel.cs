/*
 * Hides the card tip bar whenever this element receives a pointer click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class CardtipsPanel : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        Cardtips.instance.tipsBar.SetActive(false);
    }
}
