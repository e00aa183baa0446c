using System;

namespace FixedMath
{
    /// <summary>
    /// A point or direction in simulation space with Fix64 components, so that positions and
    /// distances come out the same on every device. Converts to UnityEngine.Vector3 for the views.
    /// </summary>
    [Serializable]
    public struct FixVector3 : IEquatable<FixVector3>
    {
        public Fix64 x;
        public Fix64 y;
        public Fix64 z;

        public FixVector3(Fix64 x, Fix64 y, Fix64 z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// Each float is rounded to the nearest fixed-point value.
        /// </summary>
        public FixVector3(float x, float y, float z)
        {
            this.x = (Fix64)x;
            this.y = (Fix64)y;
            this.z = (Fix64)z;
        }

        public static FixVector3 zero { get { return new FixVector3(Fix64.Zero, Fix64.Zero, Fix64.Zero); } }

        public static FixVector3 one { get { return new FixVector3(Fix64.One, Fix64.One, Fix64.One); } }

        public static FixVector3 up { get { return new FixVector3(Fix64.Zero, Fix64.One, Fix64.Zero); } }

        /// <summary>
        /// Squared length; cheaper than magnitude and exact, so it is the one to compare distances
        /// with.
        /// </summary>
        public Fix64 sqrMagnitude {
            get { return x * x + y * y + z * z; }
        }

        public Fix64 magnitude {
            get { return Fix64.Sqrt(sqrMagnitude); }
        }

        /// <summary>
        /// The same direction with length 1; the zero vector stays zero.
        /// </summary>
        public FixVector3 normalized {
            get {
                Fix64 length = magnitude;
                if (length == Fix64.Zero) {
                    return zero;
                }
                return new FixVector3(x / length, y / length, z / length);
            }
        }

        public static Fix64 Distance(FixVector3 a, FixVector3 b)
        {
            return (a - b).magnitude;
        }

        /// <summary>
        /// Straight-line interpolation from a to b; t is clamped to [0, 1], so t = 1 gives exactly b.
        /// </summary>
        public static FixVector3 Lerp(FixVector3 a, FixVector3 b, Fix64 t)
        {
            if (t <= Fix64.Zero) {
                return a;
            }
            if (t >= Fix64.One) {
                return b;
            }
            return a + (b - a) * t;
        }

        public static FixVector3 operator +(FixVector3 a, FixVector3 b)
        {
            return new FixVector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static FixVector3 operator -(FixVector3 a, FixVector3 b)
        {
            return new FixVector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static FixVector3 operator *(FixVector3 a, Fix64 d)
        {
            return new FixVector3(a.x * d, a.y * d, a.z * d);
        }

        /// <summary>
        /// Exact comparison of the components (no tolerance, unlike UnityEngine.Vector3).
        /// </summary>
        public static bool operator ==(FixVector3 a, FixVector3 b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public static bool operator !=(FixVector3 a, FixVector3 b)
        {
            return !(a == b);
        }

        public bool Equals(FixVector3 other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is FixVector3 && this == (FixVector3)obj;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
        }

        /// <summary>
        /// "(x, y, z)" with each component written as its decimal value.
        /// </summary>
        public override string ToString()
        {
            return string.Format("({0}, {1}, {2})", x, y, z);
        }

        /// <summary>
        /// Views read simulation positions as floats; this direction never changes the simulation, so
        /// it is implicit.
        /// </summary>
        public static implicit operator UnityEngine.Vector3(FixVector3 v)
        {
            return new UnityEngine.Vector3((float)v.x, (float)v.y, (float)v.z);
        }

        /// <summary>
        /// Float to fixed rounds each component, so it is explicit.
        /// </summary>
        public static explicit operator FixVector3(UnityEngine.Vector3 v)
        {
            return new FixVector3(v.x, v.y, v.z);
        }
    }
}
