// Stand-in for the engine's UnityEngine.Application: paths set by the host, platform from the OS, log event, quit request.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Application
    {
        private static string s_persistentDataPath;
        private static string s_dataPath;

        public delegate void LogCallback(string a_condition, string a_stackTrace, LogType a_type);

        public static event LogCallback logMessageReceived;

        public static event Action quitting;

        public static bool isPlaying
        {
            get { return true; }
        }

        public static string persistentDataPath
        {
            get
            {
                // Unless Configure has set a folder, this creates a new directory under the system
                // temp path, named by process id, on first read; Unity instead gives a per-company
                // and per-product folder.
                if (s_persistentDataPath == null)
                {
                    Configure(null, s_dataPath);
                }
                return s_persistentDataPath;
            }
        }

        public static string dataPath
        {
            get { return s_dataPath ?? AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string streamingAssetsPath
        {
            // In this stub this is the same folder as dataPath, while Unity gives a
            // StreamingAssets folder inside the data folder.
            get { return dataPath; }
        }

        public static string unityVersion
        {
            get { return "2017.4.0f1"; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static bool genuine
        {
            get { return true; }
        }

        public static bool genuineCheckAvailable
        {
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                // Only the three desktop player values can come back, so editor and mobile
                // platforms are never reported, unlike Unity.
                return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                if (culture.TwoLetterISOLanguageName == "zh")
                {
                    return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                }
                string english = culture.EnglishName.Split(' ')[0];
                return Enum.TryParse(english, out SystemLanguage lang) ? lang : SystemLanguage.Unknown;
            }
        }

        internal static bool QuitRequested { get; private set; }

        public static bool HasProLicense()
        {
            return true;
        }

        public static void OpenURL(string a_url)
        {
            // The URL is only logged here; Unity hands it to the system to open.
            Debug.Log("Application.OpenURL: " + a_url);
        }

        public static void Quit()
        {
            // The process keeps running: a first call only sends OnApplicationQuit to scene
            // objects and raises quitting, and later calls do nothing, while Unity's player exits.
            if (QuitRequested)
            {
                return;
            }
            QuitRequested = true;
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                Messages.Send(go, "OnApplicationQuit", null);
            }
            quitting?.Invoke();
        }

        internal static void RaiseLog(string a_condition, string a_stackTrace, LogType a_type)
        {
            logMessageReceived?.Invoke(a_condition, a_stackTrace, a_type);
        }

        internal static void Configure(string a_dataPath, string a_assetsPath)
        {
            s_persistentDataPath = Path.GetFullPath(a_dataPath ?? Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId));
            Directory.CreateDirectory(s_persistentDataPath);
            s_dataPath = a_assetsPath == null ? null : Path.GetFullPath(a_assetsPath).TrimEnd('/', '\\');
        }

        internal static void Reset()
        {
            logMessageReceived = null;
            quitting = null;
            QuitRequested = false;
            targetFrameRate = -1;
        }
    }
}
