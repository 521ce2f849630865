/*
 * A saved serial-line target: the port name ("COM3") is its destination, as
 * ConnectionParameter.Deserialize picks it by that name. The line settings (speed, bits, parity,
 * flow control) belong to SerialTerminalSettings. Only the JSON round trip is needed: nothing in
 * the Mac program opens a serial line (OSXPlatform.CreateNewSerialConnection is not implemented).
 */
using System;

using Travis.IO;

namespace Selvotia.Protocols {
    public class SerialConnectionParam : ConnectionParameter {
        private string _portName;

        public SerialConnectionParam(JSONObject jo) {
            _portName = jo.optString("destination");
        }

        public SerialConnectionParam(SerialConnectionParam src)
            : base(src) {
            _portName = src._portName;
        }

        public string PortName {
            get {
                return _portName;
            }
        }

        public override string Destination {
            get {
                return _portName;
            }
            set {
                _portName = value;
            }
        }

        /// <summary>
        /// A serial line has no port number.
        /// </summary>
        public override int Port {
            get {
                return 0;
            }
            set {
            }
        }

        public override object Clone() {
            return new SerialConnectionParam(this);
        }

        public override void WriteTo_Content(JSONWriter jw) {
            base.WriteTo_Content(jw);
            jw.key("destination").value(_portName);
        }
    }
}
