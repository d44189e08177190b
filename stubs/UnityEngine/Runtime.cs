// Stand-in for UnityEngine's run-time services: Time (a fixed 1/60 s frame), Input (keys pressed
// by the start program), Screen, Application, Debug (the engine's log, to standard error).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public const float FRAME = 1f / 60f;
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get { return FRAME * timeScale; } }
        public static float unscaledDeltaTime { get { return FRAME; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        internal static void Advance()
        {
            time += deltaTime;
        }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>The key is down in the frame that runs next (the start program's press).</summary>
        public static void Press(KeyCode key) { down.Add(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        internal static void NextFrame()
        {
            down.Clear();
        }
    }

    public static class Screen
    {
        public static int width = 640, height = 480;
        static bool full;
        public static event Action onChanged;

        public static bool fullScreen
        {
            get { return full; }
            set
            {
                if (full == value) return;
                full = value;
                onChanged?.Invoke();
            }
        }

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            Screen.full = full;
            onChanged?.Invoke();
        }
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }
        public static void Quit() { Host.Quit(); }
    }

    public static class Debug
    {
        /// <summary>Every line the engine logs, for the start program to watch.</summary>
        public static event Action<string> onLog;

        public static void Log(object message)
        {
            string s = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine(s);
            onLog?.Invoke(s);
        }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Log(message); }
        public static void LogException(Exception e) { Log(e); }
    }
}
