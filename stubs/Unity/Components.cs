// Stand-in for Unity's assets and built-in components the code calls: textures, sprites,
// materials, meshes, renderers, colliders with a real ray test (Physics), cameras with a real
// projection, canvases, audio, fonts and text measuring, and the immediate-mode GUI (draws nothing).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public int anisoLevel { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth and format arguments are ignored.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; }
        /// <summary>
        /// Empty here; Unity frees the texture's hardware resources.
        /// </summary>
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// rect and pivot are ignored, and the sprite takes its name from the texture; in Unity the
        /// rect chooses the part of the texture shown.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture?.name };
    }

    /// <summary>Reads the picture's size from its PNG or JPEG header.</summary>
    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            // Only width and height are read, from a PNG IHDR or a JPEG start-of-frame marker; no
            // pixels are decoded, unlike Unity, which loads the picture into the texture.
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                tex.width = Be32(data, 16);
                tex.height = Be32(data, 20);
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte marker = data[i + 1];
                    int len = data[i + 2] << 8 | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        tex.height = data[i + 5] << 8 | data[i + 6];
                        tex.width = data[i + 7] << 8 | data[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        static int Be32(byte[] d, int o) => d[o] << 24 | d[o + 1] << 16 | d[o + 2] << 8 | d[o + 3];
    }

    public class Material : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        HashSet<string> keywords = new HashSet<string>();

        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
        public void SetTexture(string name, Texture t) => textures[name] = t;
        public float GetFloat(string name) => floats.TryGetValue(name, out var f) ? f : 0;
        public void SetFloat(string name, float v) => floats[name] = v;
        public void SetInt(string name, int v) => floats[name] = v;
        /// <summary>
        /// Empty: offset and scale are dropped, whereas Unity stores them on the material.
        /// </summary>
        public void SetTextureOffset(string name, Vector2 v) { }
        public void SetTextureScale(string name, Vector2 v) { }
        public void EnableKeyword(string k) => keywords.Add(k);
        public void DisableKeyword(string k) => keywords.Remove(k);

        internal override Object CloneAsset()
        {
            var m = (Material)base.CloneAsset();
            m.floats = new Dictionary<string, float>(floats);
            m.textures = new Dictionary<string, Texture>(textures);
            m.keywords = new HashSet<string>(keywords);
            return m;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public Vector3[] normals { get; set; }
        public Vector2[] uv { get; set; }
        public int[] triangles { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; } = new Mesh();
    }

    public class Renderer : Component
    {
        Material shared;
        /// <summary>
        /// A renderer with no material gets a new empty one here, where Unity gives null.
        /// </summary>
        public Material sharedMaterial { get => shared ??= new Material(); set => shared = value; }
        /// <summary>
        /// material returns the shared instance itself, so a change reaches every renderer sharing
        /// it; Unity's material getter gives the renderer its own copy.
        /// </summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>Ray against the box in its own space (slab test); distance in world units.</summary>
        internal bool Hit(Ray ray, out float distance)
        {
            distance = 0;
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformDirectionScaled(ray.direction);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, hh = { size.x / 2, size.y / 2, size.z / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-9f)
                {
                    if (Math.Abs(oo[i]) > hh[i]) return false;
                    continue;
                }
                float t1 = (-hh[i] - oo[i]) / dd[i], t2 = (hh[i] - oo[i]) / dd[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            if (tmax < Math.Max(tmin, 0)) return false;
            // With the origin inside the box tmin is negative, so the exit point is reported;
            // Unity's raycast does not detect a collider that contains the origin.
            float t = tmin >= 0 ? tmin : tmax;
            Vector3 local = o + d * t + center;
            distance = Vector3.Distance(ray.origin, transform.TransformPoint(local));
            return true;
        }
    }

    /// <summary>The code puts it on the video sphere (SendUV), whose mesh has radius 100 (as CreateSphere
    /// builds it): a ray from outside hits the near surface; from inside nothing (faces point outward).</summary>
    public class MeshCollider : Collider
    {
        internal bool Hit(Ray ray, out float distance)
        {
            distance = 0;
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformDirectionScaled(ray.direction);
            // The collider's mesh is never read; Unity tests the actual triangles.
            float a = Vector3.Dot(d, d), b = Vector3.Dot(o, d), c = Vector3.Dot(o, o) - 100f * 100f, disc = b * b - a * c;
            if (c < 0 || disc < 0) return false;
            float t = (-b - (float)Math.Sqrt(disc)) / a;
            if (t < 0) return false;
            distance = Vector3.Distance(ray.origin, transform.TransformPoint(o + d * t));
            return true;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// Mask -1 covers every layer; Unity's default mask leaves out the Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity, -1);

        /// <summary>The nearest enabled, active BoxCollider or MeshCollider on a layer in the mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            bool found = false;
            foreach (var go in EngineLoop.roots.ToList())
            {
                if (go.destroyed || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (var col in go.components.OfType<Collider>())
                {
                    float dist = 0;
                    if (col.enabled && (col is BoxCollider box ? box.Hit(ray, out dist) : col is MeshCollider mesh && mesh.Hit(ray, out dist))
                        && dist <= maxDistance && (!found || dist < hit.distance))
                    {
                        found = true;
                        hit = new RaycastHit { collider = col, distance = dist, point = ray.origin + ray.direction * dist };
                    }
                }
            }
            return found;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        /// <summary>An orthographic camera (the UI's) shows orthographicSize world units above and below its centre.</summary>
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;

        /// <summary>The active camera on the object named "Main Camera", as Unity's default scene names it.</summary>
        public static Camera main =>
            EngineLoop.roots.Where(g => !g.destroyed && g.name == "Main Camera" && g.activeInHierarchy)
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>
        /// Only rect's size is used; its x and y offsets are not added to screen points, unlike
        /// Unity.
        /// </summary>
        float PixelWidth => (targetTexture?.width ?? Screen.width) * rect.width;
        float PixelHeight => (targetTexture?.height ?? Screen.height) * rect.height;

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            if (orthographic)
                return new Vector3(PixelWidth / 2 + v.x * PixelHeight / 2 / orthographicSize, PixelHeight / 2 + v.y * PixelHeight / 2 / orthographicSize, v.z);
            float f = 1 / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float aspect = PixelWidth / PixelHeight;
            float z = Math.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
            float nx = v.x * f / aspect / z, ny = v.y * f / z;
            return new Vector3((nx + 1) / 2 * PixelWidth, (ny + 1) / 2 * PixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            if (orthographic)
            {
                float k = 2 * orthographicSize / PixelHeight;
                return transform.position + transform.rotation * new Vector3((s.x - PixelWidth / 2) * k, (s.y - PixelHeight / 2) * k, s.z);
            }
            float f = 1 / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float aspect = PixelWidth / PixelHeight;
            float nx = s.x / PixelWidth * 2 - 1, ny = s.y / PixelHeight * 2 - 1;
            var v = new Vector3(nx * aspect * s.z / f, ny * s.z / f, s.z);
            return transform.position + transform.rotation * v;
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Empty: no sound plays.
        /// </summary>
        public void Play() { }
    }

    public enum FontStyle { Normal, Bold }
    public enum VerticalWrapMode { Truncate, Overflow }

    public struct CharacterInfo
    {
        public int advance { get; set; }
    }

    /// <summary>A font whose glyphs are a full em wide for wide (CJK) characters and half an em otherwise.</summary>
    public class Font : Object
    {
        public void RequestCharactersInTexture(string characters, int size) { }

        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            // Always true, with a width taken from the character code alone; Unity returns false
            // for a character not yet requested into the font texture.
            info = new CharacterInfo { advance = ch > 0x2E7F ? size : (size + 1) / 2 };
            return true;
        }

        internal static float Width(string s, int size) => s.Sum(c => c > 0x2E7F ? size : (size + 1) / 2);
    }

    public class TextGenerationSettings
    {
        internal Vector2 extents;
        internal int fontSize;
    }

    /// <summary>Lays text out in lines of the area's width and counts what fits its height.</summary>
    public class TextGenerator
    {
        public int characterCountVisible { get; private set; }

        public bool Populate(string text, TextGenerationSettings settings)
        {
            int size = Math.Max(settings.fontSize, 1);
            int lines = Math.Max(1, (int)(settings.extents.y / size));
            float x = 0;
            int line = 1, count = 0;
            foreach (char c in text ?? "")
            {
                float w = Font.Width(c.ToString(), size);
                // Lines break at the character that overflows rather than at a word boundary,
                // unlike Unity's word wrapping.
                if (c == '\n' || x + w > settings.extents.x)
                {
                    line++;
                    x = 0;
                    if (line > lines) break;
                }
                if (c != '\n') x += w;
                count++;
            }
            characterCountVisible = count;
            return true;
        }
    }

    public class GUILayoutOption { }

    /// <summary>The immediate-mode GUI draws nothing here (there is no renderer).</summary>
    public static class GUILayout
    {
        public static void BeginArea(Rect r) { }
        public static void EndArea() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
    }

    /// <summary>No ICMP leaves this machine: a ping is done at once with no answer (time -1).</summary>
    public sealed class Ping
    {
        public Ping(string address) { }
        public bool isDone => true;
        public int time => -1;
        public void DestroyPing() { }
    }
}
