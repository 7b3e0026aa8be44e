/*
 * Scrolls the skill list sideways while the viewport is dragged. Each drag event shifts it by the
 * mouse X axis times 30; for example, an axis value of 0.5 moves it 15 units.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SkillViewport : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public GameObject SkillContent;
    private float mx;

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
        mx = Input.GetAxis("Mouse X");
        SkillContent.transform.localPosition += new Vector3(mx * 30, 0, 0);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }
}
