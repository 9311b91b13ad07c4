// Part of a plain stand-in for the Unity engine, not Unity's code: the player's application and screen
// settings, the log, layer names and the inspector attributes the scripts carry.
using System;

namespace UnityEngine
{
    public static partial class Application
    {
        /// <summary>Always false: this is a player, not the editor.</summary>
        public static bool isEditor { get { return false; } }

        /// <summary>Whether the game keeps running while its window is not focused.</summary>
        public static bool runInBackground { get; set; }

        /// <summary>Hands the address to the system; the stand-in prints "OpenURL: url" to standard output.</summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public static class Screen
    {
        const int DefaultWidth = 1280, DefaultHeight = 720;

        /// <summary>Screen width in pixels.</summary>
        public static int width { get; internal set; } = DefaultWidth;

        /// <summary>Screen height in pixels.</summary>
        public static int height { get; internal set; } = DefaultHeight;

        public static bool fullScreen { get; set; }

        internal static void Reset()
        {
            width = DefaultWidth;
            height = DefaultHeight;
            fullScreen = false;
        }
    }

    public static class RenderSettings
    {
        static readonly Color DefaultAmbient = new Color(0.2f, 0.2f, 0.2f, 1f);

        /// <summary>The scene's ambient light colour.</summary>
        public static Color ambientLight { get; set; } = DefaultAmbient;

        internal static void Reset() { ambientLight = DefaultAmbient; }
    }

    public static class Debug
    {
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        /// <summary>Writes the message to standard output.</summary>
        public static void Log(object message) { Console.Out.WriteLine(Text(message)); }

        /// <summary>Writes the message to standard error.</summary>
        public static void LogError(object message) { Console.Error.WriteLine(Text(message)); }

        // Debug lines show only in the editor's scene view; a player draws nothing.
        public static void DrawRay(Vector3 start, Vector3 dir) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        /// <summary>The layer index of a built-in layer name, -1 for any other name.</summary>
        public static int NameToLayer(string layerName)
        {
            if (layerName == null) return -1;
            return Array.IndexOf(builtIn, layerName);
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        internal readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        internal readonly string tooltip;

        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type requiredType;

        public RequireComponent(Type requiredComponent) { requiredType = requiredComponent; }
    }
}
