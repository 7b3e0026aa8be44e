/*
 * Builds the in-game gem bar. For each nonzero id in the list, setChild spawns that gem's prefab
 * under the slot with the same index, gives it its count from GemsJson and stores it in
 * GameSkillManager.UseGemList at that index. GemsJson has to be assigned before setChild runs.
 */
using UnityEngine;

public class Game_SkillBar : MonoBehaviour
{

    public static Game_SkillBar Manager = null;

    public Transform[] ChildPos;
    public GameObject[] GemPrefab;
    [HideInInspector]
    public requestGemsInfo GemsJson;

    int ChildIndex = 0;

    /// <summary>
    /// The first instance becomes Manager; a later duplicate destroys only its own component.
    /// </summary>
    void Awake()
    {
        if (Manager == null)
        {
            Manager = this;
        }
        else
        {
            Destroy(this);
        }
    }

    public void setChild(byte[] Gemlist)
    {
        for (int i = 0; i < Gemlist.Length; i++)
        {
            if (Gemlist[i] != 0)
            {
                // Ids start at 1, so the prefab index is the id minus one. Ids n and n+5 share a
                // count field: for example, id 7 uses GemPrefab[6] and c102.
                Game_SkillGemChild child = Instantiate(GemPrefab[Gemlist[i] - 1], ChildPos[i]).GetComponent<Game_SkillGemChild>();
                if (Gemlist[i] == 1 || Gemlist[i] == 6)
                {
                    child.setInfo(Gemlist[i], GemsJson.data.c101);
                }
                else if (Gemlist[i] == 2 || Gemlist[i] == 7)
                {
                    child.setInfo(Gemlist[i], GemsJson.data.c102);
                }
                else if (Gemlist[i] == 3 || Gemlist[i] == 8)
                {
                    child.setInfo(Gemlist[i], GemsJson.data.c103);
                }
                else if (Gemlist[i] == 4 || Gemlist[i] == 9)
                {
                    child.setInfo(Gemlist[i], GemsJson.data.b102);
                }
                else if (Gemlist[i] == 5 || Gemlist[i] == 10)
                {
                    child.setInfo(Gemlist[i], GemsJson.data.b101);
                }
                GameSkillManager.Manager.UseGemList[i] = child;
            }
        }
    }
}
