using System.Security.Cryptography;

namespace Granados {
    /// <summary>
    /// What was agreed with the server: its version, the algorithms and its host key.
    /// </summary>
    public class SSHConnectionInfo {
        public string ServerVersionString { get; internal set; }
        public string ClientVersionString { get; internal set; }
        public string KexAlgorithm { get; internal set; }
        public string HostKeyAlgorithm { get; internal set; }
        public string CipherAlgorithm { get; internal set; }
        public string MacAlgorithm { get; internal set; }
        // the server host key blob (K_S)
        public byte[] HostKey { get; internal set; }

        public byte[] HostKeyMD5FingerPrint() {
            return MD5.HashData(HostKey);
        }

        public byte[] HostKeySHA256FingerPrint() {
            return SHA256.HashData(HostKey);
        }
    }
}
