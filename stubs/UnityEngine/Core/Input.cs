// Stand-in for the engine's Input: its state is set by the frame runner from input events.
// An event is one text line: a key name ("Escape", "Space", "A", "F2"), "down <Key>" / "up <Key>",
// "mouse <x> <y>", "click <x> <y> [button]", "scroll <delta>" or "axis <name> <value>".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum IMECompositionMode { Auto = 0, On = 1, Off = 2 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> releaseNext = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly Queue<string> events = new Queue<string>();
        private static Vector3 mouse;
        private static Vector2 scroll, scrollNext;
        private static string typed = "", typedNext = "";

        /// <summary>Button names of the engine's default input settings and their keys.</summary>
        private static readonly Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]>
        {
            { "Submit", new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.JoystickButton0 } },
            { "Cancel", new[] { KeyCode.Escape, KeyCode.JoystickButton1 } },
            { "Jump", new[] { KeyCode.Space } },
            { "Fire1", new[] { KeyCode.LeftControl, KeyCode.Mouse0 } },
            { "Fire2", new[] { KeyCode.LeftAlt, KeyCode.Mouse1 } },
            { "Fire3", new[] { KeyCode.LeftShift, KeyCode.Mouse2 } },
            { "Horizontal", new[] { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.A, KeyCode.D } },
            { "Vertical", new[] { KeyCode.DownArrow, KeyCode.UpArrow, KeyCode.S, KeyCode.W } },
        };

        public static Vector3 mousePosition { get { return mouse; } }
        public static Vector2 mouseScrollDelta { get { return scroll; } }
        /// <summary>
        /// Always true here; Unity reports whether a mouse device is present.
        /// </summary>
        public static bool mousePresent { get { return true; } }
        public static bool anyKey { get { return held.Count > 0; } }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static string inputString { get { return typed; } }
        /// <summary>
        /// Touch is never reported here: the count is 0 and touches is empty, where Unity returns
        /// the current touches.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static bool touchSupported { get { return false; } }
        public static bool multiTouchEnabled { get; set; }
        public static bool simulateMouseWithTouches { get; set; } = true;
        /// <summary>
        /// Always empty here; Unity returns the text being composed by an input method editor.
        /// </summary>
        public static string compositionString { get { return ""; } }
        public static IMECompositionMode imeCompositionMode { get; set; }
        public static Vector2 compositionCursorPos { get; set; }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds.");
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(parseKey(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(parseKey(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(parseKey(name)); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        public static bool GetButton(string name) { return keysOf(name).Any(GetKey); }
        public static bool GetButtonDown(string name) { return keysOf(name).Any(GetKeyDown); }
        public static bool GetButtonUp(string name) { return keysOf(name).Any(GetKeyUp); }

        /// <summary>
        /// Returns the raw value with no smoothing here; Unity's GetAxis eases keyboard axes toward
        /// their target by the configured sensitivity and gravity, so a press reaches 1 at once
        /// rather than over several frames.
        /// </summary>
        public static float GetAxis(string name)
        {
            return GetAxisRaw(name);
        }

        public static float GetAxisRaw(string name)
        {
            float v;
            if (axes.TryGetValue(name, out v))
            {
                return v;
            }
            switch (name)
            {
                case "Horizontal":
                    return (held.Contains(KeyCode.RightArrow) || held.Contains(KeyCode.D) ? 1f : 0f) - (held.Contains(KeyCode.LeftArrow) || held.Contains(KeyCode.A) ? 1f : 0f);
                case "Vertical":
                    return (held.Contains(KeyCode.UpArrow) || held.Contains(KeyCode.W) ? 1f : 0f) - (held.Contains(KeyCode.DownArrow) || held.Contains(KeyCode.S) ? 1f : 0f);
                case "Mouse ScrollWheel":
                    return scroll.y;
            }
            // An unknown axis name gives 0 here, where Unity throws an ArgumentException; "Mouse
            // X" and "Mouse Y" also give 0 unless set with SetAxis or an axis event, where Unity
            // returns the mouse movement.
            return 0f;
        }

        public static void ResetInputAxes()
        {
            held.Clear();
            axes.Clear();
        }

        private static IEnumerable<KeyCode> keysOf(string name)
        {
            KeyCode[] keys;
            if (!buttons.TryGetValue(name, out keys))
            {
                throw new ArgumentException("Input Button " + name + " is not setup.");
            }
            return keys;
        }

        private static KeyCode parseKey(string name)
        {
            KeyCode key;
            string n = name.Replace(" ", "");
            if (n.Length == 1 && char.IsDigit(n[0]))
            {
                n = "Alpha" + n;
            }
            if (Enum.TryParse(n, true, out key))
            {
                return key;
            }
            switch (name.ToLowerInvariant())
            {
                case "enter": return KeyCode.Return;
                case "esc": return KeyCode.Escape;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        /// <summary>Queues one input event line; it takes effect at the start of the next frame.</summary>
        public static void QueueEvent(string line)
        {
            events.Enqueue(line);
        }

        /// <summary>Sets an axis value (a device stick) until it is set again.</summary>
        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            foreach (KeyCode k in releaseNext)
            {
                held.Remove(k);
                up.Add(k);
            }
            releaseNext.Clear();
            scroll = scrollNext;
            scrollNext = Vector2.zero;
            typed = typedNext;
            typedNext = "";
            while (events.Count > 0)
            {
                apply(events.Dequeue().Trim());
            }
        }

        private static void press(KeyCode k, bool release)
        {
            if (!held.Contains(k))
            {
                held.Add(k);
                down.Add(k);
            }
            if (release)
            {
                releaseNext.Add(k);
            }
        }

        private static float num(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        private static void apply(string line)
        {
            if (line.Length == 0)
            {
                return;
            }
            string[] p = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (p[0].ToLowerInvariant())
                {
                    case "mouse":
                        mouse = new Vector3(num(p[1]), num(p[2]), 0f);
                        return;
                    case "click":
                        mouse = new Vector3(num(p[1]), num(p[2]), 0f);
                        press(KeyCode.Mouse0 + (p.Length > 3 ? int.Parse(p[3]) : 0), true);
                        return;
                    case "scroll":
                        scroll = new Vector2(0f, num(p[1]));
                        return;
                    case "axis":
                        axes[p[1]] = num(p[2]);
                        return;
                    case "down":
                        press(parseKey(p[1]), false);
                        return;
                    case "up":
                        KeyCode k = parseKey(p[1]);
                        if (held.Remove(k))
                        {
                            up.Add(k);
                        }
                        return;
                    case "type":
                        typed += line.Substring(5);
                        return;
                }
                KeyCode key = parseKey(line);
                press(key, true);
                if (line.Length == 1)
                {
                    typed += line;
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("Unknown input event '" + line + "': " + e.Message);
            }
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            releaseNext.Clear();
            axes.Clear();
            events.Clear();
            mouse = Vector3.zero;
            scroll = scrollNext = Vector2.zero;
            typed = typedNext = "";
        }
    }
}
