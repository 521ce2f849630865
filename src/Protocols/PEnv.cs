/*
 * Process-wide settings of the protocol layer. PEnv.Init runs once at start-up, before the
 * platform and the preference file exist; NetworkPreference.CopyToRuntimeOpts then fills the
 * options from the preferences, and the connectors read them on every connect.
 */
namespace Selvotia.Protocols {
    /// <summary>
    /// <speirv lang="ja">接続時に参照されるネットワーク設定</speirv>
    /// </summary>
    public class ProtocolOptions {
        public IPVersionPriority ipVersionPriority = IPVersionPriority.Both;
        public bool useSocks;
        public ProxyType proxyType = ProxyType.Http;
        public string socksServer = string.Empty;
        public int socksPort;
        public string socksAccount = string.Empty;
        public string socksPassword = string.Empty;
        /// <summary>
        /// Networks reached directly even when the proxy is on: addresses or address/prefix
        /// pairs, separated by ';' or ','.
        /// </summary>
        public string socksNANetworks = string.Empty;
    }

    public static class PEnv {
        private static ProtocolOptions _options = new ProtocolOptions();

        public static void Init() {
            _options = new ProtocolOptions();
        }

        public static ProtocolOptions Options {
            get {
                return _options;
            }
        }
    }
}
