// Stand-in for Unity's runtime services: Time, Input, Application, PlayerPrefs, Debug, Resources,
// Screen, SystemInfo, the script attributes, and the small value types that go with them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = EngineHost.FrameStep;
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            deltaTime = time = timeSinceLevelLoad = unscaledTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1;
            fixedDeltaTime = EngineHost.FrameStep;
        }
    }

    public enum KeyCode
    {
        F,
        I,
        LeftControl
    }

    public struct Touch
    {
        public int tapCount;
        public Vector2 position;
    }

    /// <summary>Reads the input state the host set for this frame.</summary>
    public static class Input
    {
        public static bool GetKey(KeyCode key) => EngineHost.Keys.Contains(key);
        public static bool GetKey(string name) => Enum.TryParse(name, true, out KeyCode key) && GetKey(key);
        public static bool GetKeyUp(KeyCode key) => EngineHost.Released.Contains(key);
        public static bool GetButton(string name) => EngineHost.Buttons.Contains(name);
        public static bool GetButtonDown(string name) => EngineHost.Pressed.Contains(name);
        public static float GetAxis(string name) => EngineHost.Axes.TryGetValue(name, out var v) ? v : 0f;
        public static bool GetMouseButtonUp(int button) => EngineHost.Released.Contains("mouse" + button);
        public static Vector3 mousePosition => EngineHost.MousePosition;
        public static bool anyKeyDown => EngineHost.Pressed.Count > 0;
        public static bool touchSupported => EngineHost.TouchSupported;
        public static int touchCount => EngineHost.TapCount > 0 ? 1 : 0;

        public static Touch GetTouch(int index)
        {
            if (index >= touchCount) throw new ArgumentException("Index out of bounds.");
            return new Touch { tapCount = EngineHost.TapCount, position = EngineHost.MousePosition };
        }
    }

    public static class Application
    {
        public const string DataFolderVariable = "STANDIN_PERSISTENT_DATA_PATH";

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable(DataFolderVariable);
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".standin-player");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static bool isEditor => EngineHost.IsEditor;

        // There is no browser: the address goes to the log.
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    /// <summary>Values kept in PlayerPrefs.json in the persistent data folder.</summary>
    public static class PlayerPrefs
    {
        private static string _loadedFrom;
        private static Dictionary<string, string> _strings;
        private static Dictionary<string, float> _floats;

        private sealed class Stored
        {
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
        }

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static void Load()
        {
            var file = FilePath;
            if (_loadedFrom == file) return;
            var stored = File.Exists(file) ? JsonSerializer.Deserialize<Stored>(File.ReadAllText(file)) : new Stored();
            _strings = stored.Strings;
            _floats = stored.Floats;
            _loadedFrom = file;
        }

        private static void Save() =>
            File.WriteAllText(FilePath, JsonSerializer.Serialize(new Stored { Strings = _strings, Floats = _floats }));

        internal static void Forget() => _loadedFrom = null;

        public static string GetString(string key, string defaultValue = "")
        {
            Load();
            return _strings.TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Load();
            _strings[key] = value;
            Save();
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            Load();
            return _floats.TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Load();
            _floats[key] = value;
            Save();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message?.ToString(), Console.Out);
        public static void LogWarning(object message) => Write("Warning: " + message, Console.Out);
        public static void LogError(object message) => Write("Error: " + message, Console.Error);

        private static void Write(string line, TextWriter writer)
        {
            EngineHost.Log.Add(line);
            writer.WriteLine(line);
        }
    }

    /// <summary>The asset registry the host fills with EngineHost.AddResource.</summary>
    public static class Resources
    {
        private static IEnumerable<Object> Under(string path)
        {
            var folder = path.TrimEnd('/');
            return EngineHost.ResourceAssets.Where(p => p.Key == folder || p.Key.StartsWith(folder + "/")).Select(p => p.Value);
        }

        public static T Load<T>(string path) where T : Object =>
            EngineHost.ResourceAssets.TryGetValue(path, out var asset) ? asset as T : null;

        public static T[] LoadAll<T>(string path) where T : Object => Under(path).OfType<T>().ToArray();

        public static Object[] LoadAll(string path, Type type) => Under(path).Where(type.IsInstanceOfType).ToArray();
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects => true;
    }

    public enum HideFlags
    {
        DontSave = 52
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
