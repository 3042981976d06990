// Stand-in for Unity's engine services (not the real engine): Time, Application, Debug, Screen, PlayerPrefs
// (kept in memory, saved to a JSON file), Resources (a registry of assets by path that the host and tests fill),
// ScriptableObject and SceneManagement (scenes loaded by name through builders the host or tests register).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        private static float scale = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Unity reads a real clock that moves within a frame. In this stub the value stays equal
        /// to unscaledTime, which changes only when Advance is called.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get => scale;
            set => scale = Math.Max(0f, value);
        }

        internal static void Advance(float realDelta)
        {
            unscaledDeltaTime = realDelta;
            deltaTime = realDelta * scale;
            unscaledTime += realDelta;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            scale = 1f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
            frameCount = 0;
        }
    }

    public static class Application
    {
        /// <summary>
        /// These are fixed values here, where Unity returns the version and product name set in the
        /// project's player settings.
        /// </summary>
        public static string version => "1.0.0";
        public static string productName => "LORRETEC";
        public static bool isPlaying => true;

        /// <summary>The addresses the game asked the system to open, latest last.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>Sends OnApplicationQuit to every running script, as the player does when it closes.</summary>
        public static void Quit()
        {
            // Unlike a built Unity player, nothing closes here: the process keeps running after
            // the broadcast and the save.
            Engine.Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        internal static void Reset() => OpenedUrls.Clear();
    }

    public static class Debug
    {
        /// <summary>When false, Log and LogWarning lines are not written (errors always are).</summary>
        public static bool Verbose { get; set; } = true;

        public static void Log(object message)
        {
            if (Verbose) Console.WriteLine(message);
        }

        public static void Log(object message, Object context) => Log(message);

        public static void LogWarning(object message)
        {
            if (Verbose) Console.WriteLine("Warning: " + message);
        }

        public static void LogWarning(object message, Object context) => LogWarning(message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);

        public static void LogError(object message, Object context) => LogError(message);

        public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);

        /// <summary>
        /// Both DrawLine overloads are empty in this stub; Unity draws the line in the editor's
        /// Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Unknown;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        /// <summary>The file Save writes: PLAYERPREFS_PATH, or playerprefs.json in the working folder.</summary>
        public static string FilePath =>
            Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") is string p && p.Length > 0 ? p : "playerprefs.json";

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    values = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) ?? values;
                return values;
            }
        }

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out object v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out object v) && (v is double || v is float) ? Convert.ToSingle(v) : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));

        /// <summary>Forgets what is in memory; the next read loads the file again.</summary>
        internal static void ResetMemory() => values = null;
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Puts an asset at a path (no extension), as the project's Resources folders would hold it.
        /// A GameObject becomes a prefab asset: it stays out of the scene until instantiated.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) go.transform.root.gameObject.isAsset = true;
            assets[path] = asset;
        }

        public static Object Load(string path) => assets.TryGetValue(path, out Object o) && o ? o : null;

        public static Object Load(string path, Type type) => As(Load(path), type);

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        public static Object[] LoadAll(string path, Type type)
        {
            string folder = path.TrimEnd('/');
            return assets.Where(a => a.Key == folder || folder.Length == 0 || a.Key.StartsWith(folder + "/"))
                .Select(a => As(a.Value, type)).Where(o => o != null).ToArray();
        }

        /// <summary>Every object of the type that is loaded: assets, and scene objects whether active or not.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.AllObjects())
            {
                if (go is T g) found.Add(g);
                found.AddRange(go.ComponentList.Where(c => !c.destroyed).OfType<T>());
            }
            found.AddRange(assets.Values.Where(a => a && !(a is GameObject)).OfType<T>());
            return found.Distinct().ToArray();
        }

        private static Object As(Object o, Type type)
        {
            if (o == null) return null;
            if (type.IsInstanceOfType(o)) return o;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        internal static void Clear() => assets.Clear();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.Created();
            return so;
        }

        internal void Created()
        {
            var m = Engine.FindMethod(GetType(), "Awake", null);
            if (m != null && m.GetParameters().Length == 0) Engine.Invoke(this, m, null);
            m = Engine.FindMethod(GetType(), "OnEnable", null);
            if (m != null && m.GetParameters().Length == 0) Engine.Invoke(this, m, null);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static string activeScene = "";
        private static string pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>What a scene holds, as code: the host or a test registers it, since engine scenes are not written.</summary>
        public static void RegisterScene(string name, Action build) => builders[name] = build;

        public static Scene GetActiveScene() => new Scene(activeScene);

        /// <summary>As in Unity, the load completes at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) => pending = sceneName;

        /// <summary>
        /// The mode is ignored. An Additive load here still destroys the current scene's root
        /// objects and reports Single, whereas Unity keeps the objects already loaded.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => pending = sceneName;

        internal static void LoadPendingScene()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            foreach (GameObject go in Engine.SceneObjects().Where(g => g.transform.parent == null && !g.keptOnLoad))
                go.DestroyNow();
            activeScene = name;
            // A name with no registered builder still empties the scene and becomes the active
            // scene here. Unity logs an error and does not load a scene that is not in the build.
            if (builders.TryGetValue(name, out Action build))
                Engine.Build(build);
            Debug.Log("Scene loaded: " + name);
            sceneLoaded?.Invoke(new Scene(name), LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            builders.Clear();
            activeScene = "";
            pending = null;
            sceneLoaded = null;
        }
    }
}
