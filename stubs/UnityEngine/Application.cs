// Stand-in for Unity (not Unity itself): Time, Input, Debug, Application, PlayerPrefs, Resources, WWW,
// Screen and SceneManager, with the Advertisements and EventSystems namespaces the game names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float realtimeSinceStartup { get { return (float)Engine.realTime; } }

        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = 0f;
            time = 0f;
            timeScale = 1f;
        }
    }

    public static class Input
    {
        static bool pressed, wasPressed, nextPressed;
        static Vector2 nextPosition;

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressed && !wasPressed; }
        public static bool GetMouseButton(int button) { return button == 0 && pressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !pressed && wasPressed; }

        internal static void Set(bool down, Vector2 position)
        {
            nextPressed = down;
            nextPosition = position;
        }

        internal static void Advance()
        {
            wasPressed = pressed;
            pressed = nextPressed;
            mousePosition = nextPosition;
        }

        internal static void Reset()
        {
            pressed = wasPressed = nextPressed = false;
            mousePosition = nextPosition = Vector2.zero;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public static class Application
    {
        // The data folder: GAME_DATA_PATH, or a folder of the user's that lasts across runs.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "island-cats");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static bool isShowingSplashScreen { get { return false; } }

        // Writes a blank placeholder PNG to persistentDataPath/path a frame later.
        public static void CaptureScreenshot(string filename) { Engine.screenshots.Add(filename); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => int.Parse(p[1]))
                        : new Dictionary<string, int>();
                return values;
            }
        }

        static void Write() { File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value)); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Write();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }

        internal static void Reset() { values = null; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        // A file of that name, whatever its extension, in the Resources folder beside the program.
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            if (file == null || typeof(T) != typeof(TextAsset)) return null;
            return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } as T;
        }
    }

    // A real HTTP GET, started at once.
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task<string> request;

        public WWW(string url) { request = client.GetStringAsync(url, cancel.Token); }

        public bool isDone { get { return request.IsCompleted; } }
        public string error
        {
            get
            {
                if (request.IsFaulted) return request.Exception.GetBaseException().Message;
                return request.IsCanceled ? "canceled" : null;
            }
        }
        public string text { get { return request.Status == TaskStatus.RanToCompletion ? request.Result : ""; } }
        public void Dispose() { cancel.Cancel(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the start of the next frame.
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        // No ad is ever shown by Unity's ads here.
        public static bool isShowing { get { return false; } }
    }
}

namespace UnityEngine.EventSystems
{
    // Only here so that the namespace exists for the game's using.
    public class EventSystem : MonoBehaviour { }
}
