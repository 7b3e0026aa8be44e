/*
 * One gem slot in a skill row. A gem dragged from a ListBox is dropped here and recorded as a byte
 * in the parent Skill_GemChild's list. Dragging out of a filled slot moves its icon onto the
 * shared GemOBJ and clears the slot, GemOBJ follows the pointer, and it is hidden when the drag
 * ends. A byte value of 0 marks an empty slot.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SkillGemItem : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public int GemIndex;

    public void OnDrop(PointerEventData eventData)
    {
        // The drop only counts if it comes from a ListBox that still has gems (_gemcount not 0).
        if (eventData.pointerDrag.GetComponent<ListBox>()!= null && eventData.pointerDrag.GetComponent<ListBox>()._gemcount != 0)
        {
            AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
            SkillManager.Manager.GemOBJ.SetActive(false);
            // The stored value is listBoxID+1, the same ItemIcon index Skill_GemChild.setInfo
            // uses. Index 0 stays free to mean an empty slot.
            gameObject.GetComponent<Image>().sprite = SkillManager.Manager.ItemIcon[eventData.pointerDrag.GetComponent<ListBox>().listBoxID + 1];
            gameObject.GetComponent<Image>().color = new Color(255, 255, 255, 255);
            gameObject.transform.parent.GetComponent<Skill_GemChild>().Skill_GemChild_list[GemIndex] = (byte)(eventData.pointerDrag.GetComponent<ListBox>().listBoxID + 1);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // While something is being dragged over a filled slot, its icon is made invisible, and it
        // is restored on exit below.
        if(gameObject.GetComponent<Image>().sprite != null && eventData.pointerDrag != null)
        {
            gameObject.GetComponent<Image>().color = new Color(255, 255, 255, 0);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (gameObject.GetComponent<Image>().sprite != null && eventData.pointerDrag != null)
        {
            gameObject.GetComponent<Image>().color = new Color(255, 255, 255, 255);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // For this handler, pointerDrag is the slot being dragged, so an empty slot never starts a
        // drag.
        if(eventData.pointerDrag.GetComponent<Image>().sprite != null)
        {
            SkillManager.Manager.GemOBJ.SetActive(true);
            SkillManager.Manager.GemOBJ.GetComponent<Image>().sprite = gameObject.GetComponent<Image>().sprite;
            gameObject.GetComponent<Image>().sprite = null;
            gameObject.GetComponent<Image>().color = new Color(255, 255, 255, 0);
            // The slot is cleared as the drag begins, so the gem leaves the row even when it is
            // not dropped anywhere.
            gameObject.transform.parent.GetComponent<Skill_GemChild>().Skill_GemChild_list[GemIndex] = 0;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (SkillManager.Manager.GemOBJ.activeSelf)
        {
            // On touch devices the first touch sets the position, and with no touches GemOBJ stays
            // where it was.
            if (ListPositionCtrl.Instance._isTouchingDevice)
            {
                if (Input.touchCount > 0)
                {
                    SkillManager.Manager.GemOBJ.transform.position = Input.GetTouch(0).position;                  
                }
            }
            else
            {
                SkillManager.Manager.GemOBJ.transform.position = Input.mousePosition;
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        SkillManager.Manager.GemOBJ.SetActive(false);
    }
}
