// Stand-in for UnityEngine's renderers, Material, Shader and TextMesh (the engine is absent here): they keep the state the game sets and reads back.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
    }
}

namespace UnityEngine
{
    using UnityEngine.Rendering;

    /// <summary>Base of the renderers: materials, shadow flags, sorting and world bounds. Its own <c>enabled</c>, as in Unity.</summary>
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] ShadowCastingMode m_CastShadows = ShadowCastingMode.On;
        [SerializeField] bool m_ReceiveShadows = true;
        // Materials this renderer made for itself by reading .material / .materials.
        [NonSerialized] HashSet<Material> m_OwnInstances;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public ShadowCastingMode shadowCastingMode { get { return m_CastShadows; } set { m_CastShadows = value; } }
        public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>The first material, first copied for this renderer alone (so changes do not touch other users).</summary>
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = OwnCopy(m_Materials[0]);
                return m_Materials[0];
            }
            set { sharedMaterial = value; } // the next read makes this renderer's own copy
        }

        Material OwnCopy(Material m)
        {
            if (m != null && m_OwnInstances != null && m_OwnInstances.Contains(m)) return m;
            Material copy = m != null ? new Material(m) : new Material(Shader.Find("Standard")) { name = "Default-Material" };
            copy.name = copy.name + " (Instance)";
            Own(copy);
            return copy;
        }

        void Own(Material m)
        {
            if (m == null) return;
            if (m_OwnInstances == null) m_OwnInstances = new HashSet<Material>();
            m_OwnInstances.Add(m);
        }

        /// <summary>Stand-in hook: the box in local space that the renderer draws, if any.</summary>
        internal virtual bool GetLocalBounds(out Bounds local)
        {
            local = new Bounds();
            return false;
        }

        /// <summary>World-space axis-aligned box around what is drawn (an empty box at the position when nothing is).</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local;
                if (!GetLocalBounds(out local)) return new Bounds(transform.position, Vector3.zero);
                return TransformBounds(transform.localToWorldMatrix, local);
            }
        }

        internal static Bounds TransformBounds(Matrix4x4 m, Bounds b)
        {
            Vector3 c = m.MultiplyPoint3x4(b.center);
            Vector3 e = b.extents;
            Vector3 we = new Vector3(
                Math.Abs(m.m00) * e.x + Math.Abs(m.m01) * e.y + Math.Abs(m.m02) * e.z,
                Math.Abs(m.m10) * e.x + Math.Abs(m.m11) * e.y + Math.Abs(m.m12) * e.z,
                Math.Abs(m.m20) * e.x + Math.Abs(m.m21) * e.y + Math.Abs(m.m22) * e.z);
            return new Bounds(c, we * 2f);
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override bool GetLocalBounds(out Bounds local)
        {
            MeshFilter f = GetComponent<MeshFilter>();
            if (f != null && f.sharedMesh != null)
            {
                local = f.sharedMesh.bounds;
                return true;
            }
            local = new Bounds();
            return false;
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] Mesh m_Mesh;
        [SerializeField] Transform[] m_Bones = new Transform[0];

        public Transform[] bones { get { return (Transform[])m_Bones.Clone(); } set { m_Bones = value == null ? new Transform[0] : (Transform[])value.Clone(); } }

        public Bounds localBounds
        {
            get { return m_Mesh != null ? m_Mesh.bounds : new Bounds(); }
            set { if (m_Mesh != null) m_Mesh.bounds = value; }
        }

        internal override bool GetLocalBounds(out Bounds local)
        {
            local = localBounds;
            return m_Mesh != null;
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }

        internal override bool GetLocalBounds(out Bounds local)
        {
            if (m_Sprite == null) { local = new Bounds(); return false; }
            local = m_Sprite.bounds;
            return true;
        }
    }

    /// <summary>3D text: only its settings are kept.</summary>
    public class TextMesh : Component
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Color m_Color = Color.white;

        public string text { get { return m_Text; } set { m_Text = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    /// <summary>A shader is only a name here; property names map to stable ids.</summary>
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_ByName = new Dictionary<string, Shader>();

        public Shader() { }

        /// <summary>Every name resolves (there is no shader library to miss from); the same name gives the same Shader.</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader s;
            if (!s_ByName.TryGetValue(name, out s) || s == null)
            {
                s = new Shader();
                s.name = name;
                s_ByName[name] = s;
            }
            return s;
        }
    }

    /// <summary>A material keeps its shader and a table of named properties.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        readonly HashSet<string> m_Keywords = new HashSet<string>();

        [SerializeField] Shader m_Shader;
        [SerializeField] int m_RenderQueue = -1;

        public Material() { }

        public Material(Shader shader) { m_Shader = shader; }

        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException("source");
            name = source.name;
            m_Shader = source.m_Shader;
            m_RenderQueue = source.m_RenderQueue;
            foreach (KeyValuePair<string, object> p in source.m_Props) m_Props[p.Key] = p.Value;
            foreach (string k in source.m_Keywords) m_Keywords.Add(k);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetColor(string name, Color value) { m_Props[name] = value; }

        /// <summary>An unset colour reads as white (the usual shader default).</summary>
        public Color GetColor(string name)
        {
            object v;
            if (m_Props.TryGetValue(name, out v))
            {
                if (v is Color) return (Color)v;
                if (v is Vector4) return (Vector4)v;
            }
            return Color.white;
        }

        public void SetTexture(string name, Texture value) { m_Props[name] = value; }

        public Texture GetTexture(string name)
        {
            object v;
            return m_Props.TryGetValue(name, out v) ? v as Texture : null;
        }
    }
}
