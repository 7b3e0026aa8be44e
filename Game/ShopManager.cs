/*
 * Builds the shop list after a short delay. It reads a JSON table from Resources, loads each
 * matching entry's images from local storage, and creates one ShopChild per entry. The back button
 * closes the parent panel, and the arrow buttons only play a click.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    public static ShopManager Manager = null;

    public GameObject ChildPrefab;
    public Transform Content;

    private byte[] info_byteArray;
    private byte[] gem_byteArray;
    private Texture2D info_texture;
    private Texture2D gem_texture;
    private Sprite InfoSprite;
    private Sprite GemSprite;
    private string downloadtxt;
    private string itme_name;

    public Button Back_btn;
    public Button Left_btn;
    public Button Right_btn;

    private void Awake()
    {
        if (Manager == null)
        {
            Manager = this;
        }
        else
        {
            // Only this component is destroyed on a duplicate; its buttons and the shop build are
            // left to the first.
            Destroy(this);
            return;
        }

        StartCoroutine(waitChild());

        Back_btn.onClick.AddListener(() => OnClick_BackBtn());
        Left_btn.onClick.AddListener(() => OnClick_LeftBtn());
        Right_btn.onClick.AddListener(() => OnClick_RightBtn());
    }

    public void OnClick_BackBtn()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
        transform.parent.gameObject.SetActive(false);
    }

    public void OnClick_LeftBtn()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
    }

    public void OnClick_RightBtn()
    {
        AudioManager.Manager.PlaySoundEffect("AUDIO_BTN_CLICK");
    }

    IEnumerator waitChild()
    {
        // The 0.4 second wait runs before the file images are read.
        yield return new WaitForSeconds(0.4f);

        downloadtxt = string.Empty;
        string jsonString = Resources.Load<TextAsset>("DownloadFile").text;

        if (!downloadtxt.Equals(jsonString))
        {
            // The table is read as an array of groups, and each group is an array of entries that
            // have a "name" field.
            JsonData dataTable = JsonMapper.ToObject(jsonString);

            for (int i = 0; i < dataTable.Count; i++)
            {
                for (int j = 0; j < dataTable[i].Count; j++)
                {
                    // Inside a group, entries are taken five at a time. Positions 0 to 3 are
                    // items, and position 4 holds their shared info image. For example, j=6 uses
                    // the info image at 9, and j=9 itself is skipped.
                    if (dataTable[i][j]["name"].ToString().Contains("SHOP") && j % 5 < 4)
                    {
                        // ReadAllBytes throws if the png for the named entry is missing from the
                        // download folder.
                        info_byteArray = File.ReadAllBytes(Application.persistentDataPath + "/download/" + dataTable[i][j / 5 * 5 + 4]["name"] + ".png");
                        info_texture = new Texture2D(648, 377);
                        // LoadImage replaces the placeholder size with the png's own dimensions,
                        // so the sprite rectangle below uses the real width and height.
                        info_texture.LoadImage(info_byteArray);             //圖片寬、高
                        // A pivot of (0,0) puts the sprite's origin at its bottom-left corner.
                        InfoSprite = Sprite.Create(info_texture, new Rect(0, 0, info_texture.width, info_texture.height), new Vector2(0, 0));

                        // New textures and sprites are made for each entry, so every child keeps
                        // its own images even though the fields are overwritten on the next pass.
                        gem_byteArray = File.ReadAllBytes(Application.persistentDataPath + "/download/" + dataTable[i][j]["name"] + ".png");
                        gem_texture = new Texture2D(610, 510);
                        gem_texture.LoadImage(gem_byteArray);              //圖片寬、高
                        GemSprite = Sprite.Create(gem_texture, new Rect(0, 0, gem_texture.width, gem_texture.height), new Vector2(0, 0));
                        // The product id is the entry's first value with five characters removed,
                        // lower-cased, and the character at index 4 dropped. For example,
                        // "ABCDEFGHIJ" becomes "fghij" and then "fghi". The value must keep at
                        // least five characters after the first removal, or Remove throws.
                        itme_name = $"{dataTable[i][j][0]}".Remove(0, 5).ToLower().Remove(4, 1);

                        ShopChild temp = Instantiate(ChildPrefab, Content).GetComponent<ShopChild>();
                        temp.setShopChild(itme_name, InfoSprite, GemSprite);
                    }
                }
            }
        }
    }
}
