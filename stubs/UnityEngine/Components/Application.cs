// Stand-in for UnityEngine's Application, Screen, Debug, Random, PlayerPrefs and LayerMask (Unity is the host and
// is not rebuilt). Host-facing setters: Application.SetPersistentDataPath, Screen.SetResolution,
// LayerMask.SetLayerName.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        static string persistentPath;

        static Application()
        {
            Engine.OnReset += () =>
            {
                targetFrameRate = -1;
            };
        }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        // Writable folder: the host's choice, else $UNITY_PERSISTENT_DATA_PATH, else a folder in the temp dir.
        public static string persistentDataPath
        {
            get
            {
                string p = persistentPath ?? Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Path.GetTempPath(), "unity-standin");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static void SetPersistentDataPath(string path) => persistentPath = path;

        /// <summary>
        /// Gives the folder of the running assembly, not Unity's Assets folder in the editor or the
        /// player's data folder.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        /// <summary>
        /// Chosen from the host operating system, so it is never IPhonePlayer or Android, as it
        /// would be on those devices in Unity.
        /// </summary>
        public static RuntimePlatform platform { get; } =
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        public static int targetFrameRate = -1;

        internal static void Log(string message, string stackTrace, LogType type) => logMessageReceived?.Invoke(message, stackTrace, type);
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        /// <summary>
        /// Takes effect at once, whereas Unity applies a resolution change at the end of the frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            (type == LogType.Log ? Console.Out : Console.Error).WriteLine(type == LogType.Log ? text : type + ": " + text);
            // The stack trace passed to logMessageReceived is always empty in this stub, unlike
            // Unity's.
            Application.Log(text, "", type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        public static float value => (float)rng.NextDouble();

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
    }

    // Kept in memory; Save writes them to PlayerPrefs.txt in Application.persistentDataPath, read back on first use.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string loadedFrom;

        static PlayerPrefs()
        {
            Engine.OnReset += () => prefs = null;
        }

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Prefs
        {
            get
            {
                string file = FilePath;
                if (prefs == null || loadedFrom != file)
                {
                    prefs = new Dictionary<string, object>();
                    loadedFrom = file;
                    if (File.Exists(file))
                    {
                        foreach (string[] p in File.ReadAllLines(file).Select(l => l.Split('\t')).Where(p => p.Length == 3))
                        {
                            string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
                            prefs[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                                : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                        }
                    }
                }
                return prefs;
            }
        }

        static T Get<T>(string key, T defaultValue) => Prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static void SetFloat(string key, float value) => Prefs[key] = value;
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        /// <summary>
        /// Nothing reaches the file unless Save is called, whereas Unity also writes the prefs when
        /// the application quits.
        /// </summary>
        public static void Save()
        {
            File.WriteAllLines(FilePath, Prefs.Select(kv =>
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t"
                + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }
    }

    public struct LayerMask
    {
        // Unity's built-in layers; the project's own are set by the host with SetLayerName.
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        int mask;

        public int value
        {
            get => mask;
        }

        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };

        public static void SetLayerName(int layer, string name) => names[layer] = name ?? "";

        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
    }
}
