// Stand-in for the outside FixedMath library's Fix64 (absent here): Q31.32 fixed-point number with exact, deterministic arithmetic.
using System;
using System.Globalization;

namespace FixedMath
{
    /// <summary>
    /// Signed fixed-point number: a long raw value with 32 fractional bits. Addition, subtraction,
    /// multiplication and division are pure integer math and saturate at MinValue/MaxValue;
    /// division and remainder by zero throw DivideByZeroException.
    /// </summary>
    public partial struct Fix64 : IEquatable<Fix64>, IComparable<Fix64>
    {
        const int FractionalBits = 32;
        const long OneRaw = 1L << FractionalBits;
        const long FractionMask = OneRaw - 1;
        const long PiRaw = 13493037705L;
        const long PiOver2Raw = 6746518852L;
        const long PiTimes2Raw = 26986075409L;

        // Internal trigonometry runs with 61 fractional bits and is rounded back to 32 at the end.
        const int HiBits = 61;
        const long HiOne = 1L << HiBits;
        const long HiPiOver2 = 3622009729038561421L;
        const long HiPi = 7244019458077122842L;

        readonly long m_rawValue;

        public static readonly Fix64 Zero = new Fix64(0L, true);
        public static readonly Fix64 One = new Fix64(OneRaw, true);
        public static readonly Fix64 Half = new Fix64(OneRaw >> 1, true);
        public static readonly Fix64 MaxValue = new Fix64(long.MaxValue, true);
        public static readonly Fix64 MinValue = new Fix64(long.MinValue, true);
        public static readonly Fix64 Pi = new Fix64(PiRaw, true);
        public static readonly Fix64 PiOver2 = new Fix64(PiOver2Raw, true);
        public static readonly Fix64 PiTimes2 = new Fix64(PiTimes2Raw, true);

        Fix64(long rawValue, bool raw)
        {
            m_rawValue = rawValue;
        }

        /// <summary>The whole number value.</summary>
        public Fix64(int value)
        {
            m_rawValue = (long)value << FractionalBits;
        }

        /// <summary>The underlying raw value (the number times 2^32).</summary>
        public long RawValue { get { return m_rawValue; } }

        /// <summary>Builds a number from its raw value (the number times 2^32).</summary>
        public static Fix64 FromRaw(long rawValue)
        {
            return new Fix64(rawValue, true);
        }

        static Fix64 Saturate(Int128 raw)
        {
            if (raw > long.MaxValue) return MaxValue;
            if (raw < long.MinValue) return MinValue;
            return new Fix64((long)raw, true);
        }

        // ---- Rounding and sign ----

        public static int Sign(Fix64 value)
        {
            return value.m_rawValue < 0 ? -1 : value.m_rawValue > 0 ? 1 : 0;
        }

        /// <summary>Absolute value; Abs(MinValue) saturates to MaxValue.</summary>
        public static Fix64 Abs(Fix64 value)
        {
            if (value.m_rawValue == long.MinValue) return MaxValue;
            return new Fix64(value.m_rawValue < 0 ? -value.m_rawValue : value.m_rawValue, true);
        }

        /// <summary>Largest whole number not greater than value.</summary>
        public static Fix64 Floor(Fix64 value)
        {
            return new Fix64(value.m_rawValue & ~FractionMask, true);
        }

        /// <summary>Smallest whole number not less than value (saturates near MaxValue).</summary>
        public static Fix64 Ceiling(Fix64 value)
        {
            if ((value.m_rawValue & FractionMask) == 0) return value;
            return Floor(value) + One;
        }

        /// <summary>Nearest whole number; halves go to the even neighbour (as Math.Round).</summary>
        public static Fix64 Round(Fix64 value)
        {
            long frac = value.m_rawValue & FractionMask;
            Fix64 floor = Floor(value);
            const long half = OneRaw >> 1;
            if (frac < half) return floor;
            if (frac > half) return floor + One;
            return ((floor.m_rawValue >> FractionalBits) & 1) == 0 ? floor : floor + One;
        }

        // ---- Arithmetic ----

        public static Fix64 operator +(Fix64 a, Fix64 b)
        {
            long x = a.m_rawValue, y = b.m_rawValue, r = unchecked(x + y);
            if (((x ^ r) & (y ^ r)) < 0) return x > 0 ? MaxValue : MinValue;
            return new Fix64(r, true);
        }

        public static Fix64 operator -(Fix64 a, Fix64 b)
        {
            long x = a.m_rawValue, y = b.m_rawValue, r = unchecked(x - y);
            if (((x ^ y) & (x ^ r)) < 0) return x < 0 ? MinValue : MaxValue;
            return new Fix64(r, true);
        }

