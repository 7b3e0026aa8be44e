/*
 * Wires a room button to a caller's action and labels it with the seat count, which is the room
 * type plus two.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Events;

public class RoomItem : MonoBehaviour
{
    public Button Room_btn;
    public Text RoomTitle_txt;
    public int RoomType { get; private set; }

	public void SetBtn(UnityAction action, int _roomType)
    {
        // Listeners add up, so calling SetBtn twice on one item runs both actions per click.
        Room_btn.onClick.AddListener(() =>
        {
            action.Invoke();
        });
        RoomType = _roomType;
        RoomTitle_txt.text = (RoomType + 2) + " 人局";
    }
}
