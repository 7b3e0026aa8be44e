/*
 * Holds one skill row's three gem bytes and shows matching icons from SkillManager.ItemIcon when a
 * saved list is applied.
 */
using UnityEngine;
using UnityEngine.UI;

public class Skill_GemChild : MonoBehaviour
{
    public Image[] Skill_img;
    public byte[] Skill_GemChild_list = null;

    void Awake()
    {
        // Every row starts with three empty (0) slots. setInfo needs a list of at most three
        // bytes, and at least that many Skill_img entries.
        Skill_GemChild_list = new byte[3];
    }

    public void setInfo(byte[] Gemlist)
    {
        for (int i = 0; i < Gemlist.Length; i++)
        {
            if (Gemlist[i] != 0)
            {
                Skill_GemChild_list[i] = Gemlist[i];
                Skill_img[i].sprite = SkillManager.Manager.ItemIcon[Gemlist[i]];
                // A non-zero byte is used directly as the ItemIcon index and makes the slot's
                // image visible.
                Skill_img[i].color = new Color(255, 255, 255, 255);
            }
        }
    }
}
