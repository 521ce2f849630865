/*
 * Wraps System.Net.IPAddress, exposing its family as the program's own AddressFamily enum and
 * passing parsing, byte access and byte-order conversion through to it.
 */
namespace Selvotia {
    /// <summary>
    /// System.Net.IPAddressのラッパー
    /// </summary>
    public class IPAddress {
        private AddressFamily _family;
        private System.Net.IPAddress _original;

        public IPAddress(System.Net.IPAddress original) {
            _original = original;
            // Any family other than IPv6 is reported as InterNetwork.
            _family = original.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork;
        }

        public AddressFamily AddressFamily {
            get {
                return _family;
            }
        }
        public System.Net.IPAddress Original {
            get {
                return _original;
            }
        }

        public byte[] GetAddressBytes() {
            return _original.GetAddressBytes();
        }

        /// <summary>
        /// On failure addr stays null and false is returned, whereas Parse lets System.Net throw
        /// FormatException on bad text.
        /// </summary>
        public static bool TryParse(string src, out IPAddress addr) {
            addr = null;
            System.Net.IPAddress parsed;
            if (System.Net.IPAddress.TryParse(src, out parsed)) {
                addr = new IPAddress(parsed);
                return true;
            }
            else
                return false;
        }
        public static IPAddress Parse(string src) {
            return new IPAddress(System.Net.IPAddress.Parse(src));
        }

        /// <summary>
        /// Swaps the two bytes on little-endian hosts and returns the value unchanged on big-endian
        /// ones.
        /// </summary>
        public static short HostToNetworkOrder(short port) {
            return System.Net.IPAddress.HostToNetworkOrder(port);
        }

        public static IPAddress LocalHost {
            get {
                return new IPAddress(System.Net.IPAddress.Loopback);
            }
        }
    }
}
