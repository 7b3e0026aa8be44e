/*
 * Writes one ranking row's three labels. A null rank skips the rank label, so that text stays as
 * it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankItem : MonoBehaviour
{
    public Text RankNum_txt;
    public Text RankPlayerName_txt;
    public Text RankWinNum_txt;

    public void SetInfo(string ranknum, string rankplayername, string rankwinnum)
    {
        if (ranknum != null)
        {
            RankNum_txt.text = ranknum;
        }

        RankPlayerName_txt.text = rankplayername;
        RankWinNum_txt.text = rankwinnum;
    }
}
