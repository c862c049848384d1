// Stand-in for Unity's rendering and media (plain): no geometry is drawn; each camera clears the
// screen (one colour) to its backgroundColor and gets OnPostRender; art is a blank placeholder
// with a name; a MovieTexture plays for its duration in simulated time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    /// A blank placeholder texture: its pixels are one colour.
    public class Texture2D : Texture
    {
        Color fill = new Color(0, 0, 0, 0);

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        /// Copies the screen (one colour) into this texture.
        public void ReadPixels(Rect source, int destX, int destY) { fill = Rendering.screenColor; }

        public void Apply() { }

        public Color[] GetPixels() { return Enumerable.Repeat(fill, width * height).ToArray(); }
    }

    public class MovieTexture : Texture
    {
        float start;
        bool playing;

        /// Length in seconds (set by the builder).
        public float duration { get; set; }

        public bool isPlaying { get { return playing && Time.time - start < duration; } }

        public void Play()
        {
            if (isPlaying) return;
            start = Time.time;
            playing = true;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        /// Names a shader (the same one for the same name).
        public static Shader Find(string name)
        {
            Shader s;
            if (!found.TryGetValue(name, out s))
                found[name] = s = new Shader { name = name };
            return s;
        }

        internal static void Clear() { found.Clear(); }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; color = new Color(1, 1, 1, 1); }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }

        public Color GetColor(string propertyName)
        {
            Color c;
            return colors.TryGetValue(propertyName, out c) ? c : new Color(0, 0, 0, 0);
        }
    }

    public class Renderer : Component
    {
        Material shared;
        bool own;

        public bool enabled = true;

        public Material sharedMaterial
        {
            get { return shared; }
            set { shared = value; own = false; }
        }

        /// Reading it gives this renderer its own copy of the shared material (once).
        public Material material
        {
            get
            {
                if (!own)
                {
                    shared = shared == null ? new Material(Shader.Find("Diffuse")) { name = "Default-Diffuse (Instance)" }
                        : new Material(shared) { name = shared.name + " (Instance)" };
                    own = true;
                }
                return shared;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public void SetVertexCount(int count)
        {
            Array.Resize(ref positions, Math.Max(0, count));
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            positions[index] = position;
        }

        /// The line's points (host side).
        public Vector3[] Positions { get { return (Vector3[])positions.Clone(); } }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0.02f);
        /// Viewport in 0..1 of the screen.
        public Rect rect = new Rect(0, 0, 1, 1);

        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
    }

    public class AudioClip : Object
    {
        /// Length in seconds (set by the builder).
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
    }

    /// A texture drawn on the screen, placed by its transform (x, y in 0..1 of the screen, from
    /// the bottom; scale adds to its size) and its pixelInset (pixels).
    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Rect pixelInset;

        /// Screen rect with y from the top.
        Rect ScreenRect()
        {
            Vector3 p = transform.position, s = transform.localScale;
            float w = s.x * Screen.width + pixelInset.width, h = s.y * Screen.height + pixelInset.height;
            float x = p.x * Screen.width + pixelInset.x, bottom = p.y * Screen.height + pixelInset.y;
            return new Rect(x, Screen.height - bottom - h, w, h);
        }

        /// Adds every enabled GUITexture to the draw list, under the OnGUI calls.
        internal static void DrawAll()
        {
            foreach (var g in Engine.Active<GUITexture>().ToList())
                GUI.drawing.Add(new GUIEntry { kind = "GUITexture", rect = g.ScreenRect(), text = "tex:" + (g.texture == null ? "null" : g.texture.name) });
        }
    }

    internal static class Rendering
    {
        internal static Color screenColor = new Color(0, 0, 0, 1);
    }

    public static partial class Engine
    {
        static partial void RenderCameras()
        {
            foreach (var cam in Active<Camera>().ToList())
            {
                if (cam == null) continue;
                Rendering.screenColor = cam.backgroundColor;
                Message(cam.gameObject, "OnPostRender");
            }
        }

        static partial void ResetRendering()
        {
            Rendering.screenColor = new Color(0, 0, 0, 1);
            Shader.Clear();
            ResetGUI();
        }
    }
}
