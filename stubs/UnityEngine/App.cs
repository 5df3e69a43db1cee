// Stand-in of the Unity engine: Application, Debug, Screen, Input (keys the host presses), SystemInfo, Handheld.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsPlayer = 2,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum SystemLanguage
    {
        English = 10
    }

    public static class Application
    {
        public static string dataPath { get; internal set; } = "";
        public static string persistentDataPath { get; internal set; } = "";
        public static string streamingAssetsPath { get; internal set; } = "";
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.WindowsPlayer;
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; } = -1;

        internal static void Reset()
        {
            loadedLevelName = "";
            loadedLevel = -1;
        }

        public static void LoadLevel(string name) => EngineHost.RequestScene(name, false, false);
        public static void LoadLevel(int index) => EngineHost.RequestScene(EngineHost.SceneName(index), false, false);
        public static AsyncOperation LoadLevelAsync(string levelName) => EngineHost.RequestScene(levelName, false, true);
        public static AsyncOperation LoadLevelAsync(int index) => EngineHost.RequestScene(EngineHost.SceneName(index), false, true);
        public static void LoadLevelAdditive(string name) => EngineHost.RequestScene(name, true, false);
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) => EngineHost.RequestScene(levelName, true, true);

        /// <summary>
        /// Only logs here, unlike Unity, which opens the URL in the system's browser or in the app
        /// that handles it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        /// <summary>
        /// Only logs here, and the program keeps running, unlike a Unity player, which shuts down
        /// (the Unity editor ignores the call).
        /// </summary>
        public static void Quit() => Debug.Log("Application.Quit");
        /// <summary>
        /// Writes no file here, unlike Unity, which saves a PNG of the screen under that name.
        /// </summary>
        public static void CaptureScreenshot(string filename) { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static int sleepTimeout { get; set; } = -2;

        /// <summary>
        /// The fullscreen flag is ignored here, unlike Unity, which also switches fullscreen mode
        /// with it.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset()
        {
            width = 1280;
            height = 720;
            sleepTimeout = -2;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The same fixed string on every run and machine, unlike Unity, which gives an identifier
        /// of the device.
        /// </summary>
        public static string deviceUniqueIdentifier => "0000000000000000";
    }

    public static class Handheld
    {
        /// <summary>
        /// Does nothing here, unlike Unity, which vibrates the device on handhelds.
        /// </summary>
        public static void Vibrate() { }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    // No device: keys come from EngineHost.PressKey, held for one frame; no touches; the mouse (its left button)
    // moves and goes down or up as the host says, from the next frame.
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static Vector3 s_MousePosition;
        static bool? s_PendingButton;
        static bool s_Button, s_ButtonDown, s_ButtonUp;

        internal static void Press(KeyCode key) => s_Pending.Add(key);
        internal static void MoveMouse(Vector2 position) => s_MousePosition = position;
        internal static void MouseButton(bool down) => s_PendingButton = down;

        internal static void NextFrame()
        {
            s_Up.Clear();
            s_Up.UnionWith(s_Down);
            s_Down.Clear();
            s_Down.UnionWith(s_Pending);
            s_Pending.Clear();
            s_ButtonDown = s_PendingButton == true && !s_Button;
            s_ButtonUp = s_PendingButton == false && s_Button;
            s_Button = s_PendingButton ?? s_Button;
            s_PendingButton = null;
        }

        internal static void Reset()
        {
            s_Pending.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_MousePosition = Vector3.zero;
            s_PendingButton = null;
            s_Button = s_ButtonDown = s_ButtonUp = false;
        }

        public static bool GetKey(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);

        /// <summary>
        /// Always 0 here for any name, unlike Unity, which reads the axis from the input settings
        /// and throws for a name not set up there.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_ButtonDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_ButtonUp;
        public static Vector3 mousePosition => s_MousePosition;

        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
    }

    public enum KeyCode
    {
        Backspace = 8,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Exclaim = 33,
        DoubleQuote = 34,
        Hash = 35,
        Dollar = 36,
        Ampersand = 38,
        Quote = 39,
        LeftParen = 40,
        RightParen = 41,
        Asterisk = 42,
        Plus = 43,
        Comma = 44,
        Minus = 45,
        Period = 46,
        Slash = 47,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        Colon = 58,
        Semicolon = 59,
        Less = 60,
        Equals = 61,
        Greater = 62,
        Question = 63,
        At = 64,
        LeftBracket = 91,
        Backslash = 92,
        RightBracket = 93,
        Caret = 94,
        Underscore = 95,
        BackQuote = 96,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Keypad0 = 256,
        Keypad1 = 257,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad4 = 260,
        Keypad5 = 261,
        Keypad6 = 262,
        Keypad7 = 263,
        Keypad8 = 264,
        Keypad9 = 265,
        KeypadPeriod = 266,
        KeypadDivide = 267,
        KeypadMultiply = 268,
        KeypadMinus = 269,
        KeypadPlus = 270,
        KeypadEnter = 271,
        KeypadEquals = 272,
        F1 = 282,
        F2 = 283,
        F3 = 284
    }
}
