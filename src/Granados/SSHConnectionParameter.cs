using Granados.SSH2;

namespace Granados {
    public enum AuthenticationType {
        Password,
        PublicKey,
        KeyboardInteractive
    }

    public enum SSHProtocol {
        SSH1,
        SSH2
    }

    /// <summary>
    /// Asked once the server's host key is known and its signature checked; false ends the connection.
    /// </summary>
    public delegate bool VerifySSHHostKeyDelegate(SSHConnectionInfo info);

    /// <summary>
    /// Keyboard-interactive authentication (RFC 4256): returns one answer per prompt, or null to give up.
    /// </summary>
    public delegate string[] KeyboardInteractivePromptDelegate(string name, string instruction, string[] prompts, bool[] echo);

    /// <summary>
    /// Parameters of one SSH2 connection, built by the connector from the login parameter.
    /// </summary>
    public class SSHConnectionParameter {
        public SSHProtocol Protocol = SSHProtocol.SSH2;
        public string UserName;
        public AuthenticationType AuthenticationType = AuthenticationType.Password;
        public string Password;
        public SSH2UserAuthKey UserAuthKey;
        public KeyboardInteractivePromptDelegate KeyboardInteractivePrompt;

        public string TerminalName = "xterm";
        public int TerminalWidth = 80;
        public int TerminalHeight = 25;

        // ECDH key exchanges first when true (SelvotiaRuntimeOpts.EnableECDH); only the DH groups when false
        public bool EnableECDH = true;
        public VerifySSHHostKeyDelegate VerifySSHHostKey;
        public SimpleAgentForward AgentForward;
        public ISSHEventTracer EventTracer;

        public int WindowSize = 0x200000;
        public int MaxPacketSize = 0x8000;
    }
}
