using System;

namespace FixedMath
{
    /// <summary>
    /// A rotation in simulation space with Fix64 components, with UnityEngine.Quaternion's layout and
    /// conventions (x, y, z imaginary, w real). Converts to UnityEngine.Quaternion for the views.
    /// </summary>
    [Serializable]
    public struct FixQuaternion : IEquatable<FixQuaternion>
    {
        public Fix64 x;
        public Fix64 y;
        public Fix64 z;
        public Fix64 w;

        public FixQuaternion(Fix64 x, Fix64 y, Fix64 z, Fix64 w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        /// <summary>
        /// No rotation.
        /// </summary>
        public static FixQuaternion identity {
            get { return new FixQuaternion(Fix64.Zero, Fix64.Zero, Fix64.Zero, Fix64.One); }
        }

        /// <summary>
        /// The same rotation scaled to length 1; a zero quaternion gives identity.
        /// </summary>
        public FixQuaternion normalized {
            get {
                Fix64 length = Fix64.Sqrt(x * x + y * y + z * z + w * w);
                if (length == Fix64.Zero) {
                    return identity;
                }
                return new FixQuaternion(x / length, y / length, z / length, w / length);
            }
        }

        /// <summary>
        /// The opposite rotation (the conjugate, which is the inverse of a unit quaternion).
        /// </summary>
        public static FixQuaternion Inverse(FixQuaternion rotation)
        {
            return new FixQuaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
        }

        /// <summary>
        /// Rotates the point by the rotation (a unit quaternion is assumed).
        /// </summary>
        public static FixVector3 operator *(FixQuaternion q, FixVector3 v)
        {
            Fix64 two = (Fix64)2;
            Fix64 x2 = q.x * two, y2 = q.y * two, z2 = q.z * two;
            Fix64 xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
            Fix64 xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
            Fix64 wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
            return new FixVector3(
                (Fix64.One - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
                (xy + wz) * v.x + (Fix64.One - (xx + zz)) * v.y + (yz - wx) * v.z,
                (xz - wy) * v.x + (yz + wx) * v.y + (Fix64.One - (xx + yy)) * v.z);
        }

        /// <summary>
        /// Exact comparison of the components.
        /// </summary>
        public static bool operator ==(FixQuaternion a, FixQuaternion b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z && a.w == b.w;
        }

        public static bool operator !=(FixQuaternion a, FixQuaternion b)
        {
            return !(a == b);
        }

        public bool Equals(FixQuaternion other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is FixQuaternion && this == (FixQuaternion)obj;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return string.Format("({0}, {1}, {2}, {3})", x, y, z, w);
        }

        /// <summary>
        /// Views read simulation rotations as floats, so this direction is implicit.
        /// </summary>
        public static implicit operator UnityEngine.Quaternion(FixQuaternion q)
        {
            return new UnityEngine.Quaternion((float)q.x, (float)q.y, (float)q.z, (float)q.w);
        }

        /// <summary>
        /// Float to fixed rounds each component, so it is explicit.
        /// </summary>
        public static explicit operator FixQuaternion(UnityEngine.Quaternion q)
        {
            return new FixQuaternion((Fix64)q.x, (Fix64)q.y, (Fix64)q.z, (Fix64)q.w);
        }
    }
}
