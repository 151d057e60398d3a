// Stand-in for Unity's static services: Time, Screen, Application, Debug, Resources, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>One frame is 1/30 s of game time; nothing reads the wall clock.</summary>
    public static class Time
    {
        // Kept in double, so a long run does not lose frames to rounding.
        static double _Time, _Real, _LevelLoaded;

        public static float time { get { return (float)_Time; } }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        /// <summary>
        /// This only grows by the real time the host passes to Advance, unlike Unity, where it
        /// follows the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)_Real; } }
        public static float timeSinceLevelLoad { get { return (float)(_Time - _LevelLoaded); } }
        public static int frameCount { get; internal set; }

        internal static void Advance(float delta, float real)
        {
            deltaTime = delta;
            _Time += delta;
            _Real += real;
        }

        internal static void LevelLoaded() { _LevelLoaded = _Time; }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, settable numbers in this stub, unlike Unity, where Screen.width and
        /// Screen.height are read-only and give the real window size.
        /// </summary>
        public static int width = 1024;
        public static int height = 768;
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        /// <summary>A host setting.</summary>
        public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;

        public static bool isEditor;

        /// <summary>The host reaches its own servers over the local network.</summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static bool isPlaying = true;

        /// <summary>
        /// This is fixed to English unless the host changes it, unlike Unity, which reads the
        /// language of the device.
        /// </summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        /// <summary>The host's data folder.</summary>
        public static string persistentDataPath = System.IO.Path.GetTempPath();

        public static string loadedLevelName { get; internal set; }

        public static int loadedLevel { get; internal set; }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad and runs the registered scene builder.</summary>
        public static void LoadLevel(string name)
        {
            EngineHost.RequestScene(name);
        }

        /// <summary>Done on the next frame.</summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            return EngineHost.RequestSceneAsync(name);
        }

        /// <summary>Logs the URL.</summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        /// <summary>
        /// This stub drops the context object and logs only the message, unlike Unity, where the
        /// context marks the object the message belongs to.
        /// </summary>
        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        /// <summary>Editor lines: nothing is drawn.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    public class TextAsset : Object
    {
        internal byte[] _Bytes;

        public string text { get { return new StreamReader(new MemoryStream(_Bytes)).ReadToEnd(); } }

        public byte[] bytes { get { return _Bytes; } }
    }

    public static class Resources
    {
        /// <summary>The folder that holds Resources/&lt;path&gt;.*; a host or test setting.</summary>
        public static string Root = FindRoot();

        static string FindRoot()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                string r = Path.Combine(d.FullName, "Resources");
                if (File.Exists(Path.Combine(d.FullName, "Game.sln")) && Directory.Exists(r)) return r;
            }
            return Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        /// <summary>A data file as a TextAsset; anything else is a blank placeholder named after the path.</summary>
        public static Object Load(string path)
        {
            return Load(path, null);
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            string file = DataFile(path);
            if (file != null && (type == null || type == typeof(TextAsset) || type == typeof(Object)))
            {
                return new TextAsset { name = Path.GetFileName(path), _Bytes = File.ReadAllBytes(file) };
            }
            if (type == typeof(TextAsset)) return null;
            if (type == null || type == typeof(Object)) type = ArtType(path);
            if (type == typeof(GameObject)) return EngineHost.Prefab(path);
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || typeof(Component).IsAssignableFrom(type)) return null;
            Object art = (Object)Activator.CreateInstance(type);
            art.name = path;
            return art;
        }

        /// <summary>What an untyped load of art gives, by the folder it lies in.</summary>
        static Type ArtType(string path)
        {
            string folder = path.Split('/')[0];
            if (folder == "Fonts") return typeof(Font);
            if (folder.Contains("Prefab")) return typeof(GameObject);
            if (folder == "Sounds" || folder == "Audio" || folder == "Music") return typeof(AudioClip);
            return typeof(Texture2D);
        }

        /// <summary>Nothing to unload; done at once.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true };
        }

        static string DataFile(string path)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(path);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
        }
    }

    /// <summary>A dictionary; Save writes it as JSON to FilePath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _Values = new Dictionary<string, object>();
        static string _FilePath;

        /// <summary>Where Save writes; setting it reads what the file holds.</summary>
        public static string FilePath
        {
            get { return _FilePath; }
            set
            {
                _FilePath = value;
                _Values = new Dictionary<string, object>();
                if (value == null || !File.Exists(value)) return;
                var saved = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(value));
                foreach (var p in saved)
                {
                    string v = p.Value[1];
                    if (p.Value[0] == "i") _Values[p.Key] = int.Parse(v, CultureInfo.InvariantCulture);
                    else if (p.Value[0] == "f") _Values[p.Key] = float.Parse(v, CultureInfo.InvariantCulture);
                    else _Values[p.Key] = v;
                }
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return _Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object v;
            return _Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return _Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetInt(string key, int value) { _Values[key] = value; }

        public static void SetFloat(string key, float value) { _Values[key] = value; }

        public static void SetString(string key, string value) { _Values[key] = value; }

        public static bool HasKey(string key) { return _Values.ContainsKey(key); }

        public static void DeleteKey(string key) { _Values.Remove(key); }

        public static void DeleteAll() { _Values.Clear(); }

        public static void Save()
        {
            // Without a FilePath this does nothing, so the values are lost when the process ends,
            // unlike Unity, whose PlayerPrefs keep their values on the device's own storage.
            if (_FilePath == null) return;
            var saved = _Values.ToDictionary(p => p.Key, p => new[] {
                p.Value is int ? "i" : p.Value is float ? "f" : "s", Convert.ToString(p.Value, CultureInfo.InvariantCulture) });
            File.WriteAllText(_FilePath, JsonSerializer.Serialize(saved));
        }
    }
}
