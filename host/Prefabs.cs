// The prefabs the game instantiates, built as their prefab files would hold them.
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using static Build;

static partial class Prefabs
{
    static GameObject shopChild;

    /// <summary>One shop item: gem and info images, price and buy button.</summary>
    public static GameObject ShopChild => shopChild ??= Engine.Prefab("ShopChild", root =>
    {
        root.AddComponent<RectTransform>();
        var child = root.AddComponent<ShopChild>();
        child.Gemicon = Image("Gem", root.transform);
        child.Infoicon = Image("Info", root.transform);
        child.Money = Text("Money", root.transform, "NT$ 30");
        var buy = Button("Buy", root.transform, "購買");
        child.iapButton = buy.gameObject.AddComponent<IAPButton>();
    });

    /// <summary>Forgets the built prefabs (the engine forgets them on a reset).</summary>
    public static void Reset() { shopChild = null; }
}
