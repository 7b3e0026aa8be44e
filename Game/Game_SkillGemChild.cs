/*
 * Holds one gem slot's kind and count. setInfo folds ids 1–10 into kinds 1–5, where an id and id+5
 * share a kind, and shows the count. UseGem takes one away and updates the label. For kinds 1 and
 * 2 it also reports the use through DBManager.gemDecr, using the player id read from
 * ObscuredPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Game_SkillGemChild : MonoBehaviour
{
    public GameObject Propused;
    public Text _NumText;

    [HideInInspector]
    public int GemChildIndex = 0;
    [HideInInspector]
    public int _GemCount;

    public void setInfo(byte GemNumber, int GemCount)
    {
        // A zero id changes nothing, leaving GemChildIndex and the count as they were.
        if (GemNumber != 0)
        {
            if (GemNumber == 1 || GemNumber == 6)
            {
                GemChildIndex = 1;
            }
            else if (GemNumber == 2 || GemNumber == 7)
            {
                GemChildIndex = 2;
            }
            else if (GemNumber == 3 || GemNumber == 8)
            {
                GemChildIndex = 3;
            }
            else if (GemNumber == 4 || GemNumber == 9)
            {
                GemChildIndex = 4;
            }
            else if (GemNumber == 5 || GemNumber == 10)
            {
                GemChildIndex = 5;
            }

            _NumText.text = GemCount.ToString();
            _GemCount = GemCount;
        }
    }

    public void UseGem()
    {
        _GemCount--;
        _NumText.text = _GemCount.ToString();

        if (GemChildIndex == 1)
        {
            // Kind 1 puts its 1 in the fifth numeric argument and kind 2 in the sixth; any other
            // kind only changes the local count and label.
            DBManager.Manager.gemDecr(GemRequest, CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("PlayerID"), 0, 0, 1, 0, 0);
        }
        else if (GemChildIndex == 2)
        {
            DBManager.Manager.gemDecr(GemRequest, CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("PlayerID"), 0, 0, 0, 1, 0);
        }
    }

    private void GemRequest(string request)
    {

    }

}
