/*
 * Stand-in for System.Half of the SystemHalf package (IEEE 754 half precision for .NET Framework),
 * which NuGet does not serve here. Only the members the code calls: conversions from and to
 * float/double, the raw 16-bit word and bytes, parsing and MaxValue.
 */
using System.Globalization;

namespace System
{
    [Serializable]
    public struct Half : IComparable, IFormattable, IComparable<Half>, IEquatable<Half>
    {
        internal ushort Value;

        public static readonly Half MaxValue = ToHalf((ushort)0x7BFF);
        public static readonly Half MinValue = ToHalf((ushort)0xFBFF);
        public static readonly Half Epsilon = ToHalf((ushort)0x0001);

        public static Half ToHalf(ushort bits) => new Half { Value = bits };

        public static Half ToHalf(byte[] value, int startIndex) => ToHalf(BitConverter.ToUInt16(value, startIndex));

        public static byte[] GetBytes(Half value) => BitConverter.GetBytes(value.Value);

        public static ushort GetBits(Half value) => value.Value;

        public static ushort GetWord(Half value) => value.Value;

        public static bool TryParse(string value, out Half result) => TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out result);

        public static bool TryParse(string value, NumberStyles style, IFormatProvider provider, out Half result)
        {
            float f;
            var ok = float.TryParse(value, style, provider, out f);
            result = ok ? (Half)f : default(Half);
            return ok;
        }

        public static Half Parse(string value) => (Half)float.Parse(value, CultureInfo.CurrentCulture);

        public static explicit operator Half(float value) => ToHalf(SingleToHalfBits(value));
        public static explicit operator Half(double value) => (Half)(float)value;
        public static explicit operator Half(decimal value) => (Half)(float)value;
        public static explicit operator Half(int value) => (Half)(float)value;
        public static implicit operator float(Half value) => HalfBitsToSingle(value.Value);
        public static implicit operator double(Half value) => HalfBitsToSingle(value.Value);

        public static bool operator ==(Half a, Half b) => (float)a == (float)b;
        public static bool operator !=(Half a, Half b) => !(a == b);
        public static bool operator <(Half a, Half b) => (float)a < (float)b;
        public static bool operator >(Half a, Half b) => (float)a > (float)b;
        public static bool operator <=(Half a, Half b) => (float)a <= (float)b;
        public static bool operator >=(Half a, Half b) => (float)a >= (float)b;

        public int CompareTo(Half other) => ((float)this).CompareTo((float)other);
        public int CompareTo(object obj) => obj is Half h ? CompareTo(h) : (obj == null ? 1 : throw new ArgumentException("Object must be of type Half."));
        public bool Equals(Half other) => this == other;
        public override bool Equals(object obj) => obj is Half h && Equals(h);
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => ((float)this).ToString(CultureInfo.CurrentCulture);
        public string ToString(string format, IFormatProvider formatProvider) => ((float)this).ToString(format, formatProvider);

        private static unsafe ushort SingleToHalfBits(float value)
        {
            uint f = *(uint*)&value;
            uint sign = (f >> 16) & 0x8000;
            int exp = (int)((f >> 23) & 0xFF);
            uint mant = f & 0x7FFFFF;
            if (exp == 0xFF) return (ushort)(sign | 0x7C00 | (mant != 0 ? 0x200 : 0)); // Inf / NaN
            int e = exp - 127 + 15;
            if (e >= 0x1F) return (ushort)(sign | 0x7C00);                              // overflow -> Inf
            if (e <= 0)
            {
                if (e < -10) return (ushort)sign;                                         // too small -> 0
                mant |= 0x800000;
                int shift = 14 - e;
                uint half = mant >> shift;
                uint rem = mant & ((1u << shift) - 1), mid = 1u << (shift - 1);
                if (rem > mid || (rem == mid && (half & 1) != 0)) half++;
                return (ushort)(sign | half);
            }
            uint h = sign | ((uint)e << 10) | (mant >> 13);
            uint r = mant & 0x1FFF;
            if (r > 0x1000 || (r == 0x1000 && (h & 1) != 0)) h++;                      // round to nearest even
            return (ushort)h;
        }

        private static unsafe float HalfBitsToSingle(ushort h)
        {
            uint sign = (uint)(h & 0x8000) << 16;
            int exp = (h >> 10) & 0x1F;
            uint mant = (uint)(h & 0x3FF);
            uint f;
            if (exp == 0)
            {
                if (mant == 0) f = sign;
                else
                {
                    int e = -1;
                    do { e++; mant <<= 1; } while ((mant & 0x400) == 0);
                    f = sign | (uint)(127 - 15 - e) << 23 | (mant & 0x3FF) << 13;
                }
            }
            else if (exp == 0x1F) f = sign | 0x7F800000 | (mant << 13);
            else f = sign | (uint)(exp - 15 + 127) << 23 | (mant << 13);
            return *(float*)&f;
        }
    }
}
