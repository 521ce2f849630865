/*
 * Sets up an SSH2 terminal connection for an SSHLoginParameter. Negotiate builds the library's
 * connection parameters from the login parameter (account, authentication with the password or
 * the key file and its passphrase, terminal type and size, the agent to forward), runs the
 * handshake and the authentication over the inherited socket, asks the host-key verifier when
 * one is given, and opens the shell. With keyboard-interactive authentication the prompts are
 * shown in the terminal, so the connection is handed to the client at the first prompt.
 */
using Granados;
using Granados.SSH2;
using Granados.SSHC;
using Selvotia.Core;

namespace Selvotia.Protocols {
    /// <summary>
    /// <speirv lang="ja">SSHターミナルの接続を確立します</speirv>
    /// </summary>
    public class SSHConnector : InterruptableConnector {
        private SSHLoginParameter _destination;
        private ISSHHostKeyVerifier _keycheck;
        private SSHTerminalConnection _result;
        private bool _reportedAtPrompt;

        /// <summary>
        /// keycheck may be null: the host key is then accepted without asking.
        /// </summary>
        public SSHConnector(SSHLoginParameter destination, ISSHHostKeyVerifier keycheck) {
            this._destination = destination;
            this._keycheck = keycheck;
        }

        protected override void Negotiate() {
            SSHLoginParameter param = _destination;
            SSHConnectionParameter con = new SSHConnectionParameter();
            con.Protocol = param.Method;
            con.UserName = param.Account;
            con.AuthenticationType = param.AuthenticationType;
            con.TerminalName = param.TerminalType;
            con.TerminalWidth = param.InitialWidth;
            con.TerminalHeight = param.InitialHeight;
            con.EnableECDH = SelvotiaRuntimeOpts.EnableECDH;
            con.AgentForward = param.AgentForward;
            if (DebugOpt.SSH)
                con.EventTracer = new SSHDebugTracer();
            if (_keycheck != null)
                con.VerifySSHHostKey = delegate(SSHConnectionInfo info) {
                    return _keycheck.Verify(param, info);
                };

            _result = new SSHTerminalConnection(param);
            if (param.AuthenticationType == AuthenticationType.Password)
                con.Password = param.PasswordOrPassphrase;
            else if (param.AuthenticationType == AuthenticationType.PublicKey)
                con.UserAuthKey = SSH2UserAuthKey.FromFile(PlatformSpecific.OpenPrivateKeyFile(param.IdentityFileName), param.PasswordOrPassphrase);
            else
                con.KeyboardInteractivePrompt = PromptInTerminal;

            try {
                SSHConnection ssh = SSHConnection.Connect(new SelvotiaStream(_socket), con);
                _result.SSHSocket.Open(ssh);
            }
            catch (System.Exception ex) {
                //プロンプトを表示した後の失敗はクライアントに届かないのでターミナルに伝える
                if (_reportedAtPrompt)
                    _result.SSHSocket.ConnectionFailed(ex.Message);
                throw;
            }
        }

        private string[] PromptInTerminal(string name, string instruction, string[] prompts, bool[] echo) {
            if (!_reportedAtPrompt) {
                _reportedAtPrompt = true;
                if (!ReportSuccess())
                    return null; //中断された
            }
            return _result.SSHSocket.PromptInTerminal(name, instruction, prompts, echo);
        }

        /// <summary>
        /// Stays null until Negotiate has run.
        /// </summary>
        internal override TerminalConnection Result {
            get {
                return _result;
            }
        }
    }
}
