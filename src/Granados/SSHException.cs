using System;

namespace Granados.SSH {
    /// <summary>
    /// A failure of the SSH protocol: refused authentication, a bad host key, a disconnect from the server.
    /// </summary>
    public class SSHException : Exception {
        public SSHException(string message) : base(message) {
        }

        public SSHException(string message, Exception inner) : base(message, inner) {
        }
    }
}
