// Stand-in for TextMeshPro (TMPro): texts hold their string and style. So that a person can play from
// the console, a text that changes to something new prints "object-name: text" once.
using UnityEngine;

namespace TMPro
{
    public enum TextOverflowModes { Overflow, Ellipsis, Truncate }

    public class TMP_Text : Behaviour
    {
        string value = "";
        public Color color;
        public int maxVisibleCharacters = 99999;
        public TextOverflowModes overflowMode;

        public string text
        {
            get => value;
            set
            {
                if (this.value == value) return;
                this.value = value;
                // Unlike TextMeshPro, setting text here writes to the Unity log. An unchanged or
                // empty string writes nothing.
                if (value != "") Debug.Log($"{name}: {value}");
            }
        }

        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
