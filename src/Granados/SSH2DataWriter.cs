using System.IO;
using System.Text;

namespace Granados.IO.SSH2 {
    /// <summary>
    /// Builds SSH2 data (RFC 4251 section 5): byte, boolean, uint32, string, mpint, name-list.
    /// </summary>
    internal class SSH2DataWriter {
        private readonly MemoryStream _strm = new MemoryStream();

        public SSH2DataWriter() {
        }

        public SSH2DataWriter(byte messageType) {
            _strm.WriteByte(messageType);
        }

        public int Length {
            get {
                return (int)_strm.Length;
            }
        }

        public void WriteByte(byte value) {
            _strm.WriteByte(value);
        }

        public void WriteBool(bool value) {
            _strm.WriteByte(value ? (byte)1 : (byte)0);
        }

        public void WriteUInt32(uint value) {
            _strm.WriteByte((byte)(value >> 24));
            _strm.WriteByte((byte)(value >> 16));
            _strm.WriteByte((byte)(value >> 8));
            _strm.WriteByte((byte)value);
        }

        public void Write(byte[] data) {
            _strm.Write(data, 0, data.Length);
        }

        // mpint
        public void Write(GBigInteger value) {
            WriteAsString(value.GetMPIntBytes());
        }

        public void WriteAsString(byte[] data) {
            WriteAsString(data, 0, data.Length);
        }

        public void WriteAsString(byte[] data, int offset, int length) {
            WriteUInt32((uint)length);
            _strm.Write(data, offset, length);
        }

        public void WriteAsString(string value) {
            WriteAsString(Encoding.UTF8.GetBytes(value));
        }

        public void WriteNameList(string[] names) {
            WriteAsString(string.Join(",", names));
        }

        public byte[] ToByteArray() {
            return _strm.ToArray();
        }
    }
}
