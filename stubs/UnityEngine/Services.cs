// Stand-in for the Unity engine: log, application, saved preferences, input, camera, screen,
// JSON serialization and resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static readonly object gate = new object();

        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogException(Exception e) { Write(e, LogType.Exception); }

        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (gate)
            {
                Console.WriteLine(text);
                Application.Raise(text, type);
            }
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static int targetFrameRate;

        /// <summary>
        /// The stack trace passed to listeners is always empty, whereas Unity passes one with each
        /// message, subject to its stack trace logging settings.
        /// </summary>
        internal static void Raise(string text, LogType type) { logMessageReceived?.Invoke(text, "", type); }

        public static void Quit()
        {
            // Logs the call and ends the process at once with exit code 0, so no quit callbacks
            // run, whereas Unity calls OnApplicationQuit on its objects first and ignores Quit in
            // the editor.
            Debug.Log("Application.Quit");
            Console.Out.Flush();
            Environment.Exit(0);
        }

        /// <summary>
        /// Only logs the address, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    }

    /// <summary>Kept in a JSON file whose path is the setting PLAYERPREFS_FILE.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedPath;

        static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                return string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "quantummoves-playerprefs.json") : path;
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                // A change of PLAYERPREFS_FILE makes the next access reload from the new file,
                // unlike Unity, whose store is fixed for the application.
                if (values == null || loadedPath != path)
                {
                    loadedPath = path;
                    values = new Dictionary<string, object>();
                    if (File.Exists(path))
                        foreach (var pair in JsonNode.Parse(File.ReadAllText(path)).AsObject())
                        {
                            JsonElement e = pair.Value.GetValue<JsonElement>();
                            values[pair.Key] = e.ValueKind == JsonValueKind.String ? e.GetString()
                                : e.TryGetInt32(out int i) ? i : (object)e.GetSingle();
                        }
                }
                return values;
            }
        }

        /// <summary>
        /// Each change is written to the file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = value;
            File.WriteAllText(loadedPath, JsonSerializer.Serialize(values));
        }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) File.WriteAllText(loadedPath, JsonSerializer.Serialize(values));
        }

        public static void DeleteAll()
        {
            Values.Clear();
            File.WriteAllText(loadedPath, "{}");
        }
    }

    public enum KeyCode { None, Return, Escape, Space, A, D, U }

    /// <summary>Set by the host for the next frame.</summary>
    public static class Input
    {
        static bool held, wasHeld, down;
        static HashSet<KeyCode> pending = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();

        public static void SetMouse(bool pressed) { held = pressed; }

        public static void PressKey(KeyCode key) { pending.Add(key); }

        internal static void BeginFrame()
        {
            down = held && !wasHeld;
            wasHeld = held;
            keys = pending;
            pending = new HashSet<KeyCode>();
        }

        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        /// <summary>
        /// GetKey is true only in the frame after PressKey, just as GetKeyDown is, while Unity's
        /// GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetButtonDown(string buttonName) { return buttonName == "Submit" && keys.Contains(KeyCode.Return); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed and writable sizes, whereas Unity reads them from the actual display or window.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
        public static float dpi = 96;
    }

    /// <summary>An orthographic camera looking down the z axis.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        float HalfWidth { get { return orthographicSize * pixelWidth / pixelHeight; } }

        /// <summary>
        /// The camera's rotation is ignored and the projection is always orthographic, whereas
        /// Unity applies the rotation and the camera's own projection mode.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 rel = world - transform.position;
            return new Vector3((rel.x / HalfWidth + 1) / 2 * pixelWidth, (rel.y / orthographicSize + 1) / 2 * pixelHeight, rel.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (screen.x / pixelWidth * 2 - 1) * HalfWidth, c.y + (screen.y / pixelHeight * 2 - 1) * orthographicSize, c.z + screen.z);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    /// <summary>Reads the Resources folder beside the program: .json files.</summary>
    public static class Resources
    {
        static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(Folder, path + ".json");
            if (!File.Exists(file)) return null;
            if (typeof(T) == typeof(TextAsset)) return (T)(Object)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            return (T)Read(typeof(T), file);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Folder, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*.json").OrderBy(f => f, StringComparer.Ordinal).Select(f => (T)Read(typeof(T), f)).ToArray();
        }

        static Object Read(Type type, string file)
        {
            var asset = ScriptableObject.CreateInstance(type);
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }
    }

    /// <summary>Public and [SerializeField] fields of the runtime type; enums as numbers.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return Write(obj).ToJsonString(); }

        public static T FromJson<T>(string json)
        {
            object obj = Activator.CreateInstance(typeof(T), true);
            FromJsonOverwrite(json, obj);
            return (T)obj;
        }

        public static void FromJsonOverwrite(string json, object target) { Fill(JsonNode.Parse(json).AsObject(), target); }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(MonoBehaviour); t = t.BaseType) chain.Insert(0, t);
            return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField)));
        }

        static JsonNode Write(object value)
        {
            switch (value)
            {
                case null: return null;
                case string s: return JsonValue.Create(s);
                case Enum e: return JsonValue.Create(Convert.ToInt32(e));
                case bool b: return JsonValue.Create(b);
                case int i: return JsonValue.Create(i);
                case long l: return JsonValue.Create(l);
                case float f: return JsonValue.Create(f);
                case double d: return JsonValue.Create(d);
                case IList list: return new JsonArray(list.Cast<object>().Select(Write).ToArray());
            }
            var obj = new JsonObject();
            foreach (FieldInfo f in Fields(value.GetType())) obj[f.Name] = Write(f.GetValue(value));
            return obj;
        }

        static void Fill(JsonObject node, object target)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
                if (node.TryGetPropertyValue(f.Name, out JsonNode v) && v != null)
                    f.SetValue(target, Read(v, f.FieldType, f.GetValue(target)));
        }

        static object Read(JsonNode node, Type type, object existing)
        {
            if (type == typeof(string)) return node.GetValue<JsonElement>().ToString();
            if (type.IsEnum) return Enum.ToObject(type, node.GetValue<int>());
            if (type.IsPrimitive) return node.Deserialize(type);
            if (type.IsArray)
            {
                var items = node.AsArray();
                Array a = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(Read(items[i], type.GetElementType(), null), i);
                return a;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonNode item in node.AsArray()) list.Add(Read(item, type.GetGenericArguments()[0], null));
                return list;
            }
            object obj = existing ?? Activator.CreateInstance(type, true);
            Fill(node.AsObject(), obj);
            return obj;
        }
    }
}
