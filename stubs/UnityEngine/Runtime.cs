// Stand-in for the Unity engine: time, input, logging, application, PlayerPrefs, Resources, scene
// management and the Inspector's attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float real)
        {
            realtimeSinceStartup += real;
            deltaTime = real * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = time = realtimeSinceStartup = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum KeyCode
    {
        None, Space, Mouse0, UpArrow, DownArrow, LeftArrow, RightArrow, E, K, L, P, Q
    }

    // Keys pressed by the host program stay down for one frame.
    public static class Input
    {
        // held: keys that are down; down: keys that went down since the last frame ended.
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly Dictionary<string, KeyCode> buttons = new Dictionary<string, KeyCode>
        {
            { "Jump", KeyCode.Space }
        };

        internal static void Press(KeyCode key)
        {
            held.Add(key);
            down.Add(key);
        }

        internal static void Release(KeyCode key) => held.Remove(key);
        internal static void EndFrame() => down.Clear();

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Only the left button, through Mouse0, can report a press; other button numbers always
        /// give false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down.Contains(KeyCode.Mouse0);
        /// <summary>
        /// Only Jump is mapped, and an unknown name gives false; Unity's Input Manager defines more
        /// buttons and throws for a name that is not set up.
        /// </summary>
        public static bool GetButtonDown(string name) => buttons.TryGetValue(name, out var key) && down.Contains(key);

        public static float GetAxisRaw(string axis)
        {
            // Only the arrow keys count, and an unknown axis gives 0; Unity's default axes also
            // read keys such as A, D, W, S and joysticks, and it throws for an axis that is not
            // set up.
            if (axis == "Horizontal") return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
            return axis == "Vertical" ? (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0) : 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log("log", message?.ToString() ?? "Null");
        public static void LogError(object message) => Engine.Log("error", message?.ToString() ?? "Null");
        public static void Break() => Engine.Log("log", "Debug.Break: the editor would pause here");
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Application
    {
        // Quitting writes the PlayerPrefs, as the engine does.
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.Log("log", "Application.Quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    // All values live in one file, written by Save(); FilePath says which (the host program sets it).
    public static class PlayerPrefs
    {
        static string path = "playerprefs.txt";
        /// <summary>
        /// Unity keeps PlayerPrefs in a store of the platform; here they are read from the file at
        /// FilePath the first time any value is used, and again after FilePath changes.
        /// </summary>
        static Dictionary<string, object> values;

        public static string FilePath
        {
            get { return path; }
            set { path = value; values = null; }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(path))
                    foreach (var line in File.ReadAllLines(path).Where(l => l.Length > 2))
                    {
                        var parts = line.Split('\t');
                        string key = Unescape(parts[1]), v = Unescape(parts[2]);
                        values[key] = parts[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                            : parts[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return values;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public static void Save()
        {
            File.WriteAllLines(path, Values.Select(kv =>
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Escape(kv.Key) + "\t"
                + Escape(kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() => text;
    }

    // Assets the host program registers under a path, else files of the Resources folder beside the
    // program: text files load as TextAssets, .png files as blank sprites named after the file.
    public static class Resources
    {
        static readonly Dictionary<string, Object> files = new Dictionary<string, Object>();

        internal static void Clear() => files.Clear();

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        public static Object Load(string path)
        {
            if (Engine.TryGetResource(path, out var asset)) return asset;
            if (files.TryGetValue(path, out asset)) return asset;
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            if (File.Exists(basePath + ".png")) asset = new Sprite { name = name };
            else if (File.Exists(basePath + ".txt")) asset = new TextAsset(File.ReadAllText(basePath + ".txt")) { name = name };
            if (asset != null) files[path] = asset;
            return asset;
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped; Unity's HeaderAttribute keeps it in its header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute() { }
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped; Unity's RangeAttribute keeps them in fields of those names.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestLoad(Engine.SceneIndex(sceneName));
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
        public static Scene GetActiveScene() => Engine.ActiveScene;
    }
}
