// Stand-in for UnityEngine's renderers, Material, Shader and TextMesh (the engine is absent here): they keep the state the game sets and reads back.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3,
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
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";
        // Materials this renderer made for itself by reading .material / .materials.
        [NonSerialized] HashSet<Material> m_OwnInstances;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        /// <summary>No cameras draw here: visible means enabled on an active object.</summary>
        public bool isVisible { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }

        public ShadowCastingMode shadowCastingMode { get { return m_CastShadows; } set { m_CastShadows = value; } }
        public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }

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

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) m_Materials[i] = OwnCopy(m_Materials[i]);
                return (Material[])m_Materials.Clone();
            }
            set { sharedMaterials = value; }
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
        [SerializeField] Transform m_RootBone;
        [SerializeField] bool m_UpdateWhenOffscreen;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        public Transform[] bones { get { return (Transform[])m_Bones.Clone(); } set { m_Bones = value == null ? new Transform[0] : (Transform[])value.Clone(); } }
        public Transform rootBone { get { return m_RootBone; } set { m_RootBone = value; } }
        public bool updateWhenOffscreen { get { return m_UpdateWhenOffscreen; } set { m_UpdateWhenOffscreen = value; } }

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
        [SerializeField] bool m_FlipX;
        [SerializeField] bool m_FlipY;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
        public bool flipY { get { return m_FlipY; } set { m_FlipY = value; } }

        internal override bool GetLocalBounds(out Bounds local)
        {
            if (m_Sprite == null) { local = new Bounds(); return false; }
            local = m_Sprite.bounds;
            return true;
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];
        [SerializeField] bool m_UseWorldSpace = true;
        [SerializeField] float m_StartWidth = 1f;
        [SerializeField] float m_EndWidth = 1f;
        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] Color m_EndColor = Color.white;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }

        public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }
        public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
        public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public Color endColor { get { return m_EndColor; } set { m_EndColor = value; } }

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }

        public void SetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, m_Positions.Length);
            Array.Copy(positions, m_Positions, n);
        }
    }

    public enum TextAnchor
    {
        UpperLeft = 0, UpperCenter = 1, UpperRight = 2,
        MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
        LowerLeft = 6, LowerCenter = 7, LowerRight = 8,
    }

    /// <summary>3D text: only its settings are kept.</summary>
    public class TextMesh : Component
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] int m_FontSize;
        [SerializeField] float m_CharacterSize = 1f;
        [SerializeField] TextAnchor m_Anchor = TextAnchor.UpperLeft;

        public string text { get { return m_Text; } set { m_Text = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public float characterSize { get { return m_CharacterSize; } set { m_CharacterSize = value; } }
        public TextAnchor anchor { get { return m_Anchor; } set { m_Anchor = value; } }
    }

    /// <summary>A shader is only a name here; property names map to stable ids.</summary>
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_ByName = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();
        static readonly List<string> s_PropertyNames = new List<string>();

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

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_PropertyIds.TryGetValue(name, out id))
            {
                id = s_PropertyNames.Count;
                s_PropertyIds[name] = id;
                s_PropertyNames.Add(name);
            }
            return id;
        }

        internal static string PropertyName(int id)
        {
            return id >= 0 && id < s_PropertyNames.Count ? s_PropertyNames[id] : "#" + id;
        }

        public bool isSupported { get { return true; } }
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

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
        public int renderQueue { get { return m_RenderQueue; } set { m_RenderQueue = value; } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        public bool HasProperty(string name) { return m_Props.ContainsKey(name); }
        public bool HasProperty(int nameID) { return HasProperty(Shader.PropertyName(nameID)); }

        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public void SetColor(int nameID, Color value) { SetColor(Shader.PropertyName(nameID), value); }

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

        public Color GetColor(int nameID) { return GetColor(Shader.PropertyName(nameID)); }

        public void SetVector(string name, Vector4 value) { m_Props[name] = value; }
        public void SetVector(int nameID, Vector4 value) { SetVector(Shader.PropertyName(nameID), value); }

        public Vector4 GetVector(string name)
        {
            object v;
            if (m_Props.TryGetValue(name, out v))
            {
                if (v is Vector4) return (Vector4)v;
                if (v is Color) return (Color)v;
            }
            return Vector4.zero;
        }

        public Vector4 GetVector(int nameID) { return GetVector(Shader.PropertyName(nameID)); }

        public void SetFloat(string name, float value) { m_Props[name] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.PropertyName(nameID), value); }

        public float GetFloat(string name)
        {
            object v;
            if (m_Props.TryGetValue(name, out v))
            {
                if (v is float) return (float)v;
                if (v is int) return (int)v;
            }
            return 0f;
        }

        public float GetFloat(int nameID) { return GetFloat(Shader.PropertyName(nameID)); }

        public void SetInt(string name, int value) { m_Props[name] = (float)value; }
        public int GetInt(string name) { return (int)GetFloat(name); }

        public void SetTexture(string name, Texture value) { m_Props[name] = value; }
        public void SetTexture(int nameID, Texture value) { SetTexture(Shader.PropertyName(nameID), value); }

        public Texture GetTexture(string name)
        {
            object v;
            return m_Props.TryGetValue(name, out v) ? v as Texture : null;
        }

        public Texture GetTexture(int nameID) { return GetTexture(Shader.PropertyName(nameID)); }

        public void SetTextureOffset(string name, Vector2 value) { m_Props[name + "_ST.offset"] = value; }
        public void SetTextureScale(string name, Vector2 value) { m_Props[name + "_ST.scale"] = value; }

        public Vector2 GetTextureOffset(string name)
        {
            object v;
            return m_Props.TryGetValue(name + "_ST.offset", out v) ? (Vector2)v : Vector2.zero;
        }

        public Vector2 GetTextureScale(string name)
        {
            object v;
            return m_Props.TryGetValue(name + "_ST.scale", out v) ? (Vector2)v : Vector2.one;
        }

        public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }

        public string[] shaderKeywords
        {
            get { return new List<string>(m_Keywords).ToArray(); }
            set { m_Keywords.Clear(); if (value != null) foreach (string k in value) m_Keywords.Add(k); }
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (KeyValuePair<string, object> p in mat.m_Props) m_Props[p.Key] = p.Value;
        }
    }
}
