// Stand-in for TextMeshPro's text components (TMP_Text, TextMeshPro): keep their text and color;
// nothing renders.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";
    }

    public class TextMeshPro : TMP_Text { }
}
