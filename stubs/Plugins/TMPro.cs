// Stand-in for TextMesh Pro's text components (not the real ones): plain holders of their text.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        [SerializeField] string textField = "";
        public string text { get => textField; set => textField = value ?? ""; }
    }

    public class TextMeshPro : TMP_Text { }
    public class TextMeshProUGUI : TMP_Text { }
}
