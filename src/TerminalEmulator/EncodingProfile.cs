/*
 * One profile per EncodingType: the .NET encoding that turns user input into bytes and the
 * received bytes back into characters. The CJK and OEM code pages come from the framework's
 * code-page provider, registered once before the first profile is made. CharDecoder keeps a
 * stateful decoder per terminal, so a multi-byte character split across two fragments is
 * still decoded whole, and hands the characters to the terminal one by one.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Selvotia.Protocols;

namespace Selvotia.TerminalEmulator {
    public class EncodingProfile {
        private static Dictionary<EncodingType, EncodingProfile> _profiles = new Dictionary<EncodingType, EncodingProfile>();

        private EncodingType _type;
        private Encoding _encoding;

        private EncodingProfile(EncodingType type, Encoding encoding) {
            _type = type;
            _encoding = encoding;
        }

        public EncodingType Type {
            get { return _type; }
        }

        public Encoding Encoding {
            get { return _encoding; }
        }

        public static EncodingProfile Get(EncodingType type) {
            lock (_profiles) {
                EncodingProfile p;
                if (!_profiles.TryGetValue(type, out p)) {
                    if (_profiles.Count == 0)
                        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                    p = new EncodingProfile(type, Encoding.GetEncoding(CodePageOf(type)));
                    _profiles.Add(type, p);
                }
                return p;
            }
        }

        private static int CodePageOf(EncodingType type) {
            switch (type) {
                case EncodingType.ISO8859_1: return 28591;
                case EncodingType.EUC_JP: return 51932;
                case EncodingType.SHIFT_JIS: return 932;
                case EncodingType.GB2312: return 936;
                case EncodingType.BIG5: return 950;
                case EncodingType.EUC_CN: return 51936;
                case EncodingType.EUC_KR: return 51949;
                case EncodingType.OEM850: return 850;
                default: return 65001; //UTF8, UTF8_Latin
            }
        }

        public byte[] GetBytes(char ch) {
            return _encoding.GetBytes(new char[] { ch });
        }

        public byte[] GetBytes(char[] chs) {
            return _encoding.GetBytes(chs);
        }

        public Decoder CreateDecoder() {
            return _encoding.GetDecoder();
        }
    }

    /// <summary>
    /// Decodes the received bytes with the current encoding and passes every character to the
    /// terminal. Bytes of an unfinished character stay in the decoder until the next fragment.
    /// </summary>
    internal class CharDecoder : ICharDecoder {
        private AbstractTerminal _terminal;
        private EncodingProfile _encoding;
        private Decoder _decoder;
        private char[] _buffer = new char[0];

        public CharDecoder(AbstractTerminal terminal, EncodingProfile enc) {
            _terminal = terminal;
            Reset(enc);
        }

        public EncodingProfile CurrentEncoding {
            get { return _encoding; }
        }

        public void Reset(EncodingProfile enc) {
            _encoding = enc;
            _decoder = enc.CreateDecoder();
        }

        public void OnReception(ByteDataFragment data) {
            int max = _encoding.Encoding.GetMaxCharCount(data.Length);
            if (_buffer.Length < max)
                _buffer = new char[max];
            int n = _decoder.GetChars(data.Buffer, data.Offset, data.Length, _buffer, 0, false);
            for (int i = 0; i < n; i++)
                _terminal.ProcessChar(_buffer[i]);
        }
    }
}
