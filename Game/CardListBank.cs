/*
 * Serves a fixed array of one to ten by index, as text, and its length, through a static instance
 * set on Awake.
 */
using UnityEngine;

public class CardListBank : MonoBehaviour {

	public static CardListBank Instance;

	void Awake ()
    {
        Instance = this;
	}

    int[] contents = new int[] {1,2,3,4,5,6,7,8,9,10};

    public string getListContent(int index)
    {
        return contents[index].ToString();
    }

    public int getListLength()
    {
        return contents.Length;
    }
}
