/*
 * Fills a ranking table from a server reply. The player's own row comes first, the ranked entries
 * follow, and any rows left over are blanked.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankBase : MonoBehaviour
{
    /// <summary>
    /// Rows are collected in hierarchy order, including inactive ones, so element 0 is the player's
    /// own row and elements 1 onward are the list rows.
    /// </summary>
    protected RankItem[] _rankItem;

    private void Awake()
    {
        _rankItem = GetComponentsInChildren<RankItem>(true);
    }

    public void UpdateRankinfo(RankrequestInfo newRankInfo)
    {
        Debug.Log(newRankInfo.data);
        // The table must have at least one row more than the reply has entries; otherwise the
        // indexing below runs out of range.
        _rankItem[0].SetInfo(newRankInfo.data.me.rank, PhotonNetwork.player.NickName, newRankInfo.data.me.score.ToString());

        for (int i = 0; i < newRankInfo.data.rank.Length; i++)
        {
            // A null rank leaves each row's existing rank text as it is. For example, three
            // entries fill rows 1 to 3 with names and scores only.
            _rankItem[i + 1].SetInfo(null, newRankInfo.data.rank[i].name, newRankInfo.data.rank[i].score.ToString());
        }
        // Rows after the list are emptied, so a shorter table keeps none of the previous one's.
        for (int i = newRankInfo.data.rank.Length + 1; i < _rankItem.Length; i++)
        {
            _rankItem[i].SetInfo(null, "", "");
        }
    }
}
