// Stand-in for UnityEngine's colliders (the engine is absent here): no physics runs; they keep their shape and report world bounds.
using System;

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
    }

    /// <summary>Base collider with its own <c>enabled</c>, as in Unity.</summary>
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] PhysicMaterial m_Material;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public PhysicMaterial material { get { return m_Material; } set { m_Material = value; } }

        internal virtual Bounds LocalBounds { get { return new Bounds(); } }

        /// <summary>The world-space box around the collider.</summary>
        public Bounds bounds { get { return Renderer.TransformBounds(transform.localToWorldMatrix, LocalBounds); } }
    }

    /// <summary>
    /// Unity's BoxCollider also exposes center, but this stub offers only size, so m_Center can be
    /// set only through serialization.
    /// </summary>
    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        internal override Bounds LocalBounds { get { return new Bounds(m_Center, m_Size); } }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;

        internal override Bounds LocalBounds { get { return new Bounds(m_Center, Vector3.one * (2f * m_Radius)); } }
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;
        [SerializeField] float m_Height = 2f;
        [SerializeField] int m_Direction = 1;

        public float height { get { return m_Height; } set { m_Height = value; } }

        internal override Bounds LocalBounds
        {
            get
            {
                Vector3 size = Vector3.one * (2f * m_Radius);
                if (m_Direction >= 0 && m_Direction <= 2) size[m_Direction] = Math.Max(m_Height, 2f * m_Radius);
                return new Bounds(m_Center, size);
            }
        }
    }

    /// <summary>
    /// Unity's MeshCollider exposes its mesh as sharedMesh, but this stub has no public property
    /// for m_Mesh.
    /// </summary>
    public class MeshCollider : Collider
    {
        [SerializeField] Mesh m_Mesh;

        internal override Bounds LocalBounds { get { return m_Mesh != null ? m_Mesh.bounds : new Bounds(); } }
    }
}
