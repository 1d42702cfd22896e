// Stand-in for TextMesh Pro (TMPro: TMP_Text, TextMeshProUGUI, TextMeshPro, TMP_InputField, FontStyles): text components keep their text and style and draw nothing.
using System;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles
    {
        Normal = 0,
        Bold = 1,
        Italic = 2
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        public string text { get; set; } = "";

        public float fontSize { get; set; } = 36f;

        public FontStyles fontStyle { get; set; }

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

    public class TMP_InputField : Selectable
    {
    }
}
