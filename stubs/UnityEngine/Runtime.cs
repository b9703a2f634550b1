// Stand-in for Unity's runtime services: Time, Debug, PlayerPrefs (kept in a JSON file in the folder
// that PLAYERPREFS_DIR names, by default ~/.local/share/headless-unity), Application, Screen, Input,
// Resources (prefabs the host registers) and JsonUtility (Unity's field rules, written by Newtonsoft.Json).
using System;
using System.Collections.Generic;
using System.IO;
using Headless;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static float timeValue, deltaTimeValue, fixedAccumulator;
        internal static bool inFixedStep;
        public static float time => timeValue;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : deltaTimeValue;
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Reset()
        {
            timeValue = deltaTimeValue = fixedAccumulator = 0;
            unscaledDeltaTime = realtimeSinceStartup = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("[warning] " + message);
        public static void LogError(object message) => Engine.LogError(message?.ToString());
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "headless-unity");
                return Path.Combine(dir, "playerprefs.json");
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    loadedFrom = path;
                    values = File.Exists(path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            // Writes the file on every set, where Unity keeps changes in memory until
            // PlayerPrefs.Save or quit; there is no Save here.
            File.WriteAllText(loadedFrom, JsonConvert.SerializeObject(values, Formatting.Indented));
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
        public static void SetInt(string key, int value) => Set(key, (long)value);
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is double d ? (float)d : defaultValue;
        public static void SetFloat(string key, float value) => Set(key, (double)value);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() { Values.Clear(); if (File.Exists(loadedFrom)) File.Delete(loadedFrom); }
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Fixed to LinuxPlayer, where Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string identifier => "com.example.game";
        /// <summary>Settable here so a host can take the network away.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static readonly List<string> openedUrls = new List<string>();
        /// <summary>
        /// Only records and logs the URL, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { openedUrls.Add(url); Debug.Log("OpenURL " + url); }
        /// <summary>
        /// Sets a flag for the host instead of ending the process as a Unity player does.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); Engine.quitRequested = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable and fixed at start here, where Unity's width and height are read-only and
        /// follow the real window.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum KeyCode { Escape = 27 }

    /// <summary>No keyboard or axis in a headless run: touch input arrives through the UI handlers.</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => false;
        public static float GetAxisRaw(string axisName) => 0f;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Engine.resources.TryGetValue(path, out var o) ? o as T : null;
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, Serialization.Json);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, Serialization.Json);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, Serialization.Json);
    }
}
