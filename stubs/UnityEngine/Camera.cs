// Stand-in for UnityEngine's Camera (the engine is absent here): keeps its settings and does the real projection math from its transform and the Screen size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] int m_CullingMask = -1;
        [SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        [NonSerialized] float m_Aspect = -1f; // below zero: follows the pixel rect

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }

        public Rect pixelRect
        {
            get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height); }
            set { m_Rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }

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

        // ---- all cameras ----

        // ---- matrices (OpenGL convention: the camera space looks down -z) ----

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
    }
}
