// Stand-in for Unity's engine statics (Time, Application, Debug, Screen, SystemInfo, Input, KeyCode, Gizmos, GUI) and TextAsset: simulated time, host-set input and settings; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    // Simulated: each frame advances by EngineHost.FrameStep, so runs are fast and repeatable.
    public static class Time
    {
        static float s_DeltaTime, s_UnscaledDeltaTime, s_Time, s_RealtimeSinceStartup;
        static int s_FrameCount;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float realtimeSinceStartup { get { return s_RealtimeSinceStartup; } }
        public static int frameCount { get { return s_FrameCount; } }
        /// <summary>
        /// Scripts cannot read Time.time here, as it is internal, while in Unity it is public.
        /// </summary>
        internal static float time { get { return s_Time; } }

        internal static void Advance(float step)
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = step;
            s_DeltaTime = step * timeScale;
            s_Time += s_DeltaTime;
            // Real time moves by the fixed step too, not by the wall clock as in Unity, so it
            // stands still between frames.
            s_RealtimeSinceStartup += step;
        }

        internal static void Reset()
        {
            s_DeltaTime = s_UnscaledDeltaTime = s_Time = s_RealtimeSinceStartup = 0f;
            s_FrameCount = 0;
            timeScale = 1f;
        }
    }

    /// <summary>
    /// Only the names match Unity's: these values count from 0, where Unity numbers its platforms
    /// and languages otherwise, so casts to int differ.
    /// </summary>
    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer }

    public enum SystemLanguage { Dutch, English, French, German, Italian, Portuguese, Spanish, Unknown }

    public static class Application
    {
        internal static string s_PersistentDataPath;

        // Set by the host (--data); otherwise a folder named after the program in the user's local application data.
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    string program = Assembly.GetEntryAssembly()?.GetName().Name ?? "Game";
                    s_PersistentDataPath = home.Length > 0 ? Path.Combine(home, program) : Path.Combine(AppContext.BaseDirectory, "Data");
                    Directory.CreateDirectory(s_PersistentDataPath);
                }
                return s_PersistentDataPath;
            }
        }

        public static bool isEditor { get { return false; } }

        /// <summary>
        /// Unity takes this from the player settings, while here it is the entry assembly's version
        /// to three parts, or "1.0" when there is none.
        /// </summary>
        public static string version { get { Version v = Assembly.GetEntryAssembly()?.GetName().Version; return v == null ? "1.0" : v.ToString(3); } }

        public static RuntimePlatform platform
        {
            get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && !Equals(culture.Parent, CultureInfo.InvariantCulture)) culture = culture.Parent;
                // A language outside this shorter list gives Unknown, where Unity names it.
                return Enum.TryParse(culture.EnglishName, out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
        }

        // Not installed from a store.
        public static string installerName { get { return ""; } }

        public static bool genuineCheckAvailable { get { return false; } }

        public static bool genuine { get { return true; } }
    }

    public static class Debug
    {
        internal static bool s_IsDebugBuild;

        public static bool isDebugBuild { get { return s_IsDebugBuild; } }

        public static void Log(object message) { Write("Log", message?.ToString() ?? "Null"); }

        public static void LogError(object message) { Write("Error", message?.ToString() ?? "Null"); }

        internal static void Write(string kind, string message)
        {
            if (EngineHost.LogWriter != null) EngineHost.LogWriter(kind, message);
            else if (kind == "Log") Console.WriteLine(message);
            else Console.Error.WriteLine(kind + ": " + message);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size, unlike Unity, which gives the window's.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class SystemInfo
    {
        // The device is not here: -1, as Unity gives where it cannot tell.
        public static float batteryLevel { get { return -1f; } }

        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

        public static string deviceModel { get { return RuntimeInformation.OSArchitecture + " " + RuntimeInformation.OSDescription; } }
    }

    public enum KeyCode { Space = 32 }

    // The host sets the state through EngineHost.SetMouse/SetKeyDown; it applies with the next frame.
    public static class Input
    {
        internal static Vector3 s_MousePosition;
        internal static bool s_NextButton;
        internal static HashSet<KeyCode> s_NextKeysDown = new HashSet<KeyCode>();
        static bool s_Button, s_ButtonDown, s_ButtonUp;
        static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        /// <summary>
        /// Only the left button, 0, is ever down here, while Unity also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_Button; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && s_ButtonDown; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && s_ButtonUp; }

        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

        internal static void BeginFrame()
        {
            s_ButtonDown = s_NextButton && !s_Button;
            s_ButtonUp = !s_NextButton && s_Button;
            s_Button = s_NextButton;
            s_KeysDown = s_NextKeysDown;
            s_NextKeysDown = new HashSet<KeyCode>();
        }

        internal static void Reset()
        {
            s_MousePosition = new Vector3(0f, 0f, 0f);
            s_NextButton = s_Button = s_ButtonDown = s_ButtonUp = false;
            s_KeysDown.Clear();
            s_NextKeysDown.Clear();
        }
    }

    // Editor drawing: nothing is drawn; the colour is kept.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    // Immediate-mode GUI: nothing is drawn.
    public static class GUI
    {
        public static void Label(Rect position, string text) { }
    }

    public class TextAsset : Object
    {
        [SerializeField] string m_Text = "";

        public string text { get { return m_Text; } }
    }
}
