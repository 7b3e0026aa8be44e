/*
 * When enabled, calls DBManager.gemDecr for the stored PlayerID with one amount set to 1: the
 * first for double_index 1, the second for 2 and the fifth for 3. Any other value sends nothing.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class EndGemUse : MonoBehaviour {

    public int double_index;

    private void OnEnable()
    {
        if(double_index == 1)
        {
            DBManager.Manager.gemDecr(GemRequest, ObscuredPrefs.GetString("PlayerID"), 1, 0, 0, 0, 0);
        }
        else if (double_index == 2)
        {
            DBManager.Manager.gemDecr(GemRequest, ObscuredPrefs.GetString("PlayerID"), 0, 1, 0,0, 0);
        }
        else if (double_index == 3)
        {
            DBManager.Manager.gemDecr(GemRequest, ObscuredPrefs.GetString("PlayerID"), 0, 0, 0, 0, 1);
        }
    }


    void GemRequest(string request)
    {
    }
}
