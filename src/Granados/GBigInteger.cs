using System.Numerics;

namespace Granados {
    /// <summary>
    /// A non-negative big integer for the key exchanges. Bytes are read and written as an unsigned big-endian magnitude.
    /// </summary>
    internal class GBigInteger {
        private readonly BigInteger _value;

        public GBigInteger(byte[] data) {
            _value = new BigInteger(data, true, true);
        }

        public GBigInteger(long value) {
            _value = new BigInteger(value);
        }

        private GBigInteger(BigInteger value) {
            _value = value;
        }

        // length in bits
        public int bitLength() {
            return (int)_value.GetBitLength();
        }

        public GBigInteger modPow(GBigInteger exp, GBigInteger mod) {
            return new GBigInteger(BigInteger.ModPow(_value, exp._value, mod._value));
        }

        // unsigned big-endian magnitude
        public byte[] GetBytes() {
            return _value.ToByteArray(true, true);
        }

        // body of an SSH mpint: two's complement, big-endian, empty for zero
        public byte[] GetMPIntBytes() {
            return _value.IsZero ? new byte[0] : _value.ToByteArray(false, true);
        }

        public static implicit operator GBigInteger(long value) {
            return new GBigInteger(value);
        }

        public static bool operator <(GBigInteger a, GBigInteger b) {
            return a._value < b._value;
        }

        public static bool operator >(GBigInteger a, GBigInteger b) {
            return a._value > b._value;
        }

        public static bool operator <=(GBigInteger a, GBigInteger b) {
            return a._value <= b._value;
        }

        public static bool operator >=(GBigInteger a, GBigInteger b) {
            return a._value >= b._value;
        }
    }
}
