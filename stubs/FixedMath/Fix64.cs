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

        readonly long m_rawValue;

        public static readonly Fix64 Zero = new Fix64(0L, true);
        public static readonly Fix64 One = new Fix64(OneRaw, true);
        public static readonly Fix64 Half = new Fix64(OneRaw >> 1, true);
        public static readonly Fix64 MaxValue = new Fix64(long.MaxValue, true);
        public static readonly Fix64 MinValue = new Fix64(long.MinValue, true);

        Fix64(long rawValue, bool raw)
        {
            m_rawValue = rawValue;
        }

        /// <summary>The whole number value.</summary>
        public Fix64(int value)
        {
            m_rawValue = (long)value << FractionalBits;
        }

        static Fix64 Saturate(Int128 raw)
        {
            if (raw > long.MaxValue) return MaxValue;
            if (raw < long.MinValue) return MinValue;
            return new Fix64((long)raw, true);
        }

        // ---- Rounding and sign ----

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
            // This stub saturates whole numbers outside the int range, unlike the library, which
            // multiplies by one unchecked, so such values wrap.
            if (value > (long.MaxValue >> FractionalBits)) return MaxValue;
            if (value < (long.MinValue >> FractionalBits)) return MinValue;
            return new Fix64(value << FractionalBits, true);
        }

        /// <summary>Nearest representable value (ties to even); out of range saturates, NaN gives Zero.</summary>
        public static explicit operator Fix64(double value)
        {
            if (double.IsNaN(value)) return Zero;
            // This stub rounds value times one to the nearest step, ties to even, and saturates
            // out-of-range values (NaN gives Zero), unlike the library, which converts value times
            // one straight to long, truncating toward zero with no range or NaN check.
            double scaled = Math.Round(value * OneRaw, MidpointRounding.ToEven);
            if (scaled >= 9223372036854775807.0) return MaxValue;
            if (scaled <= -9223372036854775808.0) return MinValue;
            return new Fix64((long)scaled, true);
        }

        public static explicit operator Fix64(float value) { return (Fix64)(double)value; }

        public static explicit operator Fix64(decimal value)
        {
            // This stub saturates and rounds ties to even, unlike the library, whose cast of value
            // times one to long truncates and throws OverflowException out of range.
            if (value >= 2147483648m) return MaxValue;
            if (value <= -2147483648m) return MinValue;
            decimal scaled = Math.Round(value * OneRaw, MidpointRounding.ToEven);
            return new Fix64((long)scaled, true);
        }

        /// <summary>Whole part, truncated toward zero.</summary>
        public static explicit operator long(Fix64 value)
        {
            // Division truncates toward zero here, unlike the library's right shift by 32, which
            // floors: raw -1.5 gives -1 here and -2 there.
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
    }
}
