// Stands in for Unity's static services: Time, Input, Application, Screen, Camera, Debug,
// PlayerPrefs, JsonUtility, Resources, ScreenCapture, yield instructions and SceneManager.
// Input, Screen and time are state that the host sets; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class AsyncOperation : YieldInstruction { }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;

        internal static void ResetClock()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0;
            frameCount = 0;
            timeScale = 1f;
        }
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            frameCount++;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323, Mouse1, Mouse2
    }

    /// <summary>Pointer, keys and tilt as the host sets them; a press or release is seen for one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetKeyUp(KeyCode key) => released.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);

        /// <summary>Host call: holds or releases a key.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key)) pressed.Add(key);
            if (!down && held.Remove(key)) released.Add(key);
        }
        /// <summary>Host call: holds or releases a mouse button (0 is the left one or a touch).</summary>
        public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);

        internal static void EndFrame() { pressed.Clear(); released.Clear(); }
        static Input()
        {
            EngineLoop.Resetting += () => { held.Clear(); EndFrame(); mousePosition = acceleration = Vector3.zero; };
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        /// <summary>
        /// isEditor is fixed at false here, while in Unity it is true when the game runs inside the
        /// editor.
        /// </summary>
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// OpenURL and Quit only write a line to the console, and the program keeps running. Unity
        /// opens the address in a browser and closes the player.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[Application] OpenURL " + url);
        public static void Quit() => Console.WriteLine("[Application] Quit");
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static float dpi { get; set; } = 160;
        /// <summary>
        /// The fullscreen argument is ignored; only width and height are stored.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
        static Screen() { EngineLoop.Resetting += () => { SetResolution(1280, 720, true); dpi = 160; }; }
    }

    /// <summary>The main camera: screen pixels are world units.</summary>
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// main is one fixed instance that is never null. Unity returns the first enabled camera
        /// tagged MainCamera, or null when there is none.
        /// </summary>
        public static Camera main { get; } = new Camera();
        /// <summary>
        /// The position comes back unchanged, so screen x and y in pixels are the world x and y,
        /// and z passes through. Unity projects the point through the camera's view.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
        public static void LogError(object message) => Console.WriteLine("[Error] " + message);
        /// <summary>
        /// DrawLine and DrawRay print to the console and ignore duration. Unity draws the line in
        /// the Scene view for that long.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) =>
            Console.WriteLine("[Debug] DrawLine " + start + " " + end + " " + color);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) =>
            Console.WriteLine("[Debug] DrawRay " + start + " " + dir + " " + color);
    }

    /// <summary>A real key-value store, saved as JSON in a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> store;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, JsonElement> Store =>
            store ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();

        public static bool HasKey(string key) => Store.ContainsKey(key);
        public static void SetInt(string key, int value) => Store[key] = JsonSerializer.SerializeToElement(value);
        public static void SetString(string key, string value) => Store[key] = JsonSerializer.SerializeToElement(value);
        public static int GetInt(string key, int defaultValue = 0) =>
            Store.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Store.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Store));
        }
        public static void DeleteAll()
        {
            store = new Dictionary<string, JsonElement>();
            if (File.Exists(FilePath)) File.Delete(FilePath);
        }
        static PlayerPrefs() { EngineLoop.Resetting += DeleteAll; }
    }

    /// <summary>Unity's JSON: public and [SerializeField] fields; no constructor runs on reading.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var buffer = new MemoryStream();
            using (var w = new Utf8JsonWriter(buffer, new JsonWriterOptions { Indented = prettyPrint })) Write(w, obj, obj.GetType());
            return Encoding.UTF8.GetString(buffer.ToArray());
        }
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            using var doc = JsonDocument.Parse(json);
            return Read(doc.RootElement, type);
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new Stack<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Push(t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) yield return f;
        }

        static Type ElementType(Type t) =>
            t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static void Write(Utf8JsonWriter w, object value, Type type)
        {
            if (value == null) { if (type == typeof(string)) w.WriteStringValue(""); else w.WriteNullValue(); return; }
            switch (value)
            {
                case string s: w.WriteStringValue(s); return;
                case bool b: w.WriteBooleanValue(b); return;
                case float f: w.WriteNumberValue(f); return;
                case double d: w.WriteNumberValue(d); return;
                case Enum e: w.WriteNumberValue(Convert.ToInt64(e)); return;
                case IConvertible c when type.IsPrimitive: w.WriteNumberValue(c.ToInt64(null)); return;
                case Object o: w.WriteStartObject(); w.WriteNumber("instanceID", o.GetInstanceID()); w.WriteEndObject(); return;
            }
            Type element = ElementType(type);
            if (element != null)
            {
                w.WriteStartArray();
                foreach (object item in (IEnumerable)value) Write(w, item, element);
                w.WriteEndArray();
                return;
            }
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(value.GetType()))
            {
                w.WritePropertyName(f.Name);
                Write(w, f.GetValue(value), f.FieldType);
            }
            w.WriteEndObject();
        }

        static object Read(JsonElement e, Type type)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ToString();
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.True;
            if (type.IsEnum) return Enum.ToObject(type, e.GetInt64());
            if (type.IsPrimitive) return Convert.ChangeType(e.GetDouble(), type);
            if (typeof(Object).IsAssignableFrom(type)) return null;
            Type element = ElementType(type);
            if (element != null)
            {
                var items = e.EnumerateArray().Select(x => Read(x, element)).ToArray();
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(element, items.Length);
                    for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(item);
                return list;
            }
            object target = RuntimeHelpers.GetUninitializedObject(type);
            foreach (FieldInfo f in Fields(type))
                if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(target, Read(v, f.FieldType));
            return target;
        }
    }

    /// <summary>
    /// Serves what the host hands in with Add (prefabs and assets) by path; art that was not handed
    /// in (Sprite, AudioClip, Texture2D, Material) is a blank placeholder; anything else is null.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<(string, Type), Object> blanks = new Dictionary<(string, Type), Object>();
        static readonly Type[] art = { typeof(Sprite), typeof(AudioClip), typeof(Texture2D), typeof(Texture), typeof(Material) };

        /// <summary>Host call: hands in an asset; a GameObject becomes a prefab, outside the scene.</summary>
        public static void Add(string path, Object asset)
        {
            if (asset is GameObject go) EngineLoop.MarkAsset(go);
            assets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (assets.TryGetValue(path, out Object asset))
            {
                if (asset is GameObject go && !systemTypeInstance.IsInstanceOfType(go))
                    return typeof(Component).IsAssignableFrom(systemTypeInstance) ? go.GetComponent(systemTypeInstance) : null;
                return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
            }
            // Unity's Load gives null for a path that was never handed in. Here a request for
            // Sprite, AudioClip, Texture2D, Texture or Material gets a blank placeholder instead,
            // named after the last path segment and reused for the same path and type. For
            // example, Load<Sprite>("Icons/coin") gives a Sprite named "coin". Asking for Object
            // itself still gives null.
            Type blank = art.FirstOrDefault(t => systemTypeInstance.IsAssignableFrom(t) && systemTypeInstance != typeof(Object));
            if (blank == null) return null;
            if (!blanks.TryGetValue((path, blank), out Object placeholder))
            {
                placeholder = blank == typeof(Texture) ? new Texture2D(1, 1) : (Object)Activator.CreateInstance(blank, true);
                placeholder.name = path.Split('/').Last();
                blanks[(path, blank)] = placeholder;
            }
            return placeholder;
        }

        /// <summary>
        /// A fresh operation is returned and nothing is freed.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        static Resources() { EngineLoop.Resetting += () => { assets.Clear(); blanks.Clear(); }; }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank image of the screen's size under Application.persistentDataPath.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    /// <summary>
    /// Loading a scene takes effect at the start of the next frame: every object not kept with
    /// DontDestroyOnLoad is destroyed, the scene becomes active and sceneLoaded is raised. The host
    /// builds the scene's objects from sceneLoaded. Scenes get build indices as they are first named.
    /// </summary>
    public static class SceneManager
    {
        static readonly List<string> buildScenes = new List<string>();
        static Scene active;
        static string pending;

        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => active;

        /// <summary>Host call: makes the named scene active at once, as the player does at launch.</summary>
        public static void SetStartScene(string name)
        {
            pending = null;
            active = new Scene { name = name, buildIndex = IndexOf(name) };
        }

        static int IndexOf(string name)
        {
            if (!buildScenes.Contains(name)) buildScenes.Add(name);
            return buildScenes.IndexOf(name);
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => pending = sceneName;
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => pending = buildScenes[sceneBuildIndex];

        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            foreach (GameObject go in EngineLoop.SceneObjects())
                if (go.transform.parent == null && !go.keptOnLoad) EngineLoop.DestroyNow(go);
            active = new Scene { name = name, buildIndex = IndexOf(name) };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        static SceneManager()
        {
            EngineLoop.Resetting += () => { pending = null; sceneLoaded = null; active = default; };
        }
    }
}
