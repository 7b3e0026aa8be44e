using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// When the pointer leaves this background, it turns off ListPositionCtrl's inSliding flag.
/// </summary>
public class SkillInSideBG : MonoBehaviour, IPointerExitHandler
{
    public void OnPointerExit(PointerEventData eventData)
    {
        ListPositionCtrl.Instance.inSliding = false;
    }
}
