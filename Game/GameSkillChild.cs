/*
 * Shows each nonzero gem id in the list as that id's GameSkillManager icon in the slot with the
 * same index, at full color; zero entries leave their slot untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSkillChild : MonoBehaviour
{
    public Image[] Skill_img;

    public void setInfo(byte[] Gemlist)
    {
        for (int i = 0; i < Gemlist.Length; i++)
        {
            if (Gemlist[i] != 0)
            {
                Skill_img[i].sprite = GameSkillManager.Manager.ItemIcon[Gemlist[i]];
                Skill_img[i].color = new Color(255, 255, 255, 255);
                //賦予顏色值
            }
        }
    }
}
