// The prefabs the game instantiates, built as their prefab files would hold them.
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using static Build;

static partial class Prefabs
{
    /// <summary>One shop item: gem and info images, price and buy button.</summary>
    public static GameObject ShopChild { get; private set; }

    /// <summary>Builds every prefab (after an engine reset, which forgets them).</summary>
    public static void Register()
    {
        ShopChild = Engine.Prefab("ShopChild", root =>
        {
            root.AddComponent<RectTransform>();
            var child = root.AddComponent<ShopChild>();
            child.Gemicon = Image("Gem", root.transform);
            child.Infoicon = Image("Info", root.transform);
            child.Money = Text("Money", root.transform, "NT$ 30");
            var buy = Button("Buy", root.transform, "購買");
            child.iapButton = buy.gameObject.AddComponent<IAPButton>();
        });
        RegisterGame();
    }

    /// <summary>The game table's prefabs (GamePrefabs.cs).</summary>
    static partial void RegisterGame();
}
