// Stand-in for Unity's Application, Screen and SystemInfo: values the host or a test sets; Quit/OpenURL are recorded.
// LoadLevel as in Unity: at the end of the frame every object of the current scene ends (statics stay), then
// levelLoadRequested asks the host to build the level (there are no scene files).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        static readonly string root = Path.Combine(Path.GetTempPath(), "engine-standin");
        static string persistent = Path.Combine(root, "persistent");

        // Folders are created when set or first read.
        public static string persistentDataPath { get { Directory.CreateDirectory(persistent); return persistent; } set { persistent = value; } }
        public static string dataPath { get; set; } = Path.Combine(root, "data");
        public static string streamingAssetsPath { get; set; } = Path.Combine(root, "streaming");
        public static string temporaryCachePath { get; set; } = Path.Combine(root, "cache");
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string version { get; set; } = "1.0";
        public static string bundleIdentifier { get; set; } = "app";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        // Records of calls (stand-in API).
        public static bool isQuit;
        public static readonly List<string> openedURLs = new List<string>();

        public static void Quit() { isQuit = true; }
        public static void OpenURL(string url) { openedURLs.Add(url); }
        // EngineLoop loads the level (by name, or "#index") at the end of the frame.
        public static void LoadLevel(string name) { EngineLoop.pendingLevel = name; }
        public static void LoadLevel(int index) { LoadLevel("#" + index); }
        public static event Action<string> levelLoadRequested;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stack, LogType type) { logMessageReceived?.Invoke(condition, stack, type); }

        internal static void RaiseLevelLoad(string name) { levelLoadRequested?.Invoke(name); }

        internal static void ClearRecords() { isQuit = false; openedURLs.Clear(); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static float dpi { get; set; } = 320f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; } = true;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "0123456789abcdef";
        public static string deviceModel { get; set; } = "stand-in phone";
        public static string deviceName { get; set; } = "stand-in";
        public static string operatingSystem { get; set; } = "Android OS 5.1";
    }
}
