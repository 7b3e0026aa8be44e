/*
 * Sets up one shop entry: its two sprites, and the purchase product id that its IAPButton will
 * buy.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;

public class ShopChild : MonoBehaviour
{
    public Image Gemicon;
    public Image Infoicon;
    public Text Money;
    public IAPButton iapButton;

    public void setShopChild(string ItemName, Sprite info, Sprite gem)
    {
        Infoicon.sprite = info;
        Gemicon.sprite = gem;
        iapButton.productId = ItemName;
    }
}
