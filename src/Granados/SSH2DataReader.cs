using System;
using System.Text;

namespace Granados.IO.SSH2 {
    /// <summary>
    /// Reads SSH2 data (RFC 4251 section 5); throws on data that ends too early.
    /// </summary>
    internal class SSH2DataReader {
        private readonly byte[] _data;
        private int _offset;
        private readonly int _end;

        public SSH2DataReader(byte[] data)
            : this(data, 0, data.Length) {
        }

        public SSH2DataReader(byte[] data, int offset, int length) {
            _data = data;
            _offset = offset;
            _end = offset + length;
        }

        public int Rest {
            get {
                return _end - _offset;
            }
        }

        private void Require(int length) {
            if (length < 0 || _offset + length > _end)
                throw new FormatException("SSH2 data is too short");
        }

        public byte ReadByte() {
            Require(1);
            return _data[_offset++];
        }

        public bool ReadBool() {
            return ReadByte() != 0;
        }

        public uint ReadUInt32() {
            Require(4);
            uint v = (uint)(_data[_offset] << 24 | _data[_offset + 1] << 16 | _data[_offset + 2] << 8 | _data[_offset + 3]);
            _offset += 4;
            return v;
        }

        public byte[] ReadBytes(int length) {
            Require(length);
            byte[] r = new byte[length];
            Buffer.BlockCopy(_data, _offset, r, 0, length);
            _offset += length;
            return r;
        }

        public byte[] ReadString() {
            uint len = ReadUInt32();
            if (len > int.MaxValue)
                throw new FormatException("SSH2 string is too long");
            return ReadBytes((int)len);
        }

        public string ReadUTF8String() {
            return Encoding.UTF8.GetString(ReadString());
        }

        public string[] ReadNameList() {
            string s = ReadUTF8String();
            return s.Length == 0 ? new string[0] : s.Split(',');
        }

        // mpint as an unsigned big-endian magnitude (the server values are never negative)
        public byte[] ReadMPInt() {
            byte[] b = ReadString();
            int i = 0;
            while (i < b.Length && b[i] == 0)
                i++;
            return i == 0 ? b : b.AsSpan(i).ToArray();
        }

        public byte[] ReadRest() {
            return ReadBytes(Rest);
        }
    }
}
