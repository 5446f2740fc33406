// Plain stand-in for the Unity engine's UnityEngine API (Unity is the host and is not rebuilt),
// used to build and run the SDK outside Unity.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        /// <summary>
        /// These are plain settable values that start at 1280x720 and 96 dpi, unlike Unity, where
        /// width, height and dpi are read-only and report the real display.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 96f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        internal static void ResetState() { width = 1280; height = 720; dpi = 96f; orientation = ScreenOrientation.LandscapeLeft; }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Desktop " + Environment.MachineName; } }

        public static string deviceUniqueIdentifier
        {
            get
            {
                using (MD5 md5 = MD5.Create())
                    return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))).ToString();
            }
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        private static string dataPathValue;
        private static string persistentPathValue;
        private static bool quitCancelled;
        /// <summary>
        /// Platform and reachability are settable fixed values here, unlike Unity, where both are
        /// read-only and report the running platform and the current network.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }

        public static string dataPath { get { return dataPathValue ?? Path.Combine(AppContext.BaseDirectory, "Assets"); } set { dataPathValue = value; } }

        public static string persistentDataPath
        {
            get
            {
                string path = persistentPathValue ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                return path;
            }
            set { persistentPathValue = value; }
        }

        public static void Quit()
        {
            if (EngineLoop.HasQuit) return;
            quitCancelled = false;
            foreach (GameObject go in GameObject.Snapshot())
                foreach (Component c in go.ComponentSnapshot())
                    Messages.Send(c, "OnApplicationQuit");
            if (!quitCancelled) EngineLoop.HasQuit = true;
        }

        public static void CancelQuit() { quitCancelled = true; }
        internal static LogCallback LogHandlers { get { return logMessageReceived; } }

        internal static void ResetState()
        {
            logMessageReceived = null;
            platform = RuntimePlatform.LinuxPlayer;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    public static class Debug
    {
        [ThreadStatic] private static bool dispatching;

        public static void Log(object message) { Write(Text(message), "", LogType.Log); }
        public static void LogError(object message) { Write(Text(message), "", LogType.Error); }

        public static void LogException(Exception e)
        {
            if (e == null) { Write("Null", "", LogType.Exception); return; }
            Write(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
        }

        private static string Text(object message) { return message != null ? message.ToString() ?? "Null" : "Null"; }

        private static void Write(string condition, string stackTrace, LogType type)
        {
            string prefix = type == LogType.Error ? "[Error] " : type == LogType.Exception ? "[Exception] " : "";
            Console.Out.WriteLine(prefix + condition);
            if (dispatching) return;
            Application.LogCallback handlers = Application.LogHandlers;
            if (handlers == null) return;
            dispatching = true;
            try
            {
                foreach (Application.LogCallback h in handlers.GetInvocationList())
                    try { h(condition, stackTrace, type); }
                    catch (Exception e) { Console.Out.WriteLine("[Exception in logMessageReceived handler] " + e.GetType().Name + ": " + e.Message); }
            }
            finally { dispatching = false; }
        }
    }

    public static class PlayerPrefs
    {
        private static readonly object fileLock = new object();
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, string> Load()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            string path = FilePath;
            if (!File.Exists(path)) return values;
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.LastIndexOf('=');
                if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
            }
            return values;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (fileLock)
            {
                string s;
                int v;
                return Load().TryGetValue(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
            }
        }

        public static void SetInt(string key, int value)
        {
            lock (fileLock)
            {
                Dictionary<string, string> values = Load();
                values[key] = value.ToString(CultureInfo.InvariantCulture);
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> kv in values) sb.Append(kv.Key).Append('=').Append(kv.Value).Append('\n');
                // Each SetInt rewrites the file at once, unlike Unity, which keeps changes in
                // memory until PlayerPrefs.Save or a normal quit writes them.
                File.WriteAllText(FilePath, sb.ToString());
            }
        }
    }

    public static class Input
    {
        private static readonly object inputLock = new object();
        private static bool wantedPressed, pressed, down, up;
        private static Vector2 wantedPosition;
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 can ever be pressed here, unlike Unity, which also reports the right and
        /// middle buttons as 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        // Host side: the desired pointer state for the next frame.
        public static void SetPointer(bool pressed, Vector2 position)
        {
            lock (inputLock) { wantedPressed = pressed; wantedPosition = position; }
        }

        internal static void BeginFrame()
        {
            lock (inputLock)
            {
                down = wantedPressed && !pressed;
                up = !wantedPressed && pressed;
                pressed = wantedPressed;
                mousePosition = wantedPosition;
            }
        }

        internal static void ResetState()
        {
            lock (inputLock)
            {
                wantedPressed = pressed = down = up = false;
                wantedPosition = new Vector2(0f, 0f);
                mousePosition = new Vector3(0f, 0f, 0f);
            }
        }
    }

    public static class Time
    {
        private static Stopwatch origin = Stopwatch.StartNew();

        // Time at the start of the current frame, as in Unity.
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get { return (float)origin.Elapsed.TotalSeconds; } }
        public static int frameCount { get; private set; }

        internal static void BeginFrame() { frameCount++; time = realtimeSinceStartup; }
        internal static void ResetState() { origin = Stopwatch.StartNew(); time = 0f; frameCount = 0; }
    }
}
