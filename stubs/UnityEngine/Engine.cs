// Plain stand-in for the engine's input, time, screen, application and settings (UnityEngine):
// only the members the scripts of 007/011 call. Whoever plays the engine's part feeds the input
// through the public sets below (they stand for the device and the OS) and advances the time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public enum KeyCode { None = 0, D = 100, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, LeftAlt = 308 }

    public static class Input
    {
        public static readonly HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>(), KeysDown = new HashSet<KeyCode>();
        public static readonly HashSet<int> HeldButtons = new HashSet<int>(), ButtonsDown = new HashSet<int>();
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }
        public static bool GetKey(KeyCode key) { return HeldKeys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return KeysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return HeldButtons.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return ButtonsDown.Contains(button); }
        /// <summary>
        /// An axis that was never put in Axes reads as 0 in this stub, unlike Unity, which throws
        /// an ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { float v; Axes.TryGetValue(axisName, out v); return v; }
    }

    public static class Time
    {
        public static float time { get; set; }
        public static float timeSinceLevelLoad { get; set; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
        /// <summary>
        /// This is always 1920 by 1080 here, unlike Unity, which reports the monitor's actual
        /// resolution.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }
    }

    public static class Application
    {
        public static event Action quitting;
        public static string productName { get; set; } = "cytaLix";
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        // The player would end here; the stand-in only tells its listeners.
        public static void Quit() { if (quitting != null) quitting(); }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; }
        public static void Log(object message) { Console.WriteLine(message); }
    }

    // Kept in memory for the run of the process.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        static T Get<T>(string key, T d) { object v; return prefs.TryGetValue(key, out v) && v is T ? (T)v : d; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { prefs.Remove(key); }
        public static void DeleteAll() { prefs.Clear(); }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
    }

    public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3 }

    public class Event
    {
        public static Event current { get; set; }
        public EventType type { get; set; }
        public Vector2 mousePosition { get; set; }
    }

    public enum CursorMode { Auto = 0 }

    public static class Cursor
    {
        public static Texture2D Current { get; private set; }
        /// <summary>
        /// Only the texture is kept. The hotspot and mode are ignored here, while Unity uses them
        /// to place and draw the cursor.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { Current = texture; }
    }

    public enum TextAnchor { MiddleLeft = 3, MiddleRight = 5 }
}

// Stands in for the engine's standard-assets FXAA image effect that the main camera carries.
public class AntialiasingFXAA1 : UnityEngine.MonoBehaviour { }
