// Stand-in for UnityEngine's Camera (the engine is absent here): keeps its settings and does the real projection math from its transform and the Screen size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4,
    }

    public class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_NearClipPlane = 0.3f;
        [SerializeField] float m_FarClipPlane = 1000f;
        [SerializeField] float m_Depth;
        [SerializeField] int m_CullingMask = -1;
        [SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] Color m_BackgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        [SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] bool m_UseOcclusionCulling = true;
        [NonSerialized] float m_Aspect = -1f; // below zero: follows the pixel rect

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
        public bool useOcclusionCulling { get { return m_UseOcclusionCulling; } set { m_UseOcclusionCulling = value; } }

        /// <summary>Normalized viewport rectangle on the screen.</summary>
        public Rect rect { get { return m_Rect; } set { m_Rect = value; } }

        public Rect pixelRect
        {
            get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height); }
            set { m_Rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }

        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }

        /// <summary>Width over height: the pixel rect's unless set explicitly (until ResetAspect).</summary>
        public float aspect
        {
            get
            {
                if (m_Aspect > 0f) return m_Aspect;
                Rect p = pixelRect;
                return p.height > 0f && p.width > 0f ? p.width / p.height : 1f;
            }
            set { m_Aspect = value; }
        }

        public void ResetAspect() { m_Aspect = -1f; }

        // ---- all cameras ----

        static IEnumerable<Camera> LiveCameras()
        {
            foreach (GameObject go in Engine.SceneObjects)
            {
                if (go == null || !go.activeInHierarchy) continue;
                foreach (Camera c in go.GetComponents<Camera>())
                    if (c != null && c.enabled) yield return c;
            }
        }

        /// <summary>The first enabled camera tagged "MainCamera" on an active object (null when none).</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in LiveCameras())
                    if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>The camera rendering right now: never, here.</summary>
        public static Camera current { get { return null; } }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>(LiveCameras());
                // Stable order by depth.
                List<KeyValuePair<int, Camera>> keyed = new List<KeyValuePair<int, Camera>>();
                for (int i = 0; i < list.Count; i++) keyed.Add(new KeyValuePair<int, Camera>(i, list[i]));
                keyed.Sort((a, b) => a.Value.m_Depth != b.Value.m_Depth ? a.Value.m_Depth.CompareTo(b.Value.m_Depth) : a.Key.CompareTo(b.Key));
                Camera[] r = new Camera[keyed.Count];
                for (int i = 0; i < r.Length; i++) r[i] = keyed[i].Value;
                return r;
            }
        }

        public static int allCamerasCount { get { return allCameras.Length; } }

        // ---- matrices (OpenGL convention: the camera space looks down -z) ----

        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Matrix4x4 flip = Matrix4x4.Scale(new Vector3(1f, 1f, -1f));
                return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
            }
        }

        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (!m_Orthographic) return Matrix4x4.Perspective(m_FieldOfView, aspect, m_NearClipPlane, m_FarClipPlane);
                float h = m_OrthographicSize, w = h * aspect;
                return Matrix4x4.Ortho(-w, w, -h, h, m_NearClipPlane, m_FarClipPlane);
            }
        }

        // ---- point conversions ----

        /// <summary>Point in the camera's own frame (+z forward, no scale).</summary>
        Vector3 ToLocal(Vector3 world)
        {
            return Quaternion.Inverse(transform.rotation) * (world - transform.position);
        }

        Vector3 ToWorld(Vector3 local)
        {
            return transform.position + transform.rotation * local;
        }

        /// <summary>Half the view's height and width at distance 1 (perspective) or in world units (orthographic).</summary>
        void HalfExtents(out float halfW, out float halfH)
        {
            halfH = m_Orthographic ? m_OrthographicSize : (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad * 0.5f);
            halfW = halfH * aspect;
        }

        /// <summary>Viewport (0..1 across the camera's view) x, y; z is the distance in front of the camera in world units.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = ToLocal(position);
            float hw, hh;
            HalfExtents(out hw, out hh);
            float x = p.x, y = p.y;
            if (!m_Orthographic)
            {
                // Unity keeps a finite answer for points on the camera plane.
                float z = Math.Abs(p.z) < 1e-7f ? 1e-7f : p.z;
                x /= z;
                y /= z;
            }
            return new Vector3(x / hw * 0.5f + 0.5f, y / hh * 0.5f + 0.5f, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hw, hh;
            HalfExtents(out hw, out hh);
            float x = (position.x - 0.5f) * 2f * hw;
            float y = (position.y - 0.5f) * 2f * hh;
            if (!m_Orthographic)
            {
                x *= position.z;
                y *= position.z;
            }
            return ToWorld(new Vector3(x, y, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(
                p.width != 0f ? (position.x - p.x) / p.width : 0f,
                p.height != 0f ? (position.y - p.y) / p.height : 0f,
                position.z);
        }

        /// <summary>Ray from the near plane through the viewport point.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            Vector3 dir = m_Orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
            return new Ray(origin, dir);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        /// <summary>Nothing is drawn here.</summary>
        public void Render() { }
    }
}
