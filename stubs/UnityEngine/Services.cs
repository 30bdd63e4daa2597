// Stand-in for the Unity engine: the static services (time, prefs, log, input, device, scenes, web).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float time { get { return (float)Engine.clock; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message?.ToString()); }
        public static void LogError(object message) { Write("Error: " + message); }

        static void Write(string line)
        {
            Engine.log.Add(line);
            Console.WriteLine(line);
        }
    }

    /// <summary>The saved preferences, kept in memory.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
    }

    public static class Application
    {
        /// <summary>The device's browser is not here: the URL is logged.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    /// <summary>The device's identity; the host may set it.</summary>
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier = "device-0001";
        public static string operatingSystem = "Android OS 13";
        public static string deviceModel = "Phone";
    }

    public static class QualitySettings
    {
        static int level = 5;
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = index; }
    }

    public enum KeyCode { T }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
    }

    public static class ScreenCapture
    {
        /// <summary>The renderer is not here: writes a blank 1x1 PNG under that name.</summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGNgAAAAAgABSK+kcQAAAABJRU5ErkJggg=="));
        }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Engine.assets.TryGetValue(path, out Object asset) ? asset : null; }
    }

    /// <summary>A real HTTP GET, finished before the coroutine that yields it resumes.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string error;

        public WWW(string url)
        {
            try
            {
                HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame; an unknown name is an error.</summary>
        public static void LoadScene(string sceneName) { Engine.LoadAtEndOfFrame(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(Engine.scenes[sceneBuildIndex].name); }
    }
}
