/*
 * Terminal settings of a serial line: the line settings on top of the terminal's own.
 * TerminalSettings.Deserialize chooses this class when the JSON has "baudRate", so WriteTo_Content
 * always writes that key.
 */
using System;

using Selvotia.TerminalEmulator;
using Travis.IO;

namespace Selvotia.Protocols {
    /// <summary>
    /// Each of the five line fields must appear in four places: the constructor default, Import,
    /// WriteTo_Content and Parse. A field added to only some of them is lost on Clone or on a save
    /// and load.
    /// </summary>
    public class SerialTerminalSettings : TerminalSettings {
        private int _baudRate;
        private byte _byteSize;
        private Parity _parity;
        private StopBits _stopBits;
        private FlowControl _flowControl;

        /// <summary>
        /// These defaults are 9600 baud, 8 data bits, no parity, one stop bit and no flow control.
        /// Parse uses the same values for missing keys, so an entry saved without them loads the
        /// same as a new object.
        /// </summary>
        public SerialTerminalSettings() {
            _baudRate = 9600;
            _byteSize = 8;
            _parity = Parity.NOPARITY;
            _stopBits = StopBits.ONESTOPBIT;
            _flowControl = FlowControl.None;
        }

        public int BaudRate {
            get { return _baudRate; }
            set { _baudRate = value; }
        }
        public byte ByteSize {
            get { return _byteSize; }
            set { _byteSize = value; }
        }
        public Parity Parity {
            get { return _parity; }
            set { _parity = value; }
        }
        public StopBits StopBits {
            get { return _stopBits; }
            set { _stopBits = value; }
        }
        public FlowControl FlowControl {
            get { return _flowControl; }
            set { _flowControl = value; }
        }

        /// <summary>
        /// Clone relies on Import to copy both the base part and the line settings into the fresh
        /// object.
        /// </summary>
        public override TerminalSettings Clone() {
            SerialTerminalSettings nts = new SerialTerminalSettings();
            nts.Import(this);
            return nts;
        }

        public override void Import(TerminalSettings src) {
            base.Import(src);
            // The source may be a plain TerminalSettings. In that case only the base part is
            // copied, and the line settings keep their current values.
            SerialTerminalSettings ss = src as SerialTerminalSettings;
            if (ss != null) {
                _baudRate = ss._baudRate;
                _byteSize = ss._byteSize;
                _parity = ss._parity;
                _stopBits = ss._stopBits;
                _flowControl = ss._flowControl;
            }
        }

        protected override void WriteTo_Content(JSONWriter jw) {
            base.WriteTo_Content(jw);
            jw.key("baudRate").value(_baudRate);
            jw.key("byteSize").value(_byteSize);
            // The three enums are written by name, and Parse reads them back by the same names.
            jw.key("parity").value(_parity.ToString());
            jw.key("stopBits").value(_stopBits.ToString());
            jw.key("flowControl").value(_flowControl.ToString());
        }

        protected override void Parse(JSONObject jo) {
            base.Parse(jo);
            _baudRate = jo.optInt("baudRate", 9600);
            // The cast keeps only the low byte. A stored 264 would load as 8, because 264 mod 256
            // is 8.
            _byteSize = (byte)jo.optInt("byteSize", 8);
            // NOPARITY is passed as the fallback for a missing key. ONESTOPBIT and None do the
            // same in the next two lines.
            _parity = ParseUtil.ParseEnum<Parity>(jo.optString("parity"), Parity.NOPARITY);
            _stopBits = ParseUtil.ParseEnum<StopBits>(jo.optString("stopBits"), StopBits.ONESTOPBIT);
            _flowControl = ParseUtil.ParseEnum<FlowControl>(jo.optString("flowControl"), FlowControl.None);
        }
    }
}
