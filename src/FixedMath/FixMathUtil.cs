namespace FixedMath
{
    /// <summary>
    /// Small fixed-point helpers used by the simulation: ranges, normalising, paths and curves.
    /// </summary>
    public static class FixMathUtil
    {
        /// <summary>
        /// The int as a Fix64.
        /// </summary>
        public static Fix64 AsFix64(this int value)
        {
            return (Fix64)value;
        }

        /// <summary>
        /// Largest whole number not greater than value, as an int (-0.5 gives -1).
        /// </summary>
        public static int FloorToInt(Fix64 value)
        {
            return (int)Fix64.Floor(value);
        }

        public static Fix64 Max(Fix64 a, Fix64 b)
        {
            return a >= b ? a : b;
        }

        public static Fix64 Min(Fix64 a, Fix64 b)
        {
            return a <= b ? a : b;
        }

        /// <summary>
        /// True when min &lt;= value &lt;= max (both limits inclusive).
        /// </summary>
        public static bool IsBetween(Fix64 value, Fix64 min, Fix64 max)
        {
            return value >= min && value <= max;
        }

        /// <summary>
        /// Where value lies between min and max, as 0 at min and 1 at max, clamped to [0, 1]. When
        /// max is not above min the result is 1 from max upwards and 0 below it.
        /// </summary>
        public static Fix64 Normalize(Fix64 value, Fix64 min, Fix64 max)
        {
            if (max <= min) {
                return value >= max ? Fix64.One : Fix64.Zero;
            }
            if (value <= min) {
                return Fix64.Zero;
            }
            if (value >= max) {
                return Fix64.One;
            }
            Fix64 t = (value - min) / (max - min);
            return t > Fix64.One ? Fix64.One : t;
        }

        /// <summary>
        /// The inverse of Normalize: min at 0, max at 1, and straight in between (not clamped).
        /// </summary>
        public static Fix64 Unnormalize(Fix64 t, Fix64 min, Fix64 max)
        {
            return min + (max - min) * t;
        }

        /// <summary>
        /// The point halfway between a and b.
        /// </summary>
        public static FixVector3 CalculateMidpoint(FixVector3 a, FixVector3 b)
        {
            return a + (b - a) * Fix64.Half;
        }

        /// <summary>
        /// Time to travel the whole path (the sum of its straight segments) at speed. A path with no
        /// length takes zero time; a speed of zero or less never arrives (MaxValue).
        /// </summary>
        public static Fix64 CalculateTimeOverDistance(FixVector3[] path, Fix64 speed)
        {
            Fix64 distance = Fix64.Zero;
            if (path != null) {
                for (int i = 1; i < path.Length; i++) {
                    distance += FixVector3.Distance(path[i - 1], path[i]);
                }
            }
            if (distance == Fix64.Zero) {
                return Fix64.Zero;
            }
            if (speed <= Fix64.Zero) {
                return Fix64.MaxValue;
            }
            return distance / speed;
        }

        /// <summary>
        /// Point at t on the quadratic Bezier curve from start to end pulled towards control: a lerp
        /// of the lerps start-control and control-end. t = 0 gives start and t = 1 gives end; t is
        /// clamped to [0, 1].
        /// </summary>
        public static FixVector3 QuadraticCurveLerp(FixVector3 start, FixVector3 control, FixVector3 end, Fix64 t)
        {
            FixVector3 a = FixVector3.Lerp(start, control, t);
            FixVector3 b = FixVector3.Lerp(control, end, t);
            return FixVector3.Lerp(a, b, t);
        }
    }
}
