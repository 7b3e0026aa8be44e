/*
 * Holds fixed lists of card values: one starting list for each room type from 1 to 6, and one
 * shared list for the random pool. Both getters return the stored lists themselves, so any change
 * a caller makes stays for later calls. A RoomType outside 1 to 6 gets null.
 */
using System.Collections.Generic;
using UnityEngine;

//卡片類別要依劇本來擺設，要記得與內容對應~
//0為起手牌第一張、4為起手牌第五張、胡椒>=5
public class CardGroup : MonoBehaviour {
    public static CardGroup Instance;

    private List<int> StartGroup1 = new List<int> { 0, 1, 3, 4 };
    private List<int> StartGroup2 = new List<int> { 0, 1, 2, 3, 4 };
    private List<int> StartGroup3 = new List<int> { 0, 1, 2, 3, 4, 4 };
    private List<int> StartGroup4 = new List<int> { 0, 1, 2, 2, 3, 3, 4, 4 };
    private List<int> StartGroup5 = new List<int> { 0, 1, 2, 2, 3, 3, 4, 4, 4 };
    private List<int> StartGroup6 = new List<int> { 0, 1, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 4 };

    private List<int> RandomGroup = new List<int> {
        5, 5, 5,
        6, 6,
        7, 7, 7, 7, 7,
        8, 8, 8, 8,
        9, 9, 9, 9,
        10
    };

    /// <summary>
    /// Only the first instance becomes Instance; a later one removes just this component, not its
    /// GameObject.
    /// </summary>
    void Awake() {
        if (Instance == null)
            Instance = this;
        else
            Destroy(this);
    }

    public List<int> getRandomGroup() {
        return RandomGroup;
    }

    public List<int> getStartGroup(int RoomType) {
        switch (RoomType) {
            case 1: return StartGroup1;
            case 2: return StartGroup2;
            case 3: return StartGroup3;
            case 4: return StartGroup4;
            case 5: return StartGroup5;
            case 6: return StartGroup6;
            default: return null;
        }
    }
}
