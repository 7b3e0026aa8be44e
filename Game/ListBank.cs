/*
 * Serves a fixed list of the numbers 1 to 10 as strings by index, plus its length, through a
 * static Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListBank : MonoBehaviour
{
    public static ListBank Instance;
    private int[] contents = {1, 2, 3, 4, 5, 6, 7, 8, 9, 10};

    // Use this for initialization

    void Awake()
    {
        // Each Awake overwrites Instance, so the last instance to wake wins.
        Instance = this;
    }

    public string getListContent (int index)
    {
        // index must be 0 to 9, or the array access throws IndexOutOfRangeException.
        return contents [index].ToString ();
    }

    public int getListLength ()
    {
        return contents.Length;
    }
}
