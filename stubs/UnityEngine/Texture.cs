// Stand-in for UnityEngine's Texture, Texture2D and Sprite (the engine is absent here): blank placeholders that keep their size and pixels.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField] protected int m_Width = 4;
        [SerializeField] protected int m_Height = 4;

        public Texture() { }

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    /// <summary>A blank texture (clear pixels) unless the game writes pixels into it.</summary>
    public class Texture2D : Texture
    {
        public Texture2D() { }
    }

    /// <summary>A region of a texture with a pivot, measured in pixels.</summary>
    public sealed class Sprite : Object
    {
        [SerializeField] Texture2D m_Texture;
        [SerializeField] Rect m_Rect;
        [SerializeField] Vector2 m_Pivot;
        [SerializeField] float m_PixelsPerUnit = 100f;

        public Sprite() { }

        public Texture2D texture { get { return m_Texture; } }

        public Bounds bounds
        {
            get
            {
                Vector2 size = m_Rect.size / m_PixelsPerUnit;
                Vector2 center = (m_Rect.size * 0.5f - m_Pivot) / m_PixelsPerUnit;
                return new Bounds(new Vector3(center.x, center.y, 0f), new Vector3(size.x, size.y, 0f));
            }
        }
    }
}
