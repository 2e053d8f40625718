// Stand-in for Unity's engine services the code calls: Debug, Application, Screen, QualitySettings,
// SystemInfo, PlayerPrefs (a file under persistentDataPath) and Resources (src/Resources, copied to
// the output, as Unity's Assets/Resources).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Messages go to standard error, with errors prefixed by "ERROR ", rather than to Unity's
        /// console and player log.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("ERROR " + message);
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>The console's `net on|off` (Wi-Fi reachability); on by default.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>The app's target platform.</summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = 60;

        /// <summary>Set by the environment variable PERSISTENT_DATA_PATH; else a folder in the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".vrclient");
                Directory.CreateDirectory(p);
                return p;
            }
        }
    }

    public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>A phone held upright; the console does not change it.</summary>
    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1080 by 1920 and changes only when orientation is set, which
        /// swaps the two sides at once; Unity reports the real display size.
        /// </summary>
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        public static int sleepTimeout { get; set; }

        static ScreenOrientation orientation_ = ScreenOrientation.Portrait;
        public static ScreenOrientation orientation
        {
            get => orientation_;
            set
            {
                orientation_ = value;
                bool wide = value == ScreenOrientation.LandscapeLeft;
                int a = Math.Min(width, height), b = Math.Max(width, height);
                width = wide ? b : a;
                height = wide ? a : b;
            }
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    /// <summary>The device facts, read from this machine where it has them.</summary>
    public static class SystemInfo
    {
        public static string deviceModel => Environment.GetEnvironmentVariable("DEVICE_MODEL") ?? "Stand-in Phone";
        public static string deviceUniqueIdentifier => Environment.MachineName;
        public static string operatingSystem => Environment.OSVersion.ToString();
        /// <summary>
        /// The processor frequency is always 2000 and supportsGyroscope is always true, unlike
        /// Unity, which reports the device's own values.
        /// </summary>
        public static int processorFrequency => 2000;
        public static string processorType
        {
            get
            {
                try
                {
                    var line = File.ReadLines("/proc/cpuinfo").FirstOrDefault(l => l.StartsWith("model name"));
                    if (line != null) return line.Split(':')[1].Trim();
                }
                catch (IOException) { }
                return Environment.GetEnvironmentVariable("PROCESSOR_TYPE") ?? "unknown";
            }
        }
        public static bool supportsGyroscope => true;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : "";
        public static void SetString(string key, string value) => Values[key] = value;
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static string FileFor(string path)
        {
            path = path.Replace('\\', '/');
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f).FirstOrDefault();
        }

        static Object Asset(string file, Type want)
        {
            if (loaded.TryGetValue(file + want, out var o)) return o;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
            {
                var tex = new Texture2D(1, 1) { name = name };
                ImageConversion.LoadImage(tex, File.ReadAllBytes(file));
                o = want == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
            }
            else
            {
                o = new TextAsset { name = name, text = File.ReadAllText(file) };
            }
            if (o != null) o.name = name;
            loaded[file + want] = o;
            return o;
        }

        public static Object Load(string path) => Load<Object>(path);

        /// <summary>A file of that name, or else a prefab realized from the component of that name.</summary>
        public static T Load<T>(string path) where T : Object
        {
            // The first file with that name in ordinal order wins whatever its type, so Load<T>
            // gives null when that file is not a T even if another extension would match; Unity
            // picks the asset by type.
            string file = FileFor(path);
            if (file != null)
            {
                return Asset(file, typeof(T)) as T;
            }
            if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object))
                return Realizer.Prefab(path.Replace('\\', '/')) as T;
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path.Replace('\\', '/'));
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Asset(f, typeof(T)) as T).Where(o => o != null).ToArray();
        }

        /// <summary>
        /// This frees nothing, and every loaded asset stays cached; Unity unloads unreferenced
        /// assets and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }
}
