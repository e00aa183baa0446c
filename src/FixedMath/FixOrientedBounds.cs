using System;

namespace FixedMath
{
    /// <summary>
    /// A box in simulation space that may be turned: a centre, a full size along the box's own axes,
    /// and a rotation from the box's axes to the world's.
    /// </summary>
    [Serializable]
    public struct FixOrientedBounds
    {
        private FixVector3 _center;
        private FixVector3 _extents;
        private FixQuaternion _rotation;

        /// <summary>
        /// A box around center with full edge lengths size along its own axes, turned by rotation
        /// (scaled to length 1 here, so it rotates without stretching).
        /// </summary>
        public FixOrientedBounds(FixVector3 center, FixVector3 size, FixQuaternion rotation)
        {
            _center = center;
            _extents = size * Fix64.Half;
            _rotation = rotation.normalized;
        }

        public FixVector3 Center {
            get { return _center; }
            set { _center = value; }
        }

        /// <summary>
        /// Full edge lengths along the box's own axes; setting it keeps the centre, so the box grows
        /// or shrinks around it.
        /// </summary>
        public FixVector3 Size {
            get { return _extents + _extents; }
            set { _extents = value * Fix64.Half; }
        }

        /// <summary>
        /// The box's turn; a default-constructed box reads as identity.
        /// </summary>
        public FixQuaternion Rotation {
            get { return IsZero(_rotation) ? FixQuaternion.identity : _rotation; }
            set { _rotation = value.normalized; }
        }

        /// <summary>
        /// The eight corners in world space. Corners 0 to 3 are the bottom face (lowest local y) and
        /// 4 to 7 the top face; each face runs clockwise seen from above: (-x,-z), (-x,+z), (+x,+z),
        /// (+x,-z) in the box's own axes.
        /// </summary>
        public FixVector3[] WorldCorners {
            get {
                FixVector3[] corners = new FixVector3[8];
                FixQuaternion rotation = Rotation;
                for (int i = 0; i < 8; i++) {
                    Fix64 sy = i < 4 ? -_extents.y : _extents.y;
                    int c = i % 4;
                    Fix64 sx = c < 2 ? -_extents.x : _extents.x;
                    Fix64 sz = (c == 1 || c == 2) ? _extents.z : -_extents.z;
                    corners[i] = _center + rotation * new FixVector3(sx, sy, sz);
                }
                return corners;
            }
        }

        /// <summary>
        /// The smallest axis-aligned box holding all eight corners.
        /// </summary>
        public FixBounds AABB {
            get {
                FixVector3[] corners = WorldCorners;
                FixVector3 lo = corners[0];
                FixVector3 hi = corners[0];
                for (int i = 1; i < corners.Length; i++) {
                    FixVector3 p = corners[i];
                    lo = new FixVector3(FixMathUtil.Min(lo.x, p.x), FixMathUtil.Min(lo.y, p.y), FixMathUtil.Min(lo.z, p.z));
                    hi = new FixVector3(FixMathUtil.Max(hi.x, p.x), FixMathUtil.Max(hi.y, p.y), FixMathUtil.Max(hi.z, p.z));
                }
                return new FixBounds((lo + hi) * Fix64.Half, hi - lo);
            }
        }

        /// <summary>
        /// True when point lies inside the box or on its faces.
        /// </summary>
        public bool Contains(FixVector3 point)
        {
            FixVector3 local = ToLocal(point);
            return Fix64.Abs(local.x) <= _extents.x
                && Fix64.Abs(local.y) <= _extents.y
                && Fix64.Abs(local.z) <= _extents.z;
        }

        /// <summary>
        /// The point of the box nearest to point; a point inside is returned unchanged.
        /// </summary>
        public FixVector3 ClosestPoint(FixVector3 point)
        {
            if (Contains(point)) {
                return point;
            }
            FixVector3 local = ToLocal(point);
            local = new FixVector3(Clamp(local.x, _extents.x), Clamp(local.y, _extents.y), Clamp(local.z, _extents.z));
            return _center + Rotation * local;
        }

        private FixVector3 ToLocal(FixVector3 point)
        {
            return FixQuaternion.Inverse(Rotation) * (point - _center);
        }

        private static Fix64 Clamp(Fix64 value, Fix64 extent)
        {
            return value < -extent ? -extent : value > extent ? extent : value;
        }

        private static bool IsZero(FixQuaternion q)
        {
            return q.x == Fix64.Zero && q.y == Fix64.Zero && q.z == Fix64.Zero && q.w == Fix64.Zero;
        }

        public override string ToString()
        {
            return string.Format("Center: {0}, Extents: {1}, Rotation: {2}", _center, _extents, Rotation);
        }

        /// <summary>
        /// An unturned box with the bounds' centre and size (rounded to fixed point).
        /// </summary>
        public static explicit operator FixOrientedBounds(UnityEngine.Bounds bounds)
        {
            return new FixOrientedBounds((FixVector3)bounds.center, (FixVector3)bounds.size, FixQuaternion.identity);
        }
    }
}
