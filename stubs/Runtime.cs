// Stand-in for the Unity engine (see README): time, input, cursor, log, application and the inspector
// attributes. The host (Host.cs) sets time and input as the engine's player loop would.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static int frameCount;

        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
    }

    public enum KeyCode { E, Q, R, F, Tab, Space, Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => down.Contains(key) || held.Contains(key);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go into this list instead of the Unity console, and a null message throws at
        /// ToString where Unity logs "Null".
        /// </summary>
        internal static readonly List<string> messages = new List<string>();

        public static void Log(object message) => messages.Add(message.ToString());
        public static void LogWarning(object message) => messages.Add("Warning: " + message);
        public static void LogError(object message) => messages.Add("Error: " + message);
    }

    public static class Application
    {
        internal static bool quit;

        /// <summary>
        /// Only sets a flag, where Unity would close the running player.
        /// </summary>
        public static void Quit() => quit = true;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class ColorUsageAttribute : Attribute
    {
        public ColorUsageAttribute(bool showAlpha, bool hdr) { }
    }
}
