// Stand-in for the Unity engine (not rebuilt): Time, Application, Screen, Debug, PlayerPrefs, Resources, JsonUtility, scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using EngineStandIn;

namespace UnityEngine
{
    /// <summary>Follows the stand-in's frame loop, which runs at the real clock's pace.</summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Equals time in this stub. In Unity, fixedTime advances in whole fixed-timestep steps and
        /// can lag behind time.
        /// </summary>
        public static float fixedTime => time;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        TizenPlayer = 23
    }

    public enum SystemLanguage
    {
        English, French, German, Italian, Portuguese, Russian, Spanish
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer in this stub, and the two lines below always give false and English.
        /// Unity reports the real platform, whether it is mobile, and the device's language.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform => false;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static string streamingAssetsPath => AppContext.BaseDirectory + "StreamingAssets";
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>NotReachable when the env var NO_INTERNET=1 is set.</summary>
        public static NetworkReachability internetReachability =>
            Environment.GetEnvironmentVariable("NO_INTERNET") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url)
        {
            // Only prints the URL. Unity hands it to the system to open, for example in a browser.
            Console.WriteLine("Application.OpenURL: " + url);
        }

        /// <summary>Ends the run: the start stops after the current command.</summary>
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Host.QuitRequested = true;
        }
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        LandscapeLeft = 3
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub, and setting orientation does not swap them. Unity
        /// reports the actual screen size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    /// <summary>Writes to stdout, one line per call.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    /// <summary>
    /// Kept in one JSON file: the env var PLAYERPREFS_FILE, else playerprefs.json in the current directory.
    /// Loaded at first use; written by Save and when the run ends.
    /// </summary>
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            WriteIndented = true,
            NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        private static Store store;

        private static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string p && p != "" ? p : "playerprefs.json";

        private static Store Data
        {
            get
            {
                if (store == null)
                {
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), Options) : new Store();
                }
                return store;
            }
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, Options));
        }

        public static bool HasKey(string key) => Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Data.Ints.Remove(key);
            Data.Floats.Remove(key);
            Data.Strings.Remove(key);
        }

        public static void DeleteAll()
        {
            store = new Store();
        }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.Ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Data.Floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.Strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            Data.Ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            DeleteKey(key);
            Data.Floats[key] = value;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            Data.Strings[key] = value;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    /// <summary>Text assets from Resources/ beside the running assembly.</summary>
    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".txt", ".csv", ".json", ".xml", ".bytes" };

        public static Object Load(string path)
        {
            foreach (string ext in TextExtensions)
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    /// <summary>Hands on to System.Text.Json with public fields included.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// System.Text.Json also writes public properties and skips private [SerializeField]
        /// fields. Unity's JsonUtility writes only serialized fields.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), Options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        /// <summary>
        /// Stays 0 until Complete sets it to 1. Unity reports progress while the load goes on.
        /// </summary>
        public float progress { get; private set; }
        public override bool keepWaiting => !isDone;

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>A load replaces the scene with the one registered under the name (Host.RegisterScene) at the next frame.</summary>
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.RequestScene(sceneName);
    }
}
