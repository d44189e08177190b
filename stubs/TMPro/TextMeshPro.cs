// Stand-in for TextMeshPro: TextMeshProUGUI and TMP_FontAsset as plain values.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object { }

    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
        public TMP_FontAsset font;

        public float alpha
        {
            get { return color.a; }
            set { color = new Color(color.r, color.g, color.b, value); }
        }
    }
}
