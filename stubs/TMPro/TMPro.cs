// Stand-in for TextMesh Pro (TMPro): text holders for the UI and the world.
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Center
    }

    public class TMP_Text : Graphic
    {
        public string text = "";
        public float fontSize;
        public TextAlignmentOptions alignment;

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
