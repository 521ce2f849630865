namespace Granados {
    /// <summary>
    /// Told of each message sent and received (type = message name, detail = a short description).
    /// </summary>
    public interface ISSHEventTracer {
        void OnTranmission(string type, string detail);
        void OnReception(string type, string detail);
    }
}
