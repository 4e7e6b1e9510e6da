// Stand-in for TextMeshPro: a text component that holds its text, for the game's scripts. It draws
// nothing.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Component
    {
        TMP_TextInfo info;
        public string text;
        public TMP_TextInfo textInfo => info ?? (info = new TMP_TextInfo(this));
        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshPro : TMP_Text { }

    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public TMP_TextInfo(TMP_Text textComponent) { this.textComponent = textComponent; }
    }
}
