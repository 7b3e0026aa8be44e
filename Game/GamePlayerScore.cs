/*
 * Keeps one player's score state in a singleton component. Awake registers the first instance and
 * fills two six-entry point tables with zeros, and ZeroAllPoint later clears those tables in
 * place. The other fields hold player identity and flags that outside code sets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class GamePlayerScore : MonoBehaviour
{
    public static GamePlayerScore Instance;

    [HideInInspector]
    public GamePlayerKind PlayerKind;

    [HideInInspector]
    public int ThisGameTimes;

    [HideInInspector]
    public bool IamMS;

    [HideInInspector]
    public string PlayerPlatform;

    [HideInInspector]
    public string Platform_ID;

    [HideInInspector]
    public int Player_equip;
    public RecordGemList _RecordGemList = new RecordGemList();

    public Dictionary<ThisPointName, int> ThisPoint = new Dictionary<ThisPointName, int>();
    public Dictionary<TotalPointName, int> TotalPoint = new Dictionary<TotalPointName, int>();

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A later copy removes only this component, but it still runs the filling loop below
            // on its own dictionaries.
            Destroy(this);
        }
        for (int i = 0; i < 6; i++)
        {
            ThisPoint.Add((ThisPointName)i, 0);
            TotalPoint.Add((TotalPointName)i, 0);
        }
    }
    public void ZeroAllPoint()
    {
        for (int i = 0; i < 6; i++)
        {
            // Uses the indexer instead of Add because Awake already created every key, and Add
            // would throw on a duplicate.
            ThisPoint[(ThisPointName)i] = 0;
            TotalPoint[(TotalPointName)i] = 0;
        }
    }
    public void SetPlayerIsMagicServant()
    {
        IamMS = true;
    }
}
