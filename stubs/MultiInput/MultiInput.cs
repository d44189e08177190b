// Stand-in for RavingBots.MultiInput (one device per physical keyboard): two keyboards whose keys
// follow the start program's presses, keyboard 1 ("press") and keyboard 2 ("p2 press").
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RavingBots.MultiInput
{
    /// <summary>Keyboard keys by Unity's KeyCode names, then the mouse and gamepad codes.</summary>
    public enum InputCode
    {
        None = 0,
        Backspace, Tab, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow, Backslash,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F8, F9, F10, F11,
        Mouse0 = 500, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5,
        MouseXAxis, MouseYAxis, MouseXAxisNeg, MouseYAxisNeg, MouseScrollXAxis, MouseScrollYAxis,
        JoystickButton0 = 1000, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
        JoystickButton12, JoystickButton13, JoystickButton14
    }

    public enum DeviceEvent { Connected, Disconnected }

    public static class InputStateExt
    {
        public static IEnumerable<InputCode> AllAxes { get { return Enum.GetValues(typeof(InputCode)).Cast<InputCode>(); } }
        public static bool IsKeyboard(this InputCode c) { return c != InputCode.None && (int)c < 500; }
        public static bool IsMouse(this InputCode c) { return (int)c >= 500 && (int)c < 1000; }
        public static bool IsGamepad(this InputCode c) { return (int)c >= 1000; }
    }

    public interface IVirtualAxis
    {
        InputCode Code { get; }
        bool IsDown { get; }
        bool IsUp { get; }
    }

    public interface IDevice
    {
        IVirtualAxis this[InputCode code] { get; }
    }

    /// <summary>A UnityEvent's listener list.</summary>
    public class DeviceEventList<T>
    {
        readonly List<T> listeners = new List<T>();
        public void RemoveAllListeners() { listeners.Clear(); }
    }

    public class Keyboard : IDevice
    {
        readonly int number;
        internal readonly HashSet<InputCode> down = new HashSet<InputCode>(), up = new HashSet<InputCode>();
        public Keyboard(int number) { this.number = number; }

        class Axis : IVirtualAxis
        {
            public Keyboard keyboard;
            public InputCode Code { get; set; }
            public bool IsDown { get { return keyboard.down.Contains(Code); } }
            public bool IsUp { get { return keyboard.up.Contains(Code); } }
        }

        public IVirtualAxis this[InputCode code] { get { return new Axis { keyboard = this, Code = code }; } }
        public override string ToString() { return "Keyboard " + number; }
    }

    public class InputState : Behaviour
    {
        /// <summary>The machine's two keyboards.</summary>
        public static readonly Keyboard[] Keyboards = { new Keyboard(1), new Keyboard(2) };

        /// <summary>
        /// Nothing in this stub ever invokes these lists, so no listener hears of a device
        /// connecting, disconnecting or being enumerated; the library raises these as devices come
        /// and go.
        /// </summary>
        public DeviceEventList<Action<IDevice, DeviceEvent>> DeviceStateChanged = new DeviceEventList<Action<IDevice, DeviceEvent>>();
        public DeviceEventList<Action> DevicesEnumerated = new DeviceEventList<Action>();

        static InputState() { Host.onFrame += Step; }

        /// <summary>A key of keyboard 1 or 2 goes down this frame and up the next; Unity's Input sees it too.</summary>
        public static void Press(int keyboard, KeyCode key)
        {
            Input.Press(key);
            InputCode code;
            if (Enum.TryParse(key.ToString(), out code)) Keyboards[keyboard - 1].down.Add(code);
        }

        internal static void Release()
        {
            Step();
            Step();
        }

        static void Step()
        {
            foreach (Keyboard k in Keyboards)
            {
                k.up.Clear();
                k.up.UnionWith(k.down);
                k.down.Clear();
            }
        }

        public void Reset() { }

        public bool FindFirst(out IDevice device, out IVirtualAxis axis, Func<IDevice, IVirtualAxis, bool> predicate, IList<InputCode> codes)
        {
            foreach (Keyboard k in Keyboards)
                foreach (InputCode c in codes)
                    if (predicate(k, k[c]))
                    {
                        device = k;
                        axis = k[c];
                        return true;
                    }
            device = null;
            axis = null;
            return false;
        }
    }
}
