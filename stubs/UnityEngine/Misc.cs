// Stand-in for Unity's application services (Debug, Application, Input, PlayerPrefs, Resources, Screen, GUI, JsonUtility,
// WWW, scenes) and its visual and audio components (Camera, Animator, SpriteRenderer, AudioSource): headless, blank art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Engine.Print("[log] " + message); }
        public static void LogWarning(object message) { Engine.Print("[warning] " + message); }
        public static void LogError(object message) { Engine.Print("[log error] " + message); }
    }

    public enum RuntimePlatform { WindowsEditor, LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// These are plain assignable fields with fixed start values, while Unity's are read-only
        /// properties of the running build; here isEditor is true while platform says Linux player.
        /// </summary>
        public static bool isEditor = true;
        public static bool runInBackground;
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
        /// <summary>
        /// Only prints the address; no browser opens as it does in Unity.
        /// </summary>
        public static void OpenURL(string url) { Engine.Print("[open url] " + url); }
        // Unity writes the preferences to disk when the application quits.
        public static void Quit() { Engine.Print("[quit]"); PlayerPrefs.Save(); Engine.QuitRequested = true; }
    }

    public enum KeyCode { None, Escape, F1, F2, F11 }

    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        /// <summary>Stand-in only: the key goes down in the next frame.</summary>
        public static void QueueKey(KeyCode key) { lock (queued) queued.Add(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        internal static void NextFrame() { down.Clear(); lock (queued) { down.UnionWith(queued); queued.Clear(); } }
        internal static void Clear() { down.Clear(); lock (queued) queued.Clear(); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string File { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        /// <summary>
        /// Preferences live in a JSON file under persistentDataPath, read on first use and written
        /// only by Save; Unity keeps them in platform storage such as the registry or a plist.
        /// </summary>
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
                return values;
            }
        }
        internal static void Reload() { values = null; }
        public static string GetString(string key) { string v; return Values.TryGetValue(key, out v) ? v : ""; }
        public static int GetInt(string key) { int v; return int.TryParse(GetString(key), out v) ? v : 0; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        /// <summary>Stand-in only: the host declares an asset that the project's Resources folder holds.</summary>
        public static void Register(string path, Object asset) { asset.name = path; assets[path] = asset; }
        public static Object Load(string path) { Object o; return assets.TryGetValue(path, out o) ? o : null; }
        public static T Load<T>(string path) where T : Object, new()
        {
            // A path that is missing, or that holds an asset of another type, gets a new blank T
            // registered in its place, so this never returns null; Unity gives null for a missing
            // asset.
            if (!(Load(path) is T)) Register(path, new T());
            return (T)assets[path];
        }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
        public static int sleepTimeout;
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class GUI
    {
        /// <summary>
        /// Draws nothing, and Button never reports a click, unlike Unity's immediate-mode GUI.
        /// </summary>
        public static void Label(Rect position, string text) { }
        public static bool Button(Rect position, string text) { return false; }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
            T result = (T)Activator.CreateInstance(typeof(T), true);
            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
            {
                FieldInfo f = typeof(T).GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                object v = Convert(p.Value, f.FieldType);
                if (v != null) f.SetValue(result, v);
            }
            return result;
        }

        /// <summary>
        /// Only strings, numbers, booleans and arrays are filled; a nested object or a List field
        /// is left at its default, whereas Unity's JsonUtility fills serializable nested classes
        /// and List&lt;T&gt; fields.
        /// </summary>
        static object Convert(JsonElement e, Type type)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return type == typeof(string) ? e.GetString() : null;
                case JsonValueKind.Number:
                    if (type == typeof(int)) return e.TryGetInt32(out int i) ? i : (int)e.GetDouble();
                    if (type == typeof(long)) return e.GetInt64();
                    if (type == typeof(float)) return (float)e.GetDouble();
                    if (type == typeof(double)) return e.GetDouble();
                    if (type == typeof(string)) return e.GetRawText();
                    return null;
                case JsonValueKind.True: case JsonValueKind.False: return type == typeof(bool) ? e.GetBoolean() : null;
                case JsonValueKind.Array:
                    if (!type.IsArray) return null;
                    var items = e.EnumerateArray().Select(x => Convert(x, type.GetElementType())).ToList();
                    Array a = Array.CreateInstance(type.GetElementType(), items.Count);
                    for (int n = 0; n < items.Count; n++) a.SetValue(items[n], n);
                    return a;
                default: return null;
            }
        }
    }

    /// <summary>A real HTTP GET; the frame loop waits for pending requests, so a request completes within a frame.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        static readonly List<WWW> pending = new List<WWW>();
        readonly Task task;
        public readonly string url;
        public string error { get; private set; }
        public string text { get; private set; }
        public string data { get { return text; } }
        public byte[] bytes { get; private set; }
        public bool isDone { get { return task.IsCompleted && Time.time >= readyAt; } }
        /// <summary>
        /// Gives a new blank 8x8 texture on every read and ignores the downloaded bytes; Unity
        /// decodes the reply as an image.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(8, 8); } }
        /// <summary>Stand-in only: seconds before the reply to this URL is seen (null: in the frame), as on a slow network.</summary>
        public static Func<string, float> Latency;
        readonly float readyAt;

        public WWW(string url)
        {
            this.url = url;
            readyAt = Latency == null ? 0 : Time.time + Latency(url);
            task = Fetch();
            lock (pending) pending.Add(this);
        }

        async Task Fetch()
        {
            try
            {
                using (HttpResponseMessage r = await http.GetAsync(url).ConfigureAwait(false))
                {
                    bytes = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    text = System.Text.Encoding.UTF8.GetString(bytes);
                    if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e) { error = e.InnerException != null ? e.InnerException.Message : e.Message; text = ""; bytes = new byte[0]; }
        }

        internal static void WaitPending()
        {
            WWW[] all;
            lock (pending) { all = pending.ToArray(); pending.Clear(); }
            foreach (WWW w in all) w.task.Wait(TimeSpan.FromSeconds(15));
        }

        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
        public void Dispose() { }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }
    public class Texture2D : Texture { public Texture2D(int width, int height) { this.width = width; this.height = height; } }
    public class Sprite : Object
    {
        /// <summary>
        /// Ignores its arguments and returns a blank sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
    }
    public class AudioClip : Object { }
    public class RuntimeAnimatorController : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// No sound is played by either overload.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main { get { GameObject go = GameObject.FindGameObjectWithTag("MainCamera"); return go == null ? null : go.GetComponent<Camera>(); } }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>Stand-in only: the state last played.</summary>
        public string currentState = "";
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
        public void Play(string stateName) { currentState = stateName; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
        public static Scene GetActiveScene() { return Engine.activeScene; }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}
