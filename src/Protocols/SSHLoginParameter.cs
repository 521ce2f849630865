/*
 * The saved form of an SSH target: account, authentication type and key file on top of the TCP
 * destination. WriteTo_Content writes exactly the keys that ConnectionParameter.Deserialize reads
 * back ("account", "authType" by enum name, "identityFile"). The password or passphrase and the
 * agent to forward live in memory only and are never written.
 */
using System;

using Granados;
using Travis.IO;

namespace Selvotia.Protocols
{
    /*
     * @title SSHLoginParameter
     * @plugin org.selvotia.core
     * @classdef
     *
     * <: public class SSHLoginParameter : TCPConnectionParameter
     * 		...A set of parameters which are used when a SSH connection is requested.
     *
     * */
    public class SSHLoginParameter : TCPConnectionParameter
    {
        private string _account;
        private AuthenticationType _authenticationType;
        private string _identityFile;
        private string _passwordOrPassphrase;
        private SSHProtocol _method;
        private SimpleAgentForward _agentForward;
        private string _ec2Name;

        public SSHLoginParameter()
        {
            this.Port = 22;
            _account = string.Empty;
            _identityFile = string.Empty;
            _authenticationType = AuthenticationType.Password;
            _method = SSHProtocol.SSH2;
        }

        public SSHLoginParameter(SSHLoginParameter src)
            : base(src)
        {
            _account = src._account;
            _authenticationType = src._authenticationType;
            _identityFile = src._identityFile;
            _passwordOrPassphrase = src._passwordOrPassphrase;
            _method = src._method;
            _agentForward = src._agentForward;
            _ec2Name = src._ec2Name;
        }

        public string Account
        {
            get
            {
                return _account;
            }
            set
            {
                _account = value;
            }
        }
        public AuthenticationType AuthenticationType
        {
            get
            {
                return _authenticationType;
            }
            set
            {
                _authenticationType = value;
            }
        }
        public string IdentityFileName
        {
            get
            {
                return _identityFile;
            }
            set
            {
                _identityFile = value;
            }
        }
        /// <summary>
        /// Held in memory for the next connect; WriteTo_Content never writes it.
        /// </summary>
        public string PasswordOrPassphrase
        {
            get
            {
                return _passwordOrPassphrase;
            }
            set
            {
                _passwordOrPassphrase = value;
            }
        }
        public SSHProtocol Method
        {
            get
            {
                return _method;
            }
            set
            {
                _method = value;
            }
        }
        /// <summary>
        /// The agent this connection forwards to the server (hop server login); null for none.
        /// </summary>
        public SimpleAgentForward AgentForward
        {
            get
            {
                return _agentForward;
            }
            set
            {
                _agentForward = value;
            }
        }
        public string EC2Name
        {
            get
            {
                return _ec2Name;
            }
        }

        public override int DefaultPort
        {
            get { return 22; }
        }

        public override bool ShellAssistConfigurable
        {
            get { return true; }
        }

        public override Object Clone()
        {
            return new SSHLoginParameter(this);
        }

        /// <summary>
        /// "account" is always written, since Deserialize tells an SSH entry by it.
        /// </summary>
        public override void WriteTo_Content(JSONWriter jw)
        {
            base.WriteTo_Content(jw);

            jw.key("account").value(_account ?? string.Empty);
            jw.key("authType").value(_authenticationType.ToString());
            if (!string.IsNullOrEmpty(_identityFile))
            {
                jw.key("identityFile").value(_identityFile);
            }
        }
    }
}
