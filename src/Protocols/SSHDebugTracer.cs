/*
 * Implements the SSH event tracer with empty handlers, so transmitted and received events are
 * ignored.
 */
using Granados;

namespace Selvotia.Protocols {
    internal class SSHDebugTracer : ISSHEventTracer {
        public void OnTranmission(string type, string detail) {
        }

        public void OnReception(string type, string detail) {
        }
    }
}
