// Stand-in for the Unity engine's device and platform parts (UnityEngine): time, input, screen, application,
// resources, player prefs (kept in a file in persistentDataPath), WWW (a real HTTP POST), Social (Unity's local
// platform) and the scene manager. The host (example/) sets the device's values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Debug
    {
        public static void Log(object message) { Player.Print("log: " + message); }
        public static void Break() { }
    }

    public enum KeyCode { None, Return, Escape, UpArrow, DownArrow, LeftArrow, RightArrow, Menu, Tab, JoystickButton0 }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

    public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static DeviceOrientation deviceOrientation = DeviceOrientation.Portrait;
        public static bool multiTouchEnabled;
        internal static bool mouseHeld, mouseDown, mouseUp;
        internal static KeyCode keyDown, keyUp;

        /// <summary>
        /// Only one key can be down, and one up, in a frame here. Unity reports every key that
        /// changed.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return key == keyDown; }
        public static bool GetKeyUp(KeyCode key) { return key == keyUp; }
        /// <summary>
        /// Only button 0 ever reads as pressed in this stub, while Unity also reports the other
        /// mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width = 640, height = 960;
        public static ScreenOrientation orientation;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
    }

    public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer }

    public enum SystemLanguage { English, Japanese, Korean }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isEditor { get { return false; } }
        public static string persistentDataPath = ".";

        public static void OpenURL(string url) { Player.Print("open url: " + url); }
        public static void Quit() { Player.Quit(); }
    }

    public static class Resources
    {
        /// <summary>
        /// Loads only text files named path + ".txt" from a Resources folder beside the program and
        /// returns null otherwise. Unity loads assets of any type that were built into Resources.
        /// </summary>
        public static Object Load(string path)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Load()
        {
            values = System.IO.File.Exists(File)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
                : new Dictionary<string, string>();
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue; }
        /// <summary>
        /// Each Set call here writes the whole file at once, while Unity writes PlayerPrefs to disk
        /// only on Save or when the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value.ToString(); Save(); }
        public static string GetString(string key) { return values.TryGetValue(key, out var v) ? v : ""; }
        public static void SetString(string key, string value) { values[key] = value; Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(values));
        }
    }

    public class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string error;
        public string text;

        // Posts at once: the request is done before the coroutine that yields it resumes.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var content = new ByteArrayContent(postData);
            if (headers.TryGetValue("Content-Type", out var type)) content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(type);
            try
            {
                var response = http.PostAsync(url, content).Result;
                text = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }
    }

    public class LocalUser
    {
        public bool authenticated;

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
    }

    // Unity's local social platform: scores of a signed-in user are kept while the program runs.
    public static class Social
    {
        public static LocalUser localUser = new LocalUser();
        internal static readonly List<string> scores = new List<string>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (localUser.authenticated) scores.Add(board + " " + score);
            callback(localUser.authenticated);
        }

        public static void ShowLeaderboardUI()
        {
            Player.Print("leaderboard: " + (scores.Count == 0 ? "no scores" : string.Join(", ", scores)));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Player.LoadLater(sceneName); }
    }
}
