// Part of a plain stand-in for the Unity engine, not Unity's code: keyboard, axes and mouse, all fed by the
// host (see Engine.Input.cs). One-frame state (typed text, keys gone down, the click) lasts until the end of
// the frame that sees it.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
    }

    public static class Input
    {
        static readonly StringBuilder typed = new StringBuilder();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly string[] builtInAxes = { "Horizontal", "Vertical" };
        static Vector3 mouse;

        // The host's click for this frame, in GUI coordinates (origin top-left); used is set once a control took it.
        internal static Vector2? click;
        internal static bool clickUsed;
        // The host's window drag for this frame, in GUI coordinates.
        internal static Vector2? dragFrom, dragTo;

        /// <summary>The text typed this frame.</summary>
        public static string inputString { get { return typed.ToString(); } }

        /// <summary>The mouse in screen pixels, origin bottom-left, z 0.</summary>
        public static Vector3 mousePosition { get { return mouse; } }

        /// <summary>True in the frame the key went down.</summary>
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>True in the frame the button's key went down: Jump is Space, Submit Return, Cancel Escape.</summary>
        public static bool GetButtonDown(string buttonName)
        {
            switch (buttonName)
            {
                case "Jump": return keysDown.Contains(KeyCode.Space);
                case "Submit": return keysDown.Contains(KeyCode.Return);
                case "Cancel": return keysDown.Contains(KeyCode.Escape);
                default: throw new ArgumentException("Input Button " + buttonName + " is not setup.");
            }
        }

        /// <summary>The axis value the host set (no smoothing: the same as GetAxisRaw).</summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        /// <summary>The axis value the host set, -1 to 1; 0 until set.</summary>
        public static float GetAxisRaw(string axisName)
        {
            if (axes.TryGetValue(axisName, out float value)) return value;
            if (Array.IndexOf(builtInAxes, axisName) >= 0) return 0f;
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        internal static void Type(string text)
        {
            if (text == null) return;
            typed.Append(text);
            foreach (char c in text)
            {
                KeyCode key = KeyFor(c);
                if (key != KeyCode.None) keysDown.Add(key);
            }
        }

        static KeyCode KeyFor(char c)
        {
            if (c >= 'a' && c <= 'z') return KeyCode.A + (c - 'a');
            if (c >= 'A' && c <= 'Z') return KeyCode.A + (c - 'A');
            if (c >= '0' && c <= '9') return KeyCode.Alpha0 + (c - '0');
            switch (c)
            {
                case ' ': return KeyCode.Space;
                case '\n': case '\r': return KeyCode.Return;
                case '\b': return KeyCode.Backspace;
                case '\t': return KeyCode.Tab;
                default: return KeyCode.None;
            }
        }

        internal static void Press(KeyCode key) { keysDown.Add(key); }

        internal static void SetAxis(string axisName, float value) { axes[axisName] = Mathf.Clamp(value, -1f, 1f); }

        internal static void SetMouse(Vector2 position) { mouse = new Vector3(position.x, position.y, 0f); }

        /// <summary>Called after each frame: drops the typed text, the keys gone down and the click.</summary>
        internal static void EndFrame()
        {
            typed.Clear();
            keysDown.Clear();
            click = null;
            clickUsed = false;
            dragFrom = dragTo = null;
        }

        /// <summary>Called by Engine.Clear: no input at all.</summary>
        internal static void Clear()
        {
            EndFrame();
            axes.Clear();
            mouse = Vector3.zero;
        }
    }
}
