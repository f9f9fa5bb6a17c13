// Stand-in for Unity's rendering side, which draws nothing: renderers with bounds from their
// object's position and a size the prefab gives, materials that store what is set on them,
// textures with a size, blits that record what each texture or the screen was drawn from, a camera
// with a plain orthographic projection, lights and IMGUI calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>The size of what is drawn, before the object's scale (host-facing).</summary>
        public Vector3 size = Vector3.one;
        [SerializeField] private Material[] m_Materials;
        internal bool wasVisible;

        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));

        public bool isVisible => IsVisibleTo(Camera.main);

        internal bool IsVisibleTo(Camera cam)
        {
            if (!enabled || cam == null || !gameObject.activeInHierarchy) return false;
            var b = bounds;
            Vector3 lo = cam.WorldToViewportPoint(b.min), hi = cam.WorldToViewportPoint(b.max);
            return lo.x <= 1 && hi.x >= 0 && lo.y <= 1 && hi.y >= 0;
        }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set => m_Materials = new[] { value };
        }

        // Like Unity, reading material gives this renderer its own copy of the shared one.
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) m_Materials = new[] { new Material((Shader)null) };
                else if (!m_Materials[0].isInstance) m_Materials[0] = new Material(m_Materials[0]) { isInstance = true };
                return m_Materials[0];
            }
            set => m_Materials = new[] { value };
        }

        public Material[] materials
        {
            get => m_Materials.ToArray();
            set => m_Materials = value.ToArray();
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => EngineHost.Shaders.TryGetValue(name, out var s) ? s : null;
    }

    public class Material : Object
    {
        internal bool isInstance;
        private readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();

        public Shader shader { get; }

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source._offsets) _offsets[p.Key] = p.Value;
            foreach (var p in source._textures) _textures[p.Key] = p.Value;
            foreach (var p in source._vectors) _vectors[p.Key] = p.Value;
        }

        public Vector2 mainTextureOffset
        {
            get => GetTextureOffset("_MainTex");
            set => SetTextureOffset("_MainTex", value);
        }

        public void SetTextureOffset(string name, Vector2 value) => _offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => _offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
        public void SetTexture(string name, Texture value) => _textures[name] = value;
        public Texture GetTexture(string name) => _textures.TryGetValue(name, out var v) ? v : null;
        public void SetVector(string name, Vector4 value) => _vectors[name] = value;
        public Vector4 GetVector(string name) => _vectors.TryGetValue(name, out var v) ? v : default;
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Nothing is drawn, so pixels are not kept.
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public class RenderTexture : Texture
    {
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        /// <summary>What the last Graphics.Blit into this texture drew, and through which material (host-facing).</summary>
        public Texture drawnFrom { get; internal set; }
        public Material drawnWith { get; internal set; }

        public RenderTexture(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height);
        public static void ReleaseTemporary(RenderTexture temp) => temp.destroyed = true;
    }

    public static class Graphics
    {
        /// <summary>The screen, drawn on by a blit with no destination (host-facing).</summary>
        public static RenderTexture screen { get; internal set; } = new RenderTexture(Screen.width, Screen.height);

        public static void Blit(Texture source, RenderTexture dest) => Blit(source, dest, null);

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            dest = dest ?? screen;
            dest.drawnFrom = source;
            dest.drawnWith = mat;
        }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float orthographicSize = 5f;
        [SerializeField] private Rect m_PixelRect = new Rect(0, 0, Screen.width, Screen.height);

        public Rect pixelRect { get => m_PixelRect; set => m_PixelRect = value; }

        public static Camera main =>
            EngineHost.LiveComponents<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera") && !c.gameObject.markedForDestroy);

        private float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = transform.rotation.inverse * (position - transform.position);
            return new Vector3(local.x / (2 * HalfWidth) + 0.5f, local.y / (2 * orthographicSize) + 0.5f, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var x = (position.x / Screen.width - 0.5f) * 2 * HalfWidth;
            var y = (position.y / Screen.height - 0.5f) * 2 * orthographicSize;
            var rot = transform.rotation;
            return new Ray(transform.position + rot * new Vector3(x, y, 0), rot * Vector3.forward);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class GUIContent
    {
        public static readonly GUIContent none = new GUIContent();
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        public static void Label(Rect position, string text) { }
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { }
    }
}
