// Stand-in for UnityEngine's rendering objects (Renderer, MeshRenderer, LineRenderer, Material, Shader,
// Texture, Texture2D, Sprite, RenderSettings, QualitySettings): they keep what is set; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats;

        // Local extents of the drawn mesh (Unity's unit cube by default; no meshes in the stand-in).
        public Bounds localBounds { get; } = new Bounds(Vector3.zero, Vector3.one);

        public virtual Bounds bounds => Collider.WorldBox(transform, localBounds.center, localBounds.size);

        Material[] Mats => mats ??= new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };

        public Material sharedMaterial
        {
            get => Mats.Length > 0 ? Mats[0] : null;
            set
            {
                if (Mats.Length == 0)
                {
                    mats = new Material[1];
                }
                mats[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])Mats.Clone();
            set => mats = (Material[])value.Clone();
        }

        // Reading material(s) copies each shared material once into an instance owned by this renderer.
        public Material material
        {
            get => Mats.Length > 0 ? Instance(0) : null;
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < Mats.Length; i++)
                {
                    Instance(i);
                }
                return sharedMaterials;
            }
            set => sharedMaterials = value;
        }

        Material Instance(int i)
        {
            Material m = mats[i];
            if (m != null && m.owner != this)
            {
                m = new Material(m) { name = m.name + " (Instance)", owner = this };
                mats[i] = m;
            }
            return m;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public float startWidth = 1f;
        public float endWidth = 1f;
        public float widthMultiplier = 1f;
        public bool useWorldSpace = true;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, Math.Max(0, value));
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];

        public int GetPositions(Vector3[] result)
        {
            int n = Math.Min(result.Length, positions.Length);
            Array.Copy(positions, result, n);
            return n;
        }

        public override Bounds bounds
        {
            get
            {
                if (positions.Length == 0)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds b = new Bounds(World(0), Vector3.zero);
                for (int i = 1; i < positions.Length; i++)
                {
                    b.Encapsulate(World(i));
                }
                b.Expand(Mathf.Max(startWidth, endWidth) * widthMultiplier);
                return b;
            }
        }

        Vector3 World(int i) => useWorldSpace ? positions[i] : transform.TransformPoint(positions[i]);
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        static Shader()
        {
            Engine.OnReset += () => found.Clear();
        }

        Shader()
        {
        }

        // The same Shader object for the same name.
        public static Shader Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            // Any non-null name gives a shader in this stub. Unity's Shader.Find returns null when
            // no shader has that name.
            if (!found.TryGetValue(name, out Shader s))
            {
                found[name] = s = new Shader { name = name };
            }
            return s;
        }
    }

    // Keeps its properties by name; "_Color" is color, "_MainTex" is mainTexture, "<tex>_ST" its scale and offset.
    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        [NonSerialized] internal Renderer owner;
        public Shader shader;
        public int renderQueue = 2000;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = "";
            props["_Color"] = Color.white;
            props["_MainTex"] = null;
            props["_MainTex_ST"] = new Vector4(1f, 1f, 0f, 0f);
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            props = new Dictionary<string, object>(source.props);
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public Vector2 mainTextureOffset
        {
            get => GetTextureOffset("_MainTex");
            set => SetTextureOffset("_MainTex", value);
        }

        public Vector2 mainTextureScale
        {
            get => GetTextureScale("_MainTex");
            set => SetTextureScale("_MainTex", value);
        }

        /// <summary>
        /// In this stub this is true for the three names the constructor sets and for any name once
        /// set. Unity answers from the properties the material's shader declares, so setting a name
        /// that shader lacks does not make it true there.
        /// </summary>
        public bool HasProperty(string name) => props.ContainsKey(name);

        T Get<T>(string name, T fallback) => props.TryGetValue(name, out object v) && v is T t ? t : fallback;

        public void SetColor(string name, Color value) => props[name] = value;
        public Color GetColor(string name) => Get(name, default(Color));
        public void SetTexture(string name, Texture value) => props[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);

        Vector4 ST(string name) => Get(name + "_ST", new Vector4(1f, 1f, 0f, 0f));
        public Vector2 GetTextureOffset(string name) => new Vector2(ST(name).z, ST(name).w);
        public Vector2 GetTextureScale(string name) => new Vector2(ST(name).x, ST(name).y);

        public void SetTextureOffset(string name, Vector2 value)
        {
            Vector4 st = ST(name);
            props[name + "_ST"] = new Vector4(st.x, st.y, value.x, value.y);
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            Vector4 st = ST(name);
            props[name + "_ST"] = new Vector4(value.x, value.y, st.z, st.w);
        }
    }

    public class Texture : Object
    {
        protected Texture()
        {
        }

        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Only the size is kept in this stub. Unity's constructor also allocates pixel data, in a
        /// default format with mipmaps, that GetPixel and SetPixel work on.
        /// </summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        Sprite()
        {
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        // pivot is given normalized (0..1) and kept in pixels, as Unity reports it.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
                name = texture != null ? texture.name : ""
            };
    }

    public static class RenderSettings
    {
        static RenderSettings()
        {
            Engine.OnReset += Reset;
            Reset();
        }

        public static Color ambientSkyColor;
        public static Color ambientEquatorColor;
        public static Color ambientGroundColor;
        public static float ambientIntensity;
        public static Material skybox;

        // Unity's ambientLight is the sky color under another name.
        public static Color ambientLight
        {
            get => ambientSkyColor;
            set => ambientSkyColor = value;
        }

        static void Reset()
        {
            ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1f);
            ambientEquatorColor = new Color(0.114f, 0.125f, 0.133f, 1f);
            ambientGroundColor = new Color(0.047f, 0.043f, 0.035f, 1f);
            ambientIntensity = 1f;
            skybox = null;
        }
    }

    public static class QualitySettings
    {
        static QualitySettings()
        {
            Engine.OnReset += () => shadowDistance = 150f;
        }

        public static float shadowDistance = 150f;
    }
}