        public static Fix64 operator -(Fix64 a)
        {
            return a.m_rawValue == long.MinValue ? MaxValue : new Fix64(-a.m_rawValue, true);
        }

        /// <summary>Exact product rounded toward negative infinity at 2^-32, saturating.</summary>
        public static Fix64 operator *(Fix64 a, Fix64 b)
        {
            return Saturate(((Int128)a.m_rawValue * b.m_rawValue) >> FractionalBits);
        }

        /// <summary>Exact quotient truncated toward zero at 2^-32, saturating.</summary>
        public static Fix64 operator /(Fix64 a, Fix64 b)
        {
            if (b.m_rawValue == 0) throw new DivideByZeroException();
            return Saturate(((Int128)a.m_rawValue << FractionalBits) / b.m_rawValue);
        }

        /// <summary>Remainder with the sign of the dividend (as C#'s % on integers).</summary>
        public static Fix64 operator %(Fix64 a, Fix64 b)
        {
            if (b.m_rawValue == 0) throw new DivideByZeroException();
            if (b.m_rawValue == -1) return Zero;
            return new Fix64(a.m_rawValue % b.m_rawValue, true);
        }

        // ---- Comparison ----

        public static bool operator ==(Fix64 a, Fix64 b) { return a.m_rawValue == b.m_rawValue; }
        public static bool operator !=(Fix64 a, Fix64 b) { return a.m_rawValue != b.m_rawValue; }
        public static bool operator <(Fix64 a, Fix64 b) { return a.m_rawValue < b.m_rawValue; }
        public static bool operator >(Fix64 a, Fix64 b) { return a.m_rawValue > b.m_rawValue; }
        public static bool operator <=(Fix64 a, Fix64 b) { return a.m_rawValue <= b.m_rawValue; }
        public static bool operator >=(Fix64 a, Fix64 b) { return a.m_rawValue >= b.m_rawValue; }

        public bool Equals(Fix64 other) { return m_rawValue == other.m_rawValue; }
        public override bool Equals(object obj) { return obj is Fix64 && ((Fix64)obj).m_rawValue == m_rawValue; }
        public override int GetHashCode() { return m_rawValue.GetHashCode(); }
        public int CompareTo(Fix64 other) { return m_rawValue.CompareTo(other.m_rawValue); }

        /// <summary>The decimal value, as ((decimal)this).ToString().</summary>
        public override string ToString()
        {
            return ((decimal)this).ToString();
        }

        // ---- Conversions ----

        public static explicit operator Fix64(int value) { return new Fix64(value); }

        public static explicit operator Fix64(long value)
        {
            if (value > (long.MaxValue >> FractionalBits)) return MaxValue;
            if (value < (long.MinValue >> FractionalBits)) return MinValue;
            return new Fix64(value << FractionalBits, true);
        }

        /// <summary>Nearest representable value (ties to even); out of range saturates, NaN gives Zero.</summary>
        public static explicit operator Fix64(double value)
        {
            if (double.IsNaN(value)) return Zero;
            double scaled = Math.Round(value * OneRaw, MidpointRounding.ToEven);
            if (scaled >= 9223372036854775807.0) return MaxValue;
            if (scaled <= -9223372036854775808.0) return MinValue;
            return new Fix64((long)scaled, true);
        }

        public static explicit operator Fix64(float value) { return (Fix64)(double)value; }

        public static explicit operator Fix64(decimal value)
        {
            if (value >= 2147483648m) return MaxValue;
            if (value <= -2147483648m) return MinValue;
            decimal scaled = Math.Round(value * OneRaw, MidpointRounding.ToEven);
            return new Fix64((long)scaled, true);
        }

        /// <summary>Whole part, truncated toward zero.</summary>
        public static explicit operator long(Fix64 value)
        {
            return value.m_rawValue / OneRaw;
        }

        /// <summary>Whole part, truncated toward zero (wraps outside the int range).</summary>
        public static explicit operator int(Fix64 value) { return unchecked((int)(long)value); }

        public static explicit operator double(Fix64 value) { return (double)value.m_rawValue / OneRaw; }

        public static explicit operator float(Fix64 value) { return (float)((double)value.m_rawValue / OneRaw); }

        public static explicit operator decimal(Fix64 value) { return (decimal)value.m_rawValue / OneRaw; }

        // ---- Roots and trigonometry ----

        static UInt128 ISqrt(UInt128 n)
        {
            if (n == 0) return 0;
            int bits = 128 - (int)UInt128.LeadingZeroCount(n);
            UInt128 x = (UInt128)1 << ((bits + 1) / 2);
            while (true)
            {
                UInt128 y = (x + n / x) >> 1;
                if (y >= x) return x;
                x = y;
            }
        }

