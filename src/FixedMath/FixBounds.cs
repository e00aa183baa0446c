using System;

namespace FixedMath
{
    /// <summary>
    /// An axis-aligned box in simulation space, kept as a centre and half-size like
    /// UnityEngine.Bounds. The default value is an empty box at the origin.
    /// </summary>
    [Serializable]
    public struct FixBounds : IEquatable<FixBounds>
    {
        private FixVector3 _center;
        private FixVector3 _extents;

        /// <summary>
        /// A box around center whose full edge lengths are size.
        /// </summary>
        public FixBounds(FixVector3 center, FixVector3 size)
        {
            _center = center;
            _extents = size * Fix64.Half;
        }

        public FixVector3 center {
            get { return _center; }
            set { _center = value; }
        }

        /// <summary>
        /// Full edge lengths (twice the extents).
        /// </summary>
        public FixVector3 size {
            get { return _extents + _extents; }
            set { _extents = value * Fix64.Half; }
        }

        public FixVector3 min {
            get { return _center - _extents; }
        }

        public FixVector3 max {
            get { return _center + _extents; }
        }

        /// <summary>
        /// Points on the faces count as inside.
        /// </summary>
        public bool Contains(FixVector3 point)
        {
            FixVector3 lo = min;
            FixVector3 hi = max;
            return point.x >= lo.x && point.x <= hi.x
                && point.y >= lo.y && point.y <= hi.y
                && point.z >= lo.z && point.z <= hi.z;
        }

        /// <summary>
        /// The point of the box nearest to point; a point inside is returned unchanged.
        /// </summary>
        public FixVector3 ClosestPoint(FixVector3 point)
        {
            FixVector3 lo = min;
            FixVector3 hi = max;
            return new FixVector3(Clamp(point.x, lo.x, hi.x), Clamp(point.y, lo.y, hi.y), Clamp(point.z, lo.z, hi.z));
        }

        /// <summary>
        /// Grows the box just enough to hold point.
        /// </summary>
        public void Encapsulate(FixVector3 point)
        {
            FixVector3 lo = min;
            FixVector3 hi = max;
            lo = new FixVector3(FixMathUtil.Min(lo.x, point.x), FixMathUtil.Min(lo.y, point.y), FixMathUtil.Min(lo.z, point.z));
            hi = new FixVector3(FixMathUtil.Max(hi.x, point.x), FixMathUtil.Max(hi.y, point.y), FixMathUtil.Max(hi.z, point.z));
            _extents = (hi - lo) * Fix64.Half;
            _center = lo + _extents;
        }

        private static Fix64 Clamp(Fix64 value, Fix64 lo, Fix64 hi)
        {
            return value < lo ? lo : value > hi ? hi : value;
        }

        public static bool operator ==(FixBounds a, FixBounds b)
        {
            return a._center == b._center && a._extents == b._extents;
        }

        public static bool operator !=(FixBounds a, FixBounds b)
        {
            return !(a == b);
        }

        public bool Equals(FixBounds other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is FixBounds && this == (FixBounds)obj;
        }

        public override int GetHashCode()
        {
            return _center.GetHashCode() ^ (_extents.GetHashCode() << 2);
        }

        public override string ToString()
        {
            return string.Format("Center: {0}, Extents: {1}", _center, _extents);
        }
    }
}
