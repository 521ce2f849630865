using System.IO;
using System.Security.Cryptography;

namespace Granados {
    public static class PlatformSpecific {
        public static byte[] SHA1(byte[] data) {
            return System.Security.Cryptography.SHA1.HashData(data);
        }

        // SHA-256
        public static byte[] SHA2(byte[] data) {
            return SHA256.HashData(data);
        }

        // the lines of a private key file
        public static string[] OpenPrivateKeyFile(string path) {
            return File.ReadAllLines(path);
        }
    }
}