        /// <summary>Square root rounded to the nearest 2^-32; throws for negative values.</summary>
        public static Fix64 Sqrt(Fix64 value)
        {
            if (value.m_rawValue < 0) throw new ArgumentOutOfRangeException("value", "Negative value passed to Sqrt");
            UInt128 n = (UInt128)(ulong)value.m_rawValue << FractionalBits;
            UInt128 r = ISqrt(n);
            if (n - r * r > r) r += 1;
            return new Fix64((long)r, true);
        }

        static long HiToRaw(Int128 hi)
        {
            return (long)((hi + ((Int128)1 << (HiBits - FractionalBits - 1))) >> (HiBits - FractionalBits));
        }

        // Sine of a raw angle already reduced to [-2pi, 2pi + pi/2].
        static Fix64 SinReduced(long r)
        {
            r %= PiTimes2Raw;
            if (r < 0) r += PiTimes2Raw;
            bool negate = false;
            if (r >= PiRaw) { r -= PiRaw; negate = true; }
            if (r > PiOver2Raw) r = PiRaw - r;
            // Taylor series at 61 fractional bits; |x| <= pi/2 so 12 terms are well below 2^-32.
            Int128 x = (Int128)r << (HiBits - FractionalBits);
            Int128 x2 = (x * x) >> HiBits;
            Int128 term = x, sum = x;
            for (int n = 1; n <= 12; n++)
            {
                term = -((term * x2) >> HiBits) / ((2 * n) * (2 * n + 1));
                sum += term;
            }
            long result = HiToRaw(sum);
            return new Fix64(negate ? -result : result, true);
        }

        public static Fix64 Sin(Fix64 x)
        {
            return SinReduced(x.m_rawValue % PiTimes2Raw);
        }

        public static Fix64 Cos(Fix64 x)
        {
            return SinReduced(x.m_rawValue % PiTimes2Raw + PiOver2Raw);
        }

        public static Fix64 Tan(Fix64 x)
        {
            return Sin(x) / Cos(x);
        }

        // Arctangent of t in [0, 1] (61 fractional bits in and out).
        static Int128 AtanUnit(Int128 t)
        {
            // Two half-angle steps, t -> t / (1 + sqrt(1 + t^2)), bring t below tan(pi/16).
            for (int i = 0; i < 2; i++)
            {
                Int128 onePlusT2 = HiOne + ((t * t) >> HiBits);
                Int128 root = (Int128)ISqrt((UInt128)onePlusT2 << HiBits);
                t = (t << HiBits) / (HiOne + root);
            }
            Int128 t2 = (t * t) >> HiBits;
            Int128 power = t, sum = t;
            for (int k = 1; k <= 16; k++)
            {
                power = (power * t2) >> HiBits;
                Int128 term = power / (2 * k + 1);
                sum += (k & 1) == 1 ? -term : term;
            }
            return sum << 2;
        }

        /// <summary>Angle of the point (x, y) in radians, in [-pi, pi].</summary>
        public static Fix64 Atan2(Fix64 y, Fix64 x)
        {
            Int128 ay = y.m_rawValue < 0 ? -(Int128)y.m_rawValue : y.m_rawValue;
            Int128 ax = x.m_rawValue < 0 ? -(Int128)x.m_rawValue : x.m_rawValue;
            if (ax == 0 && ay == 0) return Zero;
            Int128 angle;
            if (ay <= ax) angle = AtanUnit((ay << HiBits) / ax);
            else angle = HiPiOver2 - AtanUnit((ax << HiBits) / ay);
            if (x.m_rawValue < 0) angle = HiPi - angle;
            if (y.m_rawValue < 0) angle = -angle;
            return new Fix64(HiToRaw(angle), true);
        }

        public static Fix64 Atan(Fix64 z)
        {
            return Atan2(z, One);
        }

        // sqrt(1 - x^2) for |x| <= 1, computed exactly at 64 fractional bits then rooted to 32.
        static Fix64 Complement(Fix64 x, string name)
        {
            if (x.m_rawValue > OneRaw || x.m_rawValue < -OneRaw) throw new ArgumentOutOfRangeException(name);
            UInt128 sq = (UInt128)((Int128)x.m_rawValue * x.m_rawValue);
            UInt128 n = ((UInt128)1 << 64) - sq;
            UInt128 r = ISqrt(n);
            if (n - r * r > r) r += 1;
            return new Fix64((long)r, true);
        }

        /// <summary>Arcsine in [-pi/2, pi/2]; throws outside [-1, 1].</summary>
        public static Fix64 Asin(Fix64 x)
        {
            return Atan2(x, Complement(x, "x"));
        }

        /// <summary>Arccosine in [0, pi]; throws outside [-1, 1].</summary>
        public static Fix64 Acos(Fix64 x)
        {
            return Atan2(Complement(x, "x"), x);
        }
    }
}
