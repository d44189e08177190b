// Stand-in for UnityEngine.UI: Image, Text and Toggle as plain values that the scripts set and read.
using System.Linq;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public Material material;
        public float fillAmount = 1f;
        public void SetNativeSize() { }
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
    }

    public class Toggle : Behaviour
    {
        bool on;
        public ToggleGroup group;

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (!value) return;
                if (group != null)
                    foreach (GameObject g in group.transform.Tree())
                        foreach (Toggle t in g.components.OfType<Toggle>())
                            if (t != this && t.group == group) t.on = false;
            }
        }
    }

    /// <summary>Keeps one toggle of its group on: turning one on turns the others off.</summary>
    public class ToggleGroup : Behaviour { }
}
