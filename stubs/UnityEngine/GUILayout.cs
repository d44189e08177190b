// Stand-in for UnityEngine.GUILayout (immediate-mode debug GUI): nothing is drawn.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static void Label(string text) { }
        public static void Space(float pixels) { }
        public static bool Button(string text) { return false; }
        public static void BeginArea(Rect area) { }
        public static void EndArea() { }
    }
}
