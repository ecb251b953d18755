// Stand-in for Unity's player services (Time, Input, Screen, Application, Debug, Resources,
// JsonUtility, SceneManager): Unity is not on these machines. The example sets the members marked
// "host" as the device and the build would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine {
    public static class Time {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// Every frame lasts 1/60 s here, scaled by timeScale, unlike Unity, where deltaTime is the
        /// measured frame time.
        /// </summary>
        public static float deltaTime => timeScale / 60;

        internal static void Advance() {
            unscaledTime += 1f / 60;
            time += deltaTime;
        }
        internal static void Reset() {
            time = unscaledTime = 0;
            timeScale = 1;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Escape = 27, Space = 32 }

    public struct Touch {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input {
        static List<Touch> touches = new List<Touch>(), nextTouches = new List<Touch>();
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(),
            nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();

        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        // True while a key or a finger is down.
        public static bool anyKey => held.Count > 0 || touches.Any(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled);

        // host: a touch (screen pixels) and key presses for the next frame
        public static void AddTouch(Vector2 position, TouchPhase phase) => nextTouches.Add(new Touch { fingerId = nextTouches.Count, position = position, phase = phase });
        public static void PressKey(KeyCode key) => nextDown.Add(key);
        public static void ReleaseKey(KeyCode key) => nextUp.Add(key);

        internal static void BeginFrame() {
            (touches, nextTouches) = (nextTouches, touches);
            (down, nextDown) = (nextDown, down);
            (up, nextUp) = (nextUp, up);
            held.UnionWith(down);
        }
        internal static void EndFrame() {
            held.ExceptWith(up);
            // Touches last one frame. A finger the host does not add again is gone next frame,
            // without the Ended phase Unity would report.
            touches.Clear(); down.Clear(); up.Clear();
        }
        internal static void Reset() {
            EndFrame();
            held.Clear(); nextTouches.Clear(); nextDown.Clear(); nextUp.Clear();
        }
    }

    public static class Screen {
        // host: the device's screen in pixels
        public static int width = 1080, height = 1920;
    }

    public enum SystemLanguage {
        ChineseSimplified, ChineseTraditional, English, Finnish, French, German, Italian, Japanese, Korean,
        Portuguese, Russian, Spanish, Swedish, Unknown,
    }

    public static class Application {
        // host: the device's language and the folder for saved data
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string persistentDataPath { get; set; } =
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Program")).FullName;
        public static bool isPlaying => true;
        /// <summary>
        /// Quit and OpenURL only print a line here and the program goes on, while Unity's player
        /// closes or opens the address.
        /// </summary>
        public static void Quit() => Console.WriteLine("quit");
        public static void OpenURL(string url) => Console.WriteLine("url " + url);
    }

    public static class Debug {
        // host: a development build
        public static bool isDebugBuild { get; set; }
        public static void Log(object message) => Console.WriteLine("log: " + message);
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    public class TextAsset : Object {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources {
        // An asset the host added under path, else Resources/<path>.json or .txt beside the program.
        public static Object Load(string path) {
            if (Engine.resources.TryGetValue(path, out Object asset)) return asset;
            foreach (string extension in new[] { ".json", ".txt" }) {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    public static class JsonUtility {
        /// <summary>
        /// System.Text.Json fills only public fields and properties here. Private fields marked
        /// SerializeField stay unset, unlike Unity's JsonUtility, which fills them.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }
}

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single, Additive }

    public struct Scene {
        public int buildIndex { get; }
        public string name { get; }
        public Scene(int buildIndex, string name) { this.buildIndex = buildIndex; this.name = name; }
    }

    public static class SceneManager {
        internal static Scene active;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;
        // Loads at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;

        internal static void Loaded() => sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        internal static void Reset() {
            active = default;
            sceneLoaded = null;
        }
    }
}
