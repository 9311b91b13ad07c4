// Part of a plain stand-in for the Unity engine, not Unity's code: immediate-mode GUI. Nothing is painted;
// the windows and labels drawn in a frame are kept for the host (Engine.Windows, Engine.Labels), and a host
// click (Engine.Click) makes the first button under it return true.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        internal static readonly List<(string title, Rect rect)> windows = new List<(string title, Rect rect)>();
        internal static readonly List<string> labels = new List<string>();

        // The window whose function is running: its screen rect, and whether it asked to be draggable.
        static Rect? current;
        static bool dragRequested;

        /// <summary>Draws a window: calls func(id) with positions relative to the window's top-left corner,
        /// and returns the rect, moved by a host drag that started inside it when func called DragWindow.</summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Rect? outer = current;
            bool outerDrag = dragRequested;
            current = clientRect;
            dragRequested = false;
            try { func?.Invoke(id); }
            finally
            {
                if (dragRequested && Input.dragFrom.HasValue && clientRect.Contains(Input.dragFrom.Value))
                {
                    Vector2 delta = Input.dragTo.Value - Input.dragFrom.Value;
                    clientRect.x += delta.x;
                    clientRect.y += delta.y;
                    Input.dragFrom = Input.dragTo = null;
                }
                current = outer;
                dragRequested = outerDrag;
            }
            windows.Add((text, clientRect));
            return clientRect;
        }

        /// <summary>True in the frame of a host click inside the button (and inside the window holding it);
        /// the click is then used up.</summary>
        public static bool Button(Rect position, string text)
        {
            if (!Input.click.HasValue || Input.clickUsed) return false;
            Vector2 p = Input.click.Value;
            if (current.HasValue)
            {
                Rect w = current.Value;
                if (!w.Contains(p)) return false;
                position.x += w.x;
                position.y += w.y;
            }
            if (!position.Contains(p)) return false;
            Input.clickUsed = true;
            return true;
        }

        /// <summary>Makes the current window draggable by the mouse anywhere inside it.</summary>
        public static void DragWindow() { if (current.HasValue) dragRequested = true; }

        /// <summary>Called before each frame's OnGUI pass: what the last pass drew is dropped.</summary>
        internal static void BeginFrame()
        {
            windows.Clear();
            labels.Clear();
            current = null;
            dragRequested = false;
        }

        internal static void Clear() { BeginFrame(); }
    }

    public enum EventType { Repaint }

    /// <summary>The GUI event being handled. The stand-in runs one OnGUI pass a frame, which takes the frame's
    /// input and draws, so it is always the repaint.</summary>
    public class Event
    {
        public static Event current { get; } = new Event();
        public EventType type { get { return EventType.Repaint; } }
    }

    public static class GUILayout
    {
        /// <summary>Draws a text label; kept for the host in Engine.Labels.</summary>
        public static void Label(string text) { GUI.labels.Add(text); }
    }
}
