/*
 * Settles the local player's score for one round when the game ends, shows it on this panel, and
 * reports it to the master client. EndingTheGame chooses which ThisPoint entry to set from the win
 * kind, whether the local player started the round, and the player's kind. It then starts
 * BillingScore and sends an "EndRecord" RPC carrying the saved player ID, a role code, the gem
 * list as JSON and a multiplied score. After a one-second wait, BillingScore multiplies each
 * non-zero ThisPoint entry by a factor set by gems 4, 5 and, for the witch entry only, 3. It adds
 * the results to TotalPoint, shows them, clears ThisPoint, and lets the master client reload the
 * scene while rounds remain. SelectAudio reads the same entries and gem flags to pick a music
 * level, so it must run before the entries are cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Panel shown at the end of a round; it reads and writes the shared GamePlayerScore.Instance and
/// GameManager.Instance singletons instead of holding its own score state.
/// </summary>
public class EndPanel : MonoBehaviour
{
    #region -- 變數宣告 --
    /// <summary>
    /// Set by the first EndPanel to run Awake; later instances do not replace it.
    /// </summary>
    public static EndPanel Instance;
    public Button Yes_btn;
    public Button No_btn;
    public Text GameTotal_text;
    /// <summary>
    /// Indexed by the integer value of ThisPointName and TotalPointName, so element i must belong
    /// to the score entry with that enum value; EndScore also writes ThisPoint_text[i] for every
    /// index of TotalPoint_text, so this array must be at least that long.
    /// </summary>
    public Text[] ThisPoint_text;
    /// <summary>
    /// One label per TotalPointName value, filled by EndScore with the running totals before this
    /// round's points are added.
    /// </summary>
    public Text[] TotalPoint_text;
    /// <summary>
    /// Shows each entry's score after multiplication; BillingScore writes only entries that are
    /// non-zero, so labels for zero entries keep whatever text they already had.
    /// </summary>
    public Text[] ThisTotal_text;

    int GameTotal;
    /// <summary>
    /// Sum of this round's multiplied points across all entries; reset to 0 at the start of
    /// BillingScore and shown in GameTotal_text after each entry is added.
    /// </summary>
    int GameTotalScore;
    #endregion

    #region -- 初始 --
    /// <summary>
    /// Registers the singleton, wires both buttons and marks the game as ended, so creating or
    /// enabling this panel is what moves GameManager into the EndGame status.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Destroy(this) removes only this component and takes effect later, so the rest of
            // Awake still runs for a duplicate: it still adds listeners and still sets the status.
            Destroy(this);
        }

        //按鈕監聽區
        Yes_btn.onClick.AddListener(() => 
        {
            onClick_Yesbtn();
        });
        No_btn.onClick.AddListener(() => 
        {
            onClick_Nobtn();
        });

        // GameManager.Instance must already exist when this panel wakes, or this line throws.
        GameManager.Instance.status = GameStatus.EndGame;
    }


    #endregion

    #region -- 方法區 --
    /// <summary> 回合結束並結算 </summary>
    public void EndingTheGame(int StartPlayerID, WinKind winKind)
    {
        //殺死女巫
        if (winKind == WinKind.KillWinWitch)
        {
            //自己是起始玩家
            if (PhotonNetwork.player.ID == StartPlayerID)
            {
                //自己是魔法師，不加分。
                if (GamePlayerScore.Instance.PlayerKind == GamePlayerKind.MagicServant)
                {
                    // Starting player who is a MagicServant: the Country entry is zeroed first, so
                    // the score sent below is always 0.
                    GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint] = 0;
                    StartCoroutine(BillingScore());
                    // EndRecord goes only to the master client with the player ID stored under
                    // "PlayerID" in ObscuredPrefs, a role code (2 here), the gem list as JSON and
                    // the score. The call runs in the same frame as StartCoroutine, and
                    // BillingScore does not clear ThisPoint until after its one-second wait, so
                    // ThisPoint still holds this round's values when read here.
                    GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 2, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]);

                }
                //自己是平民
                else
                {
                    // Starting player of any other kind receives 2 in the Allegations entry and
                    // reports role code 5 below.
                    GamePlayerScore.Instance.ThisPoint[ThisPointName.AllegationsThisPoint] = 2;
                    StartCoroutine(BillingScore());

                    //判斷是否有使用寶石。
                    if (GameManager.Instance.IsUseGem(4))
                    {
                        // Gems 4 and 5 together multiply the sum by 6, gem 4 alone by 2, gem 5
                        // alone by 3, neither by 1. For example, Allegations 2 plus a Country
                        // value of 1 gives 3, sent as 18 when both gems are used. Only these two
                        // entries are summed, although BillingScore multiplies every non-zero
                        // entry.
                        if (GameManager.Instance.IsUseGem(5))
                        {
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 5, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.AllegationsThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 6);
                        }
                        else
                        {
                            // Gem 4 without gem 5: factor 2, matching the X2 badge branch in
                            // BillingScore.
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 5, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.AllegationsThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 2);
                        }
                    }
                    else
                    {
                        // Without gem 4, gem 5 alone gives factor 3 and neither gem gives the
                        // plain sum.
                        if (GameManager.Instance.IsUseGem(5))
                        {
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 5, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.AllegationsThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 3);
                        }
                        else
                        {
                            // No gem multiplier: the reported value is the raw sum, for example 2
                            // + 0 = 2.
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 5, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), GamePlayerScore.Instance.ThisPoint[ThisPointName.AllegationsThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]);
                        }
                    }
                }
            }
            else
            {
                //自己是女巫
                if (GamePlayerScore.Instance.PlayerKind == GamePlayerKind.Witch)
                {
                    // Non-starting Witch when the witch was killed: Country is zeroed and 0 is
                    // reported with role code 1.
                    GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint] = 0;
                    StartCoroutine(BillingScore());
                    GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 1, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]);
                }
                else if (GamePlayerScore.Instance.PlayerKind == GamePlayerKind.MagicServant)
                {
                    // Non-starting MagicServant gets the same zero report, with role code 2.
                    GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint] = 0;
                    StartCoroutine(BillingScore());
                    GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 2, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]);
                }
                //自己是平民或獵人
                else
                {
                    // Every other non-starting kind gets 1 in the People entry and reports role
                    // code 3. It uses the same 6/2/3/1 factors as the starting-player branch, so
                    // People 1 with gem 5 only is sent as 3 if Country is 0.
                    GamePlayerScore.Instance.ThisPoint[ThisPointName.PeopleThisPoint] = 1;
                    StartCoroutine(BillingScore());
                    //判斷是否有使用寶石。
                    if (GameManager.Instance.IsUseGem(4))
                    {
                        if (GameManager.Instance.IsUseGem(5))
                        {
                            // Both gems: (People + Country) × 6, e.g. (1 + 0) × 6 = 6.
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 3, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.PeopleThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 6);
                        }
                        else
                        {
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 3, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.PeopleThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 2);
                        }
                    }
                    else
                    {
                        if (GameManager.Instance.IsUseGem(5))
                        {
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 3, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.PeopleThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 3);
                        }
                        else
                        {
                            // No gems: People plus Country unmultiplied.
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 3, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), GamePlayerScore.Instance.ThisPoint[ThisPointName.PeopleThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]);
                        }
                    }
                }
            }
        }

        //審判獲勝
        if (winKind == WinKind.JudgmentWin)
        {
            //自己是起始玩家
            if (PhotonNetwork.player.ID == StartPlayerID)
            {
                //自己是魔法師，不加分。
                if (GamePlayerScore.Instance.PlayerKind == GamePlayerKind.MagicServant)
                {
                    // Judgment win, starting MagicServant: same zero report with role code 2 as in
                    // the kill-witch case.
                    GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint] = 0;
                    StartCoroutine(BillingScore());
                    GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 2, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]);

                }
                //自己是平民
                else
                {
                    // Starting player of any other kind gets 3 in the Judgment entry and reports
                    // role code 4. For example, Judgment 3 plus Country 0 with gem 5 only is sent
                    // as 9.
                    GamePlayerScore.Instance.ThisPoint[ThisPointName.JudgmentThisPoint] = 3;
                    StartCoroutine(BillingScore());

                    //判斷是否有使用寶石。
                    if (GameManager.Instance.IsUseGem(4))
                    {
                        if (GameManager.Instance.IsUseGem(5))
                        {
                            // Both gems: (Judgment + Country) × 6, e.g. 3 × 6 = 18 when Country is
                            // 0.
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 4, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.JudgmentThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 6);
                        }
                        else
                        {
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 4, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.JudgmentThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 2);
                        }
                    }
                    else
                    {
                        if (GameManager.Instance.IsUseGem(5))
                        {
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 4, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.JudgmentThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 3);
                        }
                        else
                        {
                            // No gems: Judgment plus Country unmultiplied.
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 4, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), GamePlayerScore.Instance.ThisPoint[ThisPointName.JudgmentThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]);
                        }
                    }
                }
            }
            else
            {
                //自己是女巫
                if (GamePlayerScore.Instance.PlayerKind == GamePlayerKind.Witch)
                {
                    // Non-starting Witch in a judgment win: Country zeroed, 0 reported with role
                    // code 1.
                    GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint] = 0;
                    StartCoroutine(BillingScore());
                    GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 1, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]);

                }

                //自己是魔法師
                else if (GamePlayerScore.Instance.PlayerKind == GamePlayerKind.MagicServant)
                {
                    // Non-starting MagicServant: Country zeroed, 0 reported with role code 2.
                    GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint] = 0;
                    StartCoroutine(BillingScore());
                    GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 2, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]);
                }
                //自己是平民或獵人
                else
                {
                    // Other non-starting kinds get People = 1 and role code 3, as in the
                    // kill-witch branch.
                    GamePlayerScore.Instance.ThisPoint[ThisPointName.PeopleThisPoint] = 1;
                    StartCoroutine(BillingScore());
                    //判斷是否有使用寶石。
                    if (GameManager.Instance.IsUseGem(4))
                    {
                        if (GameManager.Instance.IsUseGem(5))
                        {
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 3, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.PeopleThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 6);
                        }
                        else
                        {
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 3, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.PeopleThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 2);
                        }
                    }
                    else
                    {
                        if (GameManager.Instance.IsUseGem(5))
                        {
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 3, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.PeopleThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 3);
                        }
                        else
                        {
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 3, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), GamePlayerScore.Instance.ThisPoint[ThisPointName.PeopleThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]);
                        }
                    }
                }
            }
        }

        // Witch win does not look at StartPlayerID; only the local player's kind decides the
        // branch. If winKind matches none of the three checked kinds, the method changes nothing
        // and sends nothing.
        if (winKind == WinKind.WitchWin)
        {
            //自己是女巫
            if (GamePlayerScore.Instance.PlayerKind == GamePlayerKind.Witch)
            {
                // Witch gets 2 in the Witch entry and reports role code 1. The reported value uses
                // only gems 4 and 5 (6/2/3/1), while BillingScore also applies gem 3 to the witch
                // entry.
                GamePlayerScore.Instance.ThisPoint[ThisPointName.WitchThisPoint] = 2;
                StartCoroutine(BillingScore());

                //判斷是否有使用寶石。
                if (GameManager.Instance.IsUseGem(4))
                {
                    if (GameManager.Instance.IsUseGem(5))
                    {
                        // Both gems: (Witch + Country) × 6, e.g. (2 + 0) × 6 = 12.
                        GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 1, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.WitchThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 6);
                    }
                    else
                    {
                        GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 1, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.WitchThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 2);
                    }
                }
                else
                {
                    if (GameManager.Instance.IsUseGem(5))
                    {
                        GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 1, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.WitchThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 3);
                    }
                    else
                    {
                        GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 1, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), GamePlayerScore.Instance.ThisPoint[ThisPointName.WitchThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]);
                    }
                }
            }
            //自己是魔法師
            else if (GamePlayerScore.Instance.PlayerKind == GamePlayerKind.MagicServant)
            {
                // MagicServant gets 1 in the Magic entry and reports role code 2. Gem 3 doubles
                // the 4/5 factor where those gems are used: 12 with gems 4, 5 and 3; 6 with 4 and
                // 5; 4 with 4 and 3; 2 with 4 only; 6 with 5 and 3; 3 with 5 only. For example,
                // Magic 1 plus Country 0 with all three gems is sent as 12.
                GamePlayerScore.Instance.ThisPoint[ThisPointName.MagicThisPoint] = 1;
                StartCoroutine(BillingScore());
                //判斷是否有使用寶石。
                if (GameManager.Instance.IsUseGem(4))
                {
                    if (GameManager.Instance.IsUseGem(5))
                    {
                        //如果有使用聖盃
                        if (GameManager.Instance.IsUseGem(3))
                        {
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 2, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.MagicThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 12);

                        }
                        else
                        {
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 2, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.MagicThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 6);

                        }
                    }
                    else
                    {
                        if (GameManager.Instance.IsUseGem(3))
                        {
                            // Gem 4 with gem 3 but no gem 5: factor 4.
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 2, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.MagicThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 4);
                        }
                        else
                        {
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 2, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.MagicThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 2);
                        }
                    }
                }
                else
                {
                    if (GameManager.Instance.IsUseGem(5))
                    {
                        //如果有使用聖盃
                        if (GameManager.Instance.IsUseGem(3))
                        {
                            // Gem 5 with gem 3 but no gem 4: factor 6, the same as gems 4 and 5
                            // without gem 3.
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 2, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.MagicThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 6);
                        }
                        else
                        {
                            GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 2, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), (GamePlayerScore.Instance.ThisPoint[ThisPointName.MagicThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]) * 3);
                        }
                    }
                    else
                    {
                        // With neither gem 4 nor gem 5, gem 3 is not checked and the plain sum is
                        // sent.
                        GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 2, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), GamePlayerScore.Instance.ThisPoint[ThisPointName.MagicThisPoint] + GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]);
                    }
                }

            }
            //自己是平民或獵人
            else
            {
                // Other kinds lose a witch win: Country is zeroed and 0 is reported with role code
                // 3.
                GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint] = 0;
                StartCoroutine(BillingScore());
                GameManager.Instance.photonView.RPC("EndRecord", PhotonTargets.MasterClient, ObscuredPrefs.GetString("PlayerID"), 3, JsonUtility.ToJson(GamePlayerScore.Instance._RecordGemList), GamePlayerScore.Instance.ThisPoint[ThisPointName.CountryThisPoint]);
            }
        }
    }


    /// <summary>
    /// Coroutine that animates and commits this round's points. It shows the old totals, waits one
    /// second, picks music, then for each non-zero ThisPoint entry shows the base and multiplied
    /// values, adds the multiplied value to GameTotalScore and TotalPoint, and zeroes the entry.
    /// The master client finally schedules a reload while rounds remain.
    /// </summary>
    IEnumerator BillingScore()
    {

        //總分寫入。
        GameTotalScore = 0;
        // Shows TotalPoint as it stands before this round and sets every ThisPoint label to 0
        // before the counted values appear.
        EndScore();
        // StartCoroutine runs the body only up to this yield in the caller's frame, which is why
        // EndingTheGame can read ThisPoint for its RPC right after starting the coroutine.
        yield return new WaitForSeconds(1f);


        // Has to run before the loop, because the loop zeroes each entry and SelectAudio only
        // considers non-zero entries.
        SelectAudio();

        // The loop index is cast to both ThisPointName and TotalPointName, so the two enums must
        // list their entries in the same order, and the text arrays must have a slot for every
        // index whose entry is non-zero.
        for (int i = 0; i < GamePlayerScore.Instance.ThisPoint.Count; i++)
        {
            // Entries that are zero are skipped entirely; no badge, label or total changes for
            // them.
            if (GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] != 0)
            {
                //女巫倍率免疫區+1
                if ((ThisPointName)i != ThisPointName.WitchThisPoint)
                {
                    //有吃寶石。
                    if (GameManager.Instance.IsUseGem(4))
                    {
                        //有吃龍。
                        if (GameManager.Instance.IsUseGem(5))
                        {
                            //播放六倍Effect
                            MagManager.Manager.StartCoroutine(MagManager.Manager.X6FunctionBadge(ThisPoint_text[i].transform.GetChild(0).gameObject));
                            //顯示六倍文字。
                            ThisTotal_text[i].text = "" + GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 6;
                            // The same multiplied value goes to the round total and to the
                            // persistent TotalPoint entry with the same index, so TotalPoint grows
                            // by the multiplied amount, not by the base. For example, a base of 2
                            // with both gems adds 12.
                            GameTotalScore += (GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 6);
                            GamePlayerScore.Instance.TotalPoint[(TotalPointName)i] += GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 6;
                            GameTotal_text.text = "" + GameTotalScore;
                        }
                        else//沒吃龍。
                        {
                            //播放兩倍Effect
                            MagManager.Manager.StartCoroutine(MagManager.Manager.X2FunctionBadge(ThisPoint_text[i].transform.GetChild(0).gameObject));
                            ThisTotal_text[i].text = "" + GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 2;
                            // Gem 4 without gem 5: factor 2, e.g. base 3 adds 6.
                            GameTotalScore += (GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 2);
                            GamePlayerScore.Instance.TotalPoint[(TotalPointName)i] += GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 2;
                            GameTotal_text.text = "" + GameTotalScore;
                        }
                    }
                    else //沒吃寶石。
                    {
                        //有吃龍。
                        if (GameManager.Instance.IsUseGem(5))
                        {
                            //播放三倍Effect
                            MagManager.Manager.StartCoroutine(MagManager.Manager.X3Function(ThisPoint_text[i].transform.GetChild(0).gameObject));
                            ThisTotal_text[i].text = "" + GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 3;
                            // Gem 5 without gem 4: factor 3, e.g. base 1 adds 3.
                            GameTotalScore += (GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 3);
                            GamePlayerScore.Instance.TotalPoint[(TotalPointName)i] += GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 3;
                            GameTotal_text.text = "" + GameTotalScore;
                        }
                        else
                        {
                            // No gems: the base value is counted unchanged and no badge effect is
                            // started.
                            ThisTotal_text[i].text = "" + GamePlayerScore.Instance.ThisPoint[(ThisPointName)i];
                            GameTotalScore += GamePlayerScore.Instance.ThisPoint[(ThisPointName)i];
                            GamePlayerScore.Instance.TotalPoint[(TotalPointName)i] += GamePlayerScore.Instance.ThisPoint[(ThisPointName)i];
                            GameTotal_text.text = "" + GameTotalScore;
                        }
                    }
                    // After counting, the label shows the unmultiplied base, and the entry is
                    // zeroed so a second run of BillingScore would not count it again.
                    ThisPoint_text[i].text = "" + GamePlayerScore.Instance.ThisPoint[(ThisPointName)i];
                    GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] = 0;
                }
                else //是女巫
                {
                    //有吃寶石。
                    if (GameManager.Instance.IsUseGem(4))
                    {
                        //有吃龍。
                        if (GameManager.Instance.IsUseGem(5))
                        {
                            //有吃聖盃
                            if (GameManager.Instance.IsUseGem(3))
                            {
                                //播放12倍Effect
                                MagManager.Manager.StartCoroutine(MagManager.Manager.X12Function(ThisPoint_text[i].transform.GetChild(0).gameObject));
                                // Witch entry with gems 4, 5 and 3: factor 12, e.g. a base of 2
                                // adds 24. The other witch cases are 6 for gems 4 and 5, 4 for
                                // gems 4 and 3, 2 for gem 4 alone, 6 for gems 5 and 3, 3 for gem 5
                                // alone, and 1 otherwise.
                                ThisTotal_text[i].text = "" + GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 12;
                                GameTotalScore += (GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 12);
                                GamePlayerScore.Instance.TotalPoint[(TotalPointName)i] += GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 12;
                                GameTotal_text.text = "" + GameTotalScore;
                            }
                            else
                            {
                                //播放6倍Effect
                                MagManager.Manager.StartCoroutine(MagManager.Manager.X6FunctionBadge(ThisPoint_text[i].transform.GetChild(0).gameObject));
                                ThisTotal_text[i].text = "" + GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 6;
                                GameTotalScore += (GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 6);
                                GamePlayerScore.Instance.TotalPoint[(TotalPointName)i] += GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 6;
                                GameTotal_text.text = "" + GameTotalScore;
                            }
                        }
                        else//沒吃龍。
                        {
                            // Gem 4 without gem 5: gem 3 raises the factor from 2 to 4.
                            if (GameManager.Instance.IsUseGem(3))
                            {
                                //播放四倍Effect
                                MagManager.Manager.StartCoroutine(MagManager.Manager.X4Function(ThisPoint_text[i].transform.GetChild(0).gameObject));
                                ThisTotal_text[i].text = "" + GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 4;
                                GameTotalScore += (GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 4);
                                GamePlayerScore.Instance.TotalPoint[(TotalPointName)i] += GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 4;
                                GameTotal_text.text = "" + GameTotalScore;
                            }
                            else
                            {
                                MagManager.Manager.StartCoroutine(MagManager.Manager.X2FunctionBadge(ThisPoint_text[i].transform.GetChild(0).gameObject));
                                ThisTotal_text[i].text = "" + GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 2;
                                GameTotalScore += (GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 2);
                                GamePlayerScore.Instance.TotalPoint[(TotalPointName)i] += GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 2;
                                GameTotal_text.text = "" + GameTotalScore;
                            }
                        }
                    }
                    else //沒吃寶石。
                    {
                        //有吃龍。
                        if (GameManager.Instance.IsUseGem(5))
                        {
                            // Gem 5 without gem 4: gem 3 raises the factor from 3 to 6, using the
                            // X6FunctionMagicS effect rather than the badge variant.
                            if (GameManager.Instance.IsUseGem(3))
                            {
                                //播放6倍Effect
                                MagManager.Manager.StartCoroutine(MagManager.Manager.X6FunctionMagicS(ThisPoint_text[i].transform.GetChild(0).gameObject));
                                ThisTotal_text[i].text = "" + GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 6;
                                GameTotalScore += (GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 6);
                                GamePlayerScore.Instance.TotalPoint[(TotalPointName)i] += GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 6;
                                GameTotal_text.text = "" + GameTotalScore;
                            }
                            else
                            {
                                //播放三倍Effect
                                MagManager.Manager.StartCoroutine(MagManager.Manager.X3Function(ThisPoint_text[i].transform.GetChild(0).gameObject));
                                ThisTotal_text[i].text = "" + GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 3;
                                GameTotalScore += (GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 3);
                                GamePlayerScore.Instance.TotalPoint[(TotalPointName)i] += GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] * 3;
                                GameTotal_text.text = "" + GameTotalScore;
                            }
                        }
                        else
                        {
                            // Neither gem 4 nor gem 5: gem 3 has no effect and the base is counted
                            // as is.
                            ThisTotal_text[i].text = "" + GamePlayerScore.Instance.ThisPoint[(ThisPointName)i];
                            GameTotalScore += GamePlayerScore.Instance.ThisPoint[(ThisPointName)i];
                            GamePlayerScore.Instance.TotalPoint[(TotalPointName)i] += GamePlayerScore.Instance.ThisPoint[(ThisPointName)i];
                            GameTotal_text.text = "" + GameTotalScore;
                        }
                    }
                    // Same finish as for the other entries: show the base, then clear it.
                    ThisPoint_text[i].text = "" + GamePlayerScore.Instance.ThisPoint[(ThisPointName)i];
                    GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] = 0;
                }
            }
        }

        //主機發者發起重新開始遊戲。
        if (GamePlayerScore.Instance.ThisGameTimes < (int)PhotonNetwork.room.CustomProperties["GameTimes"])
        {
            // Reached only while ThisGameTimes is below the room's "GameTimes" custom property,
            // which must be stored as an int because the unboxing cast throws otherwise. Only the
            // master client triggers the reload, so it is requested once for the room.
            if (PhotonNetwork.isMasterClient)
            {
                // Together with the earlier one-second wait, the reload comes about six seconds
                // after scoring starts, which leaves time for the count-up effects.
                yield return new WaitForSeconds(5f);
                // Sent to all players, the master included; when the round limit is reached,
                // nothing here continues the game, and the Yes or No buttons decide.
                GameManager.Instance.photonView.RPC("AllPlayerReloadScene", PhotonTargets.All);
            }
        }
    }

    /// <summary> 按下再來一局按鈕 </summary>
    public void onClick_Yesbtn()
    {
        //防止重覆按下
        Yes_btn.interactable = false;
        //清空本次遊戲次數。
        GamePlayerScore.Instance.ThisGameTimes = 0;
        // Clears the round counter and all scores before asking the master to keep playing, so the
        // next series starts from zero. The button is not re-enabled in this method, so this
        // instance sends the request at most once.
        GamePlayerScore.Instance.ZeroAllPoint();
        // The request goes only to the master client, which decides what happens next.
        GameManager.Instance.photonView.RPC("SendMasterKeepGame", PhotonTargets.MasterClient);
    }

    /// <summary> 按下體恤回到房間按鈕 </summary>
    public void onClick_Nobtn()
    {
        // Sent to every player including this one, so all clients leave together.
        GameManager.Instance.photonView.RPC("AllPlayerRemoveRoom", PhotonTargets.All);
    }

    /// <summary>
    /// Fills the total labels from TotalPoint and zeroes the per-round base labels; the loop bound
    /// is TotalPoint_text.Length, so ThisPoint_text must have at least as many elements.
    /// </summary>
    private void EndScore()
    {
        for (int i = 0; i < TotalPoint_text.Length; i++)
        {
            // TotalPoint is read here before BillingScore adds this round's points, so these
            // labels show the previous totals.
            TotalPoint_text[i].text = "" + GamePlayerScore.Instance.TotalPoint[(TotalPointName)i];
            ThisPoint_text[i].text = "" + 0;
        }
    }

    /// <summary>
    /// Chooses one music level for the whole result. Each non-zero entry suggests a level from the
    /// same gem rules as its multiplier, and index keeps the highest one seen. Non-witch entries
    /// give 2 for gems 4 and 5, 1 for either gem alone, and 0 otherwise. The witch entry gives 3
    /// for all three gems, 2 for any two of them that include 4 or 5, 1 for gem 4 or gem 5 alone,
    /// and 0 otherwise.
    /// </summary>
    private void SelectAudio()
    {
        // Starts at 0, which plays nothing; the `index <= n` checks below only ever raise it, so
        // the result is the maximum level across entries.
        int index = 0;
        for (int i = 0; i < GamePlayerScore.Instance.ThisPoint.Count; i++)
        {
            //這次分數不等於零的時候。就開始做動畫。
            if (GamePlayerScore.Instance.ThisPoint[(ThisPointName)i] != 0)
            {

                //審判跟女巫和國家
                if ((ThisPointName)i != ThisPointName.WitchThisPoint)
                {
                    // The gem flags are global, so every non-witch entry gives the same level;
                    // only the witch entry can raise it further.
                    if (GameManager.Instance.IsUseGem(4))
                    {
                        if (GameManager.Instance.IsUseGem(5))
                        {
                            // For example, gems 4, 5 and 3 with non-zero Country and Witch entries
                            // give level 2 from Country, then level 3 from the witch entry.
                            if (index <= 2)
                            {
                                //宣告音樂最高級別
                                index = 2;
                            }
                        }
                        else
                        {
                            if (index <= 1)
                            {
                                //宣告音樂等級一的檔案
                                index = 1;
                            }
                        }
                    }
                    else
                    {
                        if (GameManager.Instance.IsUseGem(5))
                        {
                            if (index <= 1)
                            {
                                //宣告音樂等級一的檔案
                                index = 1;
                            }
                        }
                        else
                        {
                            if (index <= 0)
                            {
                                // Level 0 never lowers an index already raised by an earlier
                                // entry.
                                index = 0;
                            }
                        }
                    }
                }
                //女巫
                else
                {
                    if (GameManager.Instance.IsUseGem(4))
                    {
                        if (GameManager.Instance.IsUseGem(5))
                        {
                            if (GameManager.Instance.IsUseGem(3))
                            {
                                // Highest level, reached only by the witch entry with all three
                                // gems, matching its factor of 12.
                                if (index <= 3)
                                {
                                    //宣告音樂最高級別
                                    index = 3;
                                }
                            }
                            else
                            {
                                if (index <= 2)
                                {
                                    //宣告音樂等級二的檔案
                                    index = 2;
                                }
                            }
                        }
                        else
                        {
                            // Gem 4 without gem 5: gem 3 lifts the witch level from 1 to 2,
                            // matching factors 2 and 4.
                            if (GameManager.Instance.IsUseGem(3))
                            {
                                if (index <= 2)
                                {
                                    //宣告音樂等級二的檔案
                                    index = 2;
                                }
                            }
                            else
                            {
                                if (index <= 1)
                                {
                                    //宣告音樂等級一的檔案
                                    index = 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (GameManager.Instance.IsUseGem(5))
                        {
                            // Gem 5 without gem 4: gem 3 lifts the level from 1 to 2, matching
                            // factors 3 and 6.
                            if (GameManager.Instance.IsUseGem(3))
                            {
                                if (index <= 2)
                                {
                                    //宣告音樂等級二的檔案
                                    index = 2;
                                }
                            }
                            else
                            {
                                if (index <= 1)
                                {
                                    //宣告音樂等級一的檔案
                                    index = 1;
                                }
                            }
                        }
                        else
                        {
                            // Neither gem 4 nor gem 5: level 0 whatever gem 3 is.
                            if (index <= 0)
                            {
                                index = 0;
                            }
                        }

                    }
                }
            }

        }

        // Plays one of three tracks through AudioManager.Manager; level 0 starts no track here.
        if (index == 1)
        {
            AudioManager.Manager.UseGmeLevel1();
        }
        else if (index == 2)
        {
            AudioManager.Manager.UseGmeLevel2();
        }
        else if (index == 3)
        {
            AudioManager.Manager.UseGmeLevel3();
        }
    }
    #endregion
}
