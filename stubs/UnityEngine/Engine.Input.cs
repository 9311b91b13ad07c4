// Part of a plain stand-in for the Unity engine, not Unity's code: the host's side of input and what OnGUI
// showed. What is fed here is seen by the next frame and dropped after it (axes and the mouse stay as set).
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Types text: it is Input.inputString in the next frame, and each letter, digit or space
        /// (also newline = Return, backspace, tab) counts as that key going down.</summary>
        public static void TypeText(string text) { Input.Type(text); }

        /// <summary>The key goes down in the next frame (Input.GetKeyDown; Space also makes the "Jump" button
        /// go down). Adds nothing to inputString.</summary>
        public static void PressKey(KeyCode key) { Input.Press(key); }

        /// <summary>Holds an axis ("Horizontal", "Vertical", or any other name) at a value, clamped to -1..1,
        /// until changed.</summary>
        public static void SetAxis(string axis, float value) { Input.SetAxis(axis, value); }

        /// <summary>Moves the mouse to a screen position in pixels, origin bottom-left, as Input.mousePosition.</summary>
        public static void SetMousePosition(Vector2 position) { Input.SetMouse(position); }

        /// <summary>A click for the next frame at a GUI position (origin top-left, y down): the first GUI.Button
        /// under it returns true. The mouse moves there too.</summary>
        public static void Click(Vector2 guiPosition)
        {
            Input.click = guiPosition;
            Input.clickUsed = false;
            Input.SetMouse(new Vector2(guiPosition.x, Screen.height - guiPosition.y));
        }

        /// <summary>A mouse drag for the next frame, in GUI coordinates: a window that calls GUI.DragWindow and
        /// holds the start point moves by (to - from).</summary>
        public static void Drag(Vector2 from, Vector2 to)
        {
            Input.dragFrom = from;
            Input.dragTo = to;
        }

        /// <summary>The windows GUI.Window drew in the last frame, in drawing order: title and screen rect
        /// (GUI coordinates, origin top-left).</summary>
        public static IReadOnlyList<(string title, Rect rect)> Windows { get { return GUI.windows.ToArray(); } }

        /// <summary>The texts GUILayout.Label drew in the last frame, in drawing order.</summary>
        public static IReadOnlyList<string> Labels { get { return GUI.labels.ToArray(); } }
    }
}
