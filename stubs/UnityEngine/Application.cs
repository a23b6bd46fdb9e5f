// Stand-in for UnityEngine's Application, SystemInfo, Screen, Debug, Random, Time, HideFlags and LayerMask (the engine can't run here).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public static class Application
    {
        static string s_persistentDataPath;

        /// <summary>Never Android here: the desktop player of the machine it runs on.</summary>
        public static RuntimePlatform platform
        {
            get
            {
                // Editor values never come back, even where Unity would report WindowsEditor or
                // OSXEditor inside the editor.
                if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
                if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>Where the save file lives; the host sets it (default: a temp folder).</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null) s_persistentDataPath = Path.Combine(Path.GetTempPath(), "pigfarm-data");
                Directory.CreateDirectory(s_persistentDataPath);
                return s_persistentDataPath;
            }
            // Unity's persistentDataPath is read-only; here the host may assign any folder, which
            // the getter then creates.
            set { s_persistentDataPath = value; }
        }

        /// <summary>The "StreamingAssets" folder beside Host.ResourcesPath.</summary>
        public static string streamingAssetsPath
        {
            get { return Path.Combine(Path.GetDirectoryName(Host.ResourcesPath.TrimEnd('/', '\\')), "StreamingAssets"); }
        }

        public static int targetFrameRate { get; set; } = -1;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Fixed at false here; Unity reports true on the platforms it supports.
        /// </summary>
        public static bool supportsImageEffects { get { return false; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed and settable here; Unity's width and height are read-only and follow the real
        /// window.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class Debug
    {
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }

        static void Write(string prefix, object message)
        {
            Host.Log.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
    }

    public static class Random
    {
        static System.Random s_random = new System.Random();

        /// <summary>Seeds the generator so a run repeats.</summary>
        public static void InitState(int seed) { s_random = new System.Random(seed); }

        /// <summary>max exclusive (min when max &lt;= min).</summary>
        public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }

        /// <summary>max inclusive.</summary>
        public static float Range(float min, float max)
        {
            float t = s_random.Next(0, (1 << 24) + 1) / (float)(1 << 24);
            return min + (max - min) * t;
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return Host.Step; } }
        public static float time { get { return (float)Runtime.time; } }
        /// <summary>
        /// Simulated seconds, unlike Unity's wall-clock value.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)Runtime.time; } }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61,
    }

    public struct LayerMask
    {
        /// <summary>Unity's built-in layers plus fixed numbers for the layers the game names; -1 otherwise.</summary>
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                case "GUILayer": return 10;
                case "UnActiveGUILayer": return 11;
                case "PostLayer": return 12;
                case "RoadLayer": return 13;
                default: return -1;
            }
        }
    }
}
