// Stand-in for the phone's display and input devices: a console that reads commands from standard
// input between frames (show, click, hover, drag, type, key, scan, net, look, tilt, wait, quit) and
// runs the engine's loop at the pace of real time.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class DeviceConsole
    {
        static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        static readonly Queue<Action> pending = new Queue<Action>();
        static float waitUntil;
        static GameObject hovered;

        /// <summary>Runs frames until the app quits; commands come from standard input.</summary>
        public static void Run()
        {
            Console.OutputEncoding = Encoding.UTF8;
            EngineLoop.FrameEnded += Input.EndFrame;
            new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) lines.Enqueue(line);
            }) { IsBackground = true }.Start();
            var clock = Stopwatch.StartNew();
            double last = 0;
            while (true)
            {
                if (Time.time >= waitUntil)
                {
                    try
                    {
                        if (pending.Count > 0) pending.Dequeue()();
                        else if (lines.TryDequeue(out var line)) Execute(line);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
                double now = clock.Elapsed.TotalSeconds;
                // Each frame's delta is real elapsed time clamped between 1/60 and 0.1 seconds, so
                // a 0.3 s stall advances the engine by only 0.1 s; Unity sets no lower bound and
                // caps the delta at Time.maximumDeltaTime, a third of a second by default.
                float dt = (float)Math.Min(Math.Max(now - last, 1.0 / 60), 0.1);
                last = now;
                EngineLoop.Frame(dt);
                // The loop aims for 60 frames per second whatever Application.targetFrameRate or
                // QualitySettings.vSyncCount hold, unlike Unity, where those settings pace the
                // frames.
                int sleep = (int)(1000.0 / 60 - (clock.Elapsed.TotalSeconds - now) * 1000);
                if (sleep > 0) Thread.Sleep(sleep);
            }
        }

        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>One console command; a multi-frame command queues its later steps.</summary>
        public static void Execute(string line)
        {
            var p = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0 || p[0].StartsWith("#")) return;
            string arg = p.Length > 1 ? p[1].Trim() : "";
            GameObject target = null;
            if (new[] { "click", "hover", "drag", "type" }.Contains(p[0]))
            {
                string path = p[0] == "click" || p[0] == "hover" ? arg : SplitLast(arg, p[0] == "drag" ? 2 : 1).path;
                target = Find(path);
                if (target == null)
                {
                    Console.WriteLine("no such object: " + path);
                    return;
                }
            }
            switch (p[0])
            {
                case "show":
                    Show(arg);
                    break;
                case "click":
                    Click(target);
                    break;
                case "hover":
                    if (hovered != null) Send<IPointerExitHandler>(hovered, h => h.OnPointerExit(Pointer(hovered)));
                    hovered = target;
                    Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(Pointer(target)));
                    break;
                case "drag":
                    var d = SplitLast(arg, 2);
                    Drag(target, F(d.rest[0]), F(d.rest[1]));
                    break;
                case "type":
                    var field = target.transform.GetComponentsInChildren<InputField>(true).FirstOrDefault();
                    if (field != null) field.text = SplitLast(arg, 1).rest[0];
                    break;
                case "key":
                    if (Enum.TryParse(arg, out KeyCode key)) Input.keysDown.Add(key);
                    else Console.WriteLine("no such key: " + arg);
                    break;
                case "scan":
                    if (!Activity.Scan(arg)) Console.WriteLine("scan: no scan callback registered");
                    break;
                case "net":
                    Application.internetReachability = arg == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                    break;
                case "look":
                    var a = arg.Split(' ');
                    var q = Quaternion.Euler(new Vector3(F(a[1]), F(a[0]), 0));
                    Input.gyro.attitude = q;
                    if (Camera.main != null) Camera.main.transform.localRotation = q;
                    break;
                case "tilt":
                    var t = arg.Split(' ');
                    Input.gyro.gravity = new Vector3(F(t[0]), F(t[1]), F(t[2]));
                    break;
                case "wait":
                    waitUntil = Time.time + F(arg);
                    break;
                case "quit":
                    EngineLoop.Quit();
                    Environment.Exit(0);
                    break;
                default:
                    Console.WriteLine("unknown command: " + p[0]);
                    break;
            }
            Console.Out.Flush();
        }

        /// <summary>A path and the last n space-separated words after it.</summary>
        static (string path, string[] rest) SplitLast(string arg, int n)
        {
            var words = arg.Split(' ');
            if (n == 1 && words.Length > 1)
            {
                int i = arg.IndexOf(' ');
                return (arg.Substring(0, i), new[] { arg.Substring(i + 1) });
            }
            return (string.Join(" ", words.Take(words.Length - n)), words.Skip(words.Length - n).ToArray());
        }

        static bool NameIs(GameObject go, string part) => go.name == part || go.name == part + "(Clone)";

        /// <summary>The first active object (depth first) whose own name and its parents' names end the path;
        /// a path ending in [N] takes the N-th such object (from 0), for same-named clones.</summary>
        public static GameObject Find(string path)
        {
            int nth = 0, b = path.LastIndexOf('[');
            if (path.EndsWith("]") && b > 0 && int.TryParse(path.Substring(b + 1, path.Length - b - 2), out nth)) path = path.Substring(0, b);
            var parts = path.Trim('/').Split('/');
            return EngineLoop.SceneRoots().SelectMany(root => Walk(root.transform)).Where(t =>
            {
                if (!t.gameObject.activeInHierarchy) return false;
                var cur = t;
                for (int i = parts.Length - 1; i >= 0; i--, cur = cur.parent)
                    if (cur == null || !NameIs(cur.gameObject, parts[i])) return false;
                return true;
            }).Skip(nth).FirstOrDefault()?.gameObject;
        }

        static IEnumerable<Transform> Walk(Transform t) => new[] { t }.Concat(t.children.ToList().SelectMany(Walk));

        static Vector2 ScreenPoint(GameObject go)
        {
            var canvas = go.transform.GetComponentInParent<Canvas>();
            var cam = canvas?.worldCamera ?? Camera.main;
            return cam == null ? new Vector2(Screen.width / 2f, Screen.height / 2f) : (Vector2)cam.WorldToScreenPoint(go.transform.position);
        }

        static PointerEventData Pointer(GameObject go, Vector2 delta = default) =>
            new PointerEventData { position = go == null ? Vector2.zero : ScreenPoint(go), delta = delta };

        /// <summary>Sends to the handlers of the nearest object, from the target up, that has one.</summary>
        static void Send<T>(GameObject target, Action<T> call)
        {
            for (var t = target.transform; t != null; t = t.parent)
            {
                var hs = t.gameObject.components.OfType<T>().Where(h => !(h is Behaviour b) || b.enabled).ToList();
                if (hs.Count == 0) continue;
                foreach (var h in hs) call(h);
                return;
            }
        }

        static void Click(GameObject target)
        {
            Input.mousePosition = ScreenPoint(target);
            Send<IPointerDownHandler>(target, h => h.OnPointerDown(Pointer(target)));
            pending.Enqueue(() =>
            {
                Input.mouseUp = true;
                Send<IPointerUpHandler>(target, h => h.OnPointerUp(Pointer(target)));
                Send<IPointerClickHandler>(target, h => h.OnPointerClick(Pointer(target)));
            });
        }

        /// <summary>
        /// No IBeginDragHandler is called and there is no drag threshold; Unity's EventSystem calls
        /// OnBeginDrag before the first OnDrag, once the pointer has moved past
        /// EventSystem.pixelDragThreshold.
        /// </summary>
        static void Drag(GameObject target, float dx, float dy)
        {
            const int steps = 6;
            Vector2 start = ScreenPoint(target), step = new Vector2(dx / steps, dy / steps);
            Input.mousePosition = start;
            Send<IPointerDownHandler>(target, h => h.OnPointerDown(Pointer(target)));
            for (int i = 1; i <= steps; i++)
            {
                int k = i;
                pending.Enqueue(() =>
                {
                    Input.mousePosition = start + step * k;
                    Send<IDragHandler>(target, h => h.OnDrag(new PointerEventData { position = Input.mousePosition, delta = step }));
                });
            }
            // OnEndDrag goes out before OnPointerUp here, while Unity's input module sends
            // OnPointerUp first and then OnEndDrag.
            pending.Enqueue(() =>
            {
                Input.mouseUp = true;
                var e = new PointerEventData { position = Input.mousePosition };
                Send<IEndDragHandler>(target, h => h.OnEndDrag(e));
                Send<IPointerUpHandler>(target, h => h.OnPointerUp(e));
            });
        }

        /// <summary>Prints the active hierarchy under the path (or every scene root).</summary>
        static void Show(string path)
        {
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(path))
                foreach (var r in EngineLoop.SceneRoots()) Print(r.transform, 0, sb);
            else
            {
                var go = Find(path);
                if (go == null) sb.AppendLine("no such object: " + path);
                else Print(go.transform, 0, sb);
            }
            Console.Write(sb.ToString());
        }

        static void Print(Transform t, int depth, StringBuilder sb)
        {
            var go = t.gameObject;
            if (!go.activeInHierarchy || go.hideFlags == HideFlags.HideInHierarchy) return;
            sb.Append(' ', depth * 2).Append(go.name);
            var comps = go.components.Skip(1).Select(c => c.GetType().Name).ToList();
            if (comps.Count > 0) sb.Append(" [").Append(string.Join(", ", comps)).Append(']');
            foreach (var c in go.components)
                switch (c)
                {
                    case Text x when !string.IsNullOrEmpty(x.text): sb.Append(" \"").Append(x.text.Replace("\n", "\\n")).Append('"'); break;
                    case InputField x: sb.Append(" input=\"").Append(x.text).Append('"'); break;
                    case Toggle x: sb.Append(" isOn=").Append(x.isOn); break;
                    case RawImage x when x.texture != null: sb.Append(" texture=").Append(x.texture.name); break;
                    case Renderer x when x.sharedMaterial.mainTexture != null: sb.Append(" texture=").Append(x.sharedMaterial.mainTexture.name); break;
                }
            sb.AppendLine();
            foreach (var ch in t.children.ToList()) Print(ch, depth + 1, sb);
        }
    }
}
