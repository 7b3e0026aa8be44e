/*
 * When the pointer enters this object, it turns off ListPositionCtrl's inSliding flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SkillGemObj : MonoBehaviour, IPointerEnterHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
        ListPositionCtrl.Instance.inSliding = false;
    }
}
