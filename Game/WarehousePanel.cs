/*
 * Wires the back, left and right buttons in Awake. Back plays the click effect and hides the
 * parent object, so the panel's container is switched off rather than this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarehousePanel : MonoBehaviour
{
    public Button Back_btn;
    public Button Left_btn;
    public Button Right_btn;

    private void Awake()
    {
        Back_btn.onClick.AddListener(() =>
        {
            OnClick_BackBtn();
        });
        Left_btn.onClick.AddListener(() =>
        {
            OnClick_LeftBtn();
        });
        Right_btn.onClick.AddListener(() =>
        {
            OnClick_RightBtn();
        });
    }

    public void OnClick_BackBtn()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        // Hiding the parent also hides this panel along with its siblings.
        this.transform.parent.gameObject.SetActive(false);
    }

    public void OnClick_LeftBtn()
    {

    }
    public void OnClick_RightBtn()
    {

    }
}
