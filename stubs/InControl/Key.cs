// Stand-in for InControl's Key enum and its key-to-KeyCode lookup (the engine stand-in's Input is read).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public enum Key
    {
        None,
        Shift, Alt, Command, Control,
        LeftShift, LeftAlt, LeftCommand, LeftControl,
        RightShift, RightAlt, RightCommand, RightControl,
        Escape,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Key0, Key1, Key2, Key3, Key4, Key5, Key6, Key7, Key8, Key9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Backquote, Minus, Equals, Backspace, Tab, LeftBracket, RightBracket, Backslash,
        Semicolon, Quote, Return, Comma, Period, Slash, Space,
        Insert, Delete, Home, End, PageUp, PageDown,
        LeftArrow, UpArrow, RightArrow, DownArrow,
        Pad0, Pad1, Pad2, Pad3, Pad4, Pad5, Pad6, Pad7, Pad8, Pad9,
        Numlock, PadDivide, PadMultiply, PadMinus, PadPlus, PadEnter, PadPeriod, PadEquals,
        Clear, AltGr, CapsLock, ScrollLock, Pause, Menu
    }

    /// <summary>The engine key codes behind each Key; a modifier without a side stands for both sides.</summary>
    internal static class KeyMap
    {
        private static readonly Dictionary<Key, KeyCode[]> codes = new Dictionary<Key, KeyCode[]>();

        static KeyMap()
        {
            foreach (Key key in Enum.GetValues(typeof(Key)))
            {
                codes[key] = find(key);
            }
        }

        private static KeyCode[] find(Key key)
        {
            switch (key)
            {
                case Key.None: return new KeyCode[0];
                case Key.Shift: return new[] { KeyCode.LeftShift, KeyCode.RightShift };
                case Key.Alt: return new[] { KeyCode.LeftAlt, KeyCode.RightAlt };
                case Key.Command: return new[] { KeyCode.LeftCommand, KeyCode.RightCommand };
                case Key.Control: return new[] { KeyCode.LeftControl, KeyCode.RightControl };
                case Key.Menu: return new[] { KeyCode.Menu };
            }
            string name = key.ToString();
            if (name.Length == 4 && name.StartsWith("Key"))
            {
                name = "Alpha" + name[3];
            }
            else if (name.StartsWith("Pad"))
            {
                name = "Keypad" + name.Substring(3);
            }
            KeyCode code;
            return Enum.TryParse(name, true, out code) ? new[] { code } : new KeyCode[0];
        }

        public static KeyCode[] CodesOf(Key key)
        {
            return codes[key];
        }

        public static bool IsPressed(Key key)
        {
            foreach (KeyCode code in codes[key])
            {
                if (UnityEngine.Input.GetKey(code))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
