/*
 * A window onto a byte array: the buffer, the offset where the data starts and its length. The
 * receiving side reuses one fragment for each read through Set, so a handler must copy the bytes
 * it wants to keep.
 */
namespace Selvotia.Protocols {
    public class ByteDataFragment {
        private byte[] _buffer;
        private int _offset;
        private int _length;

        public ByteDataFragment() {
        }

        public ByteDataFragment(byte[] buffer, int offset, int length) {
            Set(buffer, offset, length);
        }

        public byte[] Buffer {
            get {
                return _buffer;
            }
        }
        public int Offset {
            get {
                return _offset;
            }
        }
        public int Length {
            get {
                return _length;
            }
        }

        public ByteDataFragment Set(byte[] buffer, int offset, int length) {
            _buffer = buffer;
            _offset = offset;
            _length = length;
            return this;
        }
    }
}
