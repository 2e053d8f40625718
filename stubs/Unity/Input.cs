// Stand-in for the phone's input devices (Unity's Input: keys, pointer, gyroscope, location) and
// for the Android activity the code calls through AndroidJavaClass/AndroidJavaObject. The console
// sets their state; the activity keeps brightness and volume and reads the MAC from this machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, Alpha2 = 50, Alpha3 = 51, N = 110, R = 114, S = 115, T = 116, V = 118 }

    public class Gyroscope
    {
        public Quaternion attitude { get; set; } = Quaternion.identity;
        Vector3 device = new Vector3(0, -1, 0);
        /// <summary>Set (the console's `tilt`) in the phone's own axes, upright portrait by default; read in
        /// the screen's axes, as the code compares it with down while the screen is landscape-left (the
        /// phone turned onto its left edge, `tilt -1 0 0`).</summary>
        public Vector3 gravity
        {
            get => Screen.orientation == ScreenOrientation.LandscapeLeft ? new Vector3(-device.y, device.x, device.z) : device;
            set => device = value;
        }
    }

    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public struct LocationInfo
    {
        public float latitude { get; internal set; }
        public float longitude { get; internal set; }
        public float altitude { get; internal set; }
        public float horizontalAccuracy { get; internal set; }
        public double timestamp { get; internal set; }
    }

    /// <summary>This machine has no location device: the user has not enabled it.</summary>
    public class LocationService
    {
        public bool isEnabledByUser => false;
        public LocationServiceStatus status { get; private set; }
        public LocationInfo lastData => default;
        public void Start() => status = LocationServiceStatus.Failed;
        public void Stop() => status = LocationServiceStatus.Stopped;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseUp;
        public static Vector3 mousePosition { get; internal set; }
        public static Gyroscope gyro { get; } = new Gyroscope();
        public static LocationService location { get; } = new LocationService();

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

        /// <summary>Keys and the button release last one frame.</summary>
        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseUp = false;
        }
    }

    public class AndroidJavaObject
    {
        protected readonly Func<string, object[], object> handler;
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        internal AndroidJavaObject(Func<string, object[], object> handler) { this.handler = handler; }

        public void Call(string method, params object[] args) => handler(method, args);
        public T Call<T>(string method, params object[] args) => (T)handler(method, args);
        public T Get<T>(string field) => (T)fields[field];
        public T GetStatic<T>(string field) => (T)fields[field];
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base((m, a) => null)
        {
            if (className == "com.unity3d.player.UnityPlayer") fields["currentActivity"] = Activity.Object;
        }
    }

    /// <summary>The app's Android activity: answers the calls the code makes and keeps their state.</summary>
    public static class Activity
    {
        public static int Bright = 128, Volume = 5, MaxVolume = 15;
        public static string PackageName = "com.example.vrclient", VersionName = "1.0.0";
        static string callbackObject, callbackMethod;
        internal static readonly AndroidJavaObject Object = new AndroidJavaObject(Answer);

        static object Answer(string method, object[] args)
        {
            switch (method)
            {
                case "getPackageName": return PackageName;
                case "getPackageManager":
                    return new AndroidJavaObject((m, a) =>
                    {
                        var info = new AndroidJavaObject((m2, a2) => null);
                        info.fields["versionName"] = VersionName;
                        return info;
                    });
                case "U3DTransmitInfo": return Transmit(args[0] as string ?? ((string[])args[0])[0]);
                case "GetPositionPermission": return false;
                case "GPSServerISOpen": return false;
                case "GPSServerToOpen": return null;
                case "GetBright": return Bright;
                case "SetBright": Bright = (int)args[0]; Debug.Log("activity: bright " + Bright); return null;
                case "GetMaxVolumn": return MaxVolume;
                case "GetCurrentVolumn": return Volume;
                case "SetVolumn": Volume = Mathf.Clamp((int)args[0], 0, MaxVolume); Debug.Log("activity: volume " + Volume); return null;
                case "HasNotchInScreen": return false;
                case "GetStatusBarHeight": return 0;
            }
            Debug.LogError("activity: no method " + method);
            return null;
        }

        static string Transmit(string cmd)
        {
            if (cmd.StartsWith("set_callback:"))
            {
                var p = cmd.Substring("set_callback:".Length).Split(',');
                callbackObject = p[0];
                callbackMethod = p[1];
            }
            else if (cmd.StartsWith("get_property:ro.board.platform")) return SystemInfo.processorType;
            else if (cmd == "4K_supported") return "true";
            else if (cmd == "wlan_mac")
            {
                var nic = NetworkInterface.GetAllNetworkInterfaces()
                    .FirstOrDefault(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length == 6);
                return nic == null ? null : string.Join(":", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("x2")));
            }
            else Debug.Log("activity: " + cmd);
            return "";
        }

        /// <summary>The camera read a code: handed to the registered callback object and method as
        /// "scan_code:result=" + the code (AndroidScanningCode.GetData takes what follows the first '=').</summary>
        public static bool Scan(string text)
        {
            var go = callbackObject == null ? null : GameObject.Find(callbackObject);
            if (go == null) return false;
            foreach (var c in go.components.OfType<MonoBehaviour>().ToList())
            {
                var m = c.GetType().GetMethod(callbackMethod, new[] { typeof(string) });
                if (m != null)
                {
                    m.Invoke(c, new object[] { "scan_code:result=" + text });
                    return true;
                }
            }
            return false;
        }
    }
}
