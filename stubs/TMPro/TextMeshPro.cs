// Stand-in for TextMeshPro: TextMeshProUGUI and TMP_FontAsset as plain values.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object { }

    public class TextMeshProUGUI : Graphic
    {
        string textField = "";
        public TMP_FontAsset font;
        /// <summary>Told each text that changes, for the start program's screen log.</summary>
        public static event Action<TextMeshProUGUI> onTextChanged;

        public string text
        {
            get { return textField; }
            set
            {
                if (textField == value) return;
                textField = value;
                onTextChanged?.Invoke(this);
            }
        }

        public float alpha
        {
            get { return color.a; }
            set { color = new Color(color.r, color.g, color.b, value); }
        }
    }
}
