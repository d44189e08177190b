// Where a menu's script marks the selected entry with a pointer image rather than a Toggle: the
// line of this object's text that the pointer is at now, printed as "> ENTRY".
using System;
using UnityEngine;

namespace Player
{
    public class Pointer : MonoBehaviour
    {
        /// <summary>The line the pointer is at, or -1.</summary>
        public Func<int> at;

        public static string Mark(string text, int line)
        {
            string[] lines = text.Split('\n');
            if (line >= 0 && line < lines.Length) lines[line] = "> " + lines[line];
            return string.Join("\n", lines);
        }
    }
}
