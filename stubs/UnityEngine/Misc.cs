// Stand-in for the Unity engine: services (Time, Debug, Application, PlayerPrefs, JsonUtility, Resources, Screen, Input, GUI, WWW), yield instructions, assets, small components and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime => Engine.FrameTime;
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, "", message);
        public static void LogWarning(object message) => Write(LogType.Warning, "Warning: ", message);
        public static void LogError(object message) => Write(LogType.Error, "Error: ", message);
        public static void LogException(Exception e) => Write(LogType.Exception, "Exception: ", e.GetType().Name + ": " + e.Message, e.StackTrace);
        static void Write(LogType type, string prefix, object message, string stack = "")
        {
            string text = message?.ToString() ?? "Null";
            if (Engine.PrintLogs) Console.Out.WriteLine(prefix + text);
            Application.logMessageReceived?.Invoke(text, stack ?? "", type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static LogCallback logMessageReceived;
        internal static string path;
        public static string persistentDataPath
        {
            get
            {
                path ??= Path.Combine(AppContext.BaseDirectory, "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>
        /// Only logs the address; Unity opens it in the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    // Kept in <persistentDataPath>/PlayerPrefs.json, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string> Data { get { if (data == null) Load(); return data; } }
        internal static void Load()
        {
            data = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        public static void SetString(string key, string value) { Data[key] = value; Save(); }
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) ? v : defaultValue;
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json writes public fields and public properties and skips private
        /// [SerializeField] fields, whereas Unity's JsonUtility writes public and [SerializeField]
        /// fields and no properties.
        /// </summary>
        static JsonSerializerOptions Options(bool pretty) => new JsonSerializerOptions
        {
            IncludeFields = true, WriteIndented = pretty,
            NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals,
        };
        public static string ToJson(object obj, bool prettyPrint = false) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), Options(prettyPrint));
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options(false));
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; } = "";
    }

    // Files under <app>/Resources, by path without extension.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path), dir = Path.GetDirectoryName(full);
            // Prefabs can't be loaded here: asking for a GameObject always gives null, while Unity
            // returns the prefab asset.
            if (!Directory.Exists(dir) || typeof(T) == typeof(GameObject)) return null;
            foreach (var f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
            {
                if (f.EndsWith(".meta") || Path.GetFileNameWithoutExtension(f) != Path.GetFileName(full)) continue;
                var o = typeof(T).IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(File.ReadAllText(f)) : (Object)Activator.CreateInstance(typeof(T), true);
                o.name = path;
                return (T)o;
            }
            return null;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    // Mouse button 0 and position, as set by Engine.SetMouse for the following frames.
    public static class Input
    {
        internal static Vector2 nextPos, pos;
        internal static bool nextDown, down;
        public static Vector3 mousePosition => pos;
        public static bool GetMouseButton(int button) => button == 0 && down;
    }

    public static class GUI
    {
        /// <summary>
        /// The position is ignored, and the result depends only on the text matching
        /// Engine.guiLabel; a match also sets Engine.guiHit as a side effect of the assignment.
        /// </summary>
        public static bool Button(Rect position, string text) => text == Engine.guiLabel && (Engine.guiHit = true);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    // A real HTTP GET in the background; yields until it ends.
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task task;
        public string text { get; private set; } = "";
        public string error { get; private set; }
        public WWW(string url)
        {
            task = Task.Run(async () =>
            {
                try
                {
                    using var r = await client.GetAsync(url);
                    text = await r.Content.ReadAsStringAsync();
                    if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e) { error = e.Message; }
            });
        }
        public override bool keepWaiting => !task.IsCompleted;
    }

    public class Material : Object
    {
        public void SetTextureOffset(string name, Vector2 value) { }
    }
    public class Texture : Object { }
    public class Sprite : Object { }
    public class RuntimeAnimatorController : Object { }

    public sealed class Camera : Behaviour { public float orthographicSize = 5; }
    public class Renderer : Component { public bool enabled = true; }
    public sealed class SpriteRenderer : Renderer { }
    public class Collider2D : Behaviour { }
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public string currentState { get; private set; }
        public void Play(string stateName) => currentState = stateName;
        /// <summary>
        /// The value is dropped, so no parameter is stored, unlike Unity's Animator, which keeps it
        /// for its state machine.
        /// </summary>
        public void SetFloat(string name, float value) { }
    }

    public class PropertyAttribute : Attribute { }
    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName, int order = 0) { } }
    public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}
