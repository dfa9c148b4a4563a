// Stand-in for the Unity engine: not Unity's code, only what this game calls, written for it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        A,
        D,
        S,
        T,
        W,
        Space,
        Tab,
        Escape,
        F10,
        KeypadDivide,
        KeypadMultiply,
        LeftControl,
        LeftAlt,
        UpArrow,
        DownArrow,
        LeftArrow,
        RightArrow,
        Mouse0,
        Mouse1
    }

    /// <summary>Keys are pressed by the host; buttons and axes use Unity's default names.</summary>
    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>Stand-in only: the key goes down in the next frame and stays held for that many frames.</summary>
        public static void Hold(KeyCode key, int frames)
        {
            held[key] = frames;
            pressed.Add(key);
        }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool GetButtonDown(string buttonName) => buttonName switch
        {
            "Fire1" => GetKeyDown(KeyCode.Mouse0) || GetKeyDown(KeyCode.LeftControl),
            "Fire2" => GetKeyDown(KeyCode.Mouse1) || GetKeyDown(KeyCode.LeftAlt),
            _ => throw new ArgumentException("Input Button " + buttonName + " is not setup.")
        };

        public static float GetAxisRaw(string axisName) => axisName switch
        {
            "Horizontal" => Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow),
            "Vertical" => Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow),
            _ => throw new ArgumentException("Input Axis " + axisName + " is not setup.")
        };

        private static float Axis(KeyCode key, KeyCode other) => held.ContainsKey(key) || held.ContainsKey(other) ? 1f : 0f;

        internal static void BeginFrame()
        {
            down = new HashSet<KeyCode>(pressed);
            pressed.Clear();
        }

        internal static void EndFrame()
        {
            foreach (KeyCode key in held.Keys.ToList())
            {
                if (--held[key] <= 0)
                {
                    held.Remove(key);
                }
            }
        }

        internal static void Reset()
        {
            held.Clear();
            pressed.Clear();
            down.Clear();
        }
    }
}
