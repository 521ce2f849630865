/*
 * Runs an SSH2 client session over a stream. Connect performs the transport handshake and user
 * authentication on the calling thread, reading packets directly, and only then starts a
 * background reader thread that loops through ReceiveLoop and Dispatch. From then on, each inbound
 * packet is routed by message number to the channel its recipient id names, while callers on other
 * threads send through Transmit and block on channel replies. The channel table is shared between
 * these threads under a lock. Any error or close ends the reader, which closes the transport and
 * notifies every open channel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

using Common.Granados;

using Granados.IO.SSH2;
using Granados.SSH;
using Granados.SSH2;

namespace Granados.SSHC {
    /// <summary>
    /// An SSH2 connection: the transport, user authentication (RFC 4252, 4256) and the connection
    /// layer (RFC 4254) with the shell channel and forwarded agent channels.
    /// </summary>
    public class SSHConnection : IDisposable {
        private readonly SSH2Transport _transport;
        private readonly SSHConnectionParameter _param;
        /// <summary>
        /// Channels keyed by local id, guarded by locking the dictionary itself. Ids come from a
        /// counter that starts at zero and is never reset.
        /// </summary>
        private readonly Dictionary<uint, SSHChannel> _channels = new Dictionary<uint, SSHChannel>();
        private uint _nextChannelId;
        /// <summary>
        /// Set by Close, or by the reader on any failure. The reader also checks it to tell an
        /// orderly close from a failure.
        /// </summary>
        private volatile bool _closed;

        private SSHConnection(Stream stream, SSHConnectionParameter param) {
            _param = param;
            _transport = new SSH2Transport(stream, param);
        }

        public SSHConnectionInfo ConnectionInfo {
            get {
                return _transport.Info;
            }
        }

        public SSHConnectionParameter Parameter {
            get {
                return _param;
            }
        }

        public bool IsClosed {
            get {
                return _closed;
            }
        }

        /// <summary>
        /// Runs the handshake and the authentication over a connected socket; throws when either fails.
        /// </summary>
        public static SSHConnection Connect(Socket socket, SSHConnectionParameter param) {
            // The NetworkStream owns the socket, so closing the stream also closes the socket.
            return Connect(new NetworkStream(socket, true), param);
        }

        public static SSHConnection Connect(Stream stream, SSHConnectionParameter param) {
            if (param.Protocol != SSHProtocol.SSH2)
                throw new SSHException("Only SSH2 is supported");
            var con = new SSHConnection(stream, param);
            try {
                con._transport.Open();
                con.Authenticate();
            }
            catch {
                // On any handshake or authentication failure, the stream is closed before the
                // exception propagates.
                stream.Close();
                throw;
            }
            // The reader starts only after authentication, because until then packets are read
            // synchronously here and a second reader would take them.
            var reader = new Thread(con.ReceiveLoop);
            reader.IsBackground = true;
            reader.Name = "Granados reader";
            reader.Start();
            return con;
        }

        private void Authenticate() {
            // Service request (5) for user authentication, which must be accepted (6) before any
            // authentication request is sent.
            var wr = new SSH2DataWriter(5);
            wr.WriteAsString("ssh-userauth");
            Transmit(wr);
            byte[] reply = _transport.ReceivePacket();
            if (reply[0] != 6)
                throw new SSHException(strings.UnexpectedResponse);

            switch (_param.AuthenticationType) {
                case AuthenticationType.Password:
                    wr = UserAuthRequest("password");
                    // False marks a plain password attempt rather than a password change.
                    wr.WriteBool(false);
                    wr.WriteAsString(_param.Password ?? "");
                    Transmit(wr);
                    break;
                case AuthenticationType.PublicKey: {
                        SSH2UserAuthKey key = _param.UserAuthKey;
                        if (key == null)
                            throw new SSHException("No private key is given");
                        string algorithm = key.SignatureAlgorithmName;
                        wr = UserAuthRequest("publickey");
                        wr.WriteBool(true);
                        wr.WriteAsString(algorithm);
                        wr.WriteAsString(key.GetPublicKeyBlob());
                        // The signature covers the session id as a string, followed by the request
                        // built so far, which ends with the public key blob. The signature is then
                        // appended to that same request.
                        var signed = new SSH2DataWriter();
                        signed.WriteAsString(_transport.SessionId);
                        signed.Write(wr.ToByteArray());
                        wr.WriteAsString(key.Sign(signed.ToByteArray(), algorithm));
                        Transmit(wr);
                        break;
                    }
                default:
                    wr = UserAuthRequest("keyboard-interactive");
                    // Empty language tag and submethods fields.
                    wr.WriteAsString("");
                    wr.WriteAsString("");
                    Transmit(wr);
                    break;
            }

            // Reads until success (52) returns. Banners (53) are skipped, failure (51) throws, and
            // info requests (60) are answered only during keyboard-interactive authentication.
            while (true) {
                byte[] p = _transport.ReceivePacket();
                var rd = new SSH2DataReader(p);
                switch (rd.ReadByte()) {
                    case 52:
                        return;
                    case 53:
                        break;
                    case 51:
                        // When password authentication fails and the server's list of methods that
                        // can continue lacks password, the more specific message is thrown.
                        if (_param.AuthenticationType == AuthenticationType.Password && Array.IndexOf(rd.ReadNameList(), "password") < 0)
                            throw new SSHException(strings.ServerNotSupportedPassword);
                        throw new SSHException(strings.AuthenticationFailed);
                    case 60:
                        if (_param.AuthenticationType != AuthenticationType.KeyboardInteractive)
                            throw new SSHException(strings.AuthenticationFailed);
                        Transmit(KeyboardInteractiveResponse(rd));
                        break;
                    default:
                        throw new SSHException(strings.UnexpectedResponse);
                }
            }
        }

        private SSH2DataWriter UserAuthRequest(string method) {
            var wr = new SSH2DataWriter(50);
            wr.WriteAsString(_param.UserName ?? "");
            wr.WriteAsString("ssh-connection");
            wr.WriteAsString(method);
            return wr;
        }

        private SSH2DataWriter KeyboardInteractiveResponse(SSH2DataReader rd) {
            string name = rd.ReadUTF8String();
            string instruction = rd.ReadUTF8String();
            // The language tag is read and dropped.
            rd.ReadString();
            int count = (int)rd.ReadUInt32();
            string[] prompts = new string[count];
            bool[] echo = new bool[count];
            for (int i = 0; i < count; i++) {
                prompts[i] = rd.ReadUTF8String();
                echo[i] = rd.ReadBool();
            }
            string[] answers;
            // Without a prompt callback, every prompt is answered with the password, or an empty
            // string when there is none.
            if (_param.KeyboardInteractivePrompt != null)
                answers = _param.KeyboardInteractivePrompt(name, instruction, prompts, echo);
            else
                answers = prompts.Select(p => _param.Password ?? "").ToArray();
            // A null result or the wrong number of answers is treated as giving up.
            if (answers == null || answers.Length != count)
                throw new SSHException(strings.AuthenticationFailed);
            var wr = new SSH2DataWriter(61);
            wr.WriteUInt32((uint)count);
            foreach (string a in answers)
                wr.WriteAsString(a ?? "");
            return wr;
        }

        /// <summary>
        /// Opens the session channel with a pty and a shell; returns when the shell runs.
        /// </summary>
        public SSHChannel OpenShell(ISSHChannelEventHandler handler) {
            // The channel is registered before the open request is sent, so the confirmation that
            // carries its local id finds it.
            SSHChannel ch = AddChannel(handler, null);
            var wr = new SSH2DataWriter(90);
            wr.WriteAsString("session");
            wr.WriteUInt32(ch.LocalId);
            wr.WriteUInt32((uint)_param.WindowSize);
            wr.WriteUInt32((uint)_param.MaxPacketSize);
            Transmit(wr);
            // Returns once the reader posts the open confirmation (91) or failure (92); a failure
            // also removes the channel.
            ch.WaitReply("The server refused the session channel");

            // Agent forwarding is requested without a reply, so it adds no entry to the reply
            // queue that the following waits read.
            if (_param.AgentForward != null)
                Transmit(ch.Request("auth-agent-req@openssh.com", false));

            wr = ch.Request("pty-req", true);
            wr.WriteAsString(_param.TerminalName ?? "xterm");
            wr.WriteUInt32((uint)_param.TerminalWidth);
            wr.WriteUInt32((uint)_param.TerminalHeight);
            wr.WriteUInt32(0);
            wr.WriteUInt32(0);
            // Encoded terminal modes that hold only the end marker, so no modes are set.
            wr.WriteAsString(new byte[] { 0 });
            Transmit(wr);
            ch.WaitReply("The server refused the pty");

            // Must be set before the shell request goes out, since the reply can arrive on the
            // reader thread before the next line runs.
            ch.ShellPending = true;
            Transmit(ch.Request("shell", true));
            ch.WaitReply("The server refused the shell");
            return ch;
        }

        // SSH_MSG_IGNORE keeps the connection alive
        public void SendKeepAlive() {
            var wr = new SSH2DataWriter(2);
            wr.WriteAsString("");
            Transmit(wr);
        }

        public void Close() {
            // Marking the connection closed first lets the reader treat the resulting read failure
            // as a close on our side, so channels get OnChannelClosed rather than OnError.
            if (_closed)
                return;
            _closed = true;
            try {
                // Disconnect message with reason 11, by application, and empty description and
                // language. A failure to send it is ignored, so the transport is closed either
                // way.
                var wr = new SSH2DataWriter(1);
                wr.WriteUInt32(11);
                wr.WriteAsString("");
                wr.WriteAsString("");
                _transport.SendPacket(wr.ToByteArray());
            }
            catch (Exception) {
            }
            _transport.Close();
        }

        public void Dispose() {
            Close();
        }

        /// <summary>
        /// Turns I/O and disposal failures into an SSHException so callers see one exception type
        /// when the connection is gone.
        /// </summary>
        internal void Transmit(SSH2DataWriter wr) {
            try {
                _transport.SendPacket(wr.ToByteArray());
            }
            catch (IOException e) {
                throw new SSHException("The connection is closed", e);
            }
            catch (ObjectDisposedException e) {
                throw new SSHException("The connection is closed", e);
            }
        }

        private SSHChannel AddChannel(ISSHChannelEventHandler handler, SimpleAgentForward agent) {
            lock (_channels) {
                var ch = new SSHChannel(this, _nextChannelId++, handler, agent, _param.WindowSize);
                _channels[ch.LocalId] = ch;
                return ch;
            }
        }

        internal void RemoveChannel(SSHChannel ch) {
            lock (_channels) {
                _channels.Remove(ch.LocalId);
            }
        }

        private SSHChannel FindChannel(uint id) {
            lock (_channels) {
                SSHChannel ch;
                // An id that is not in the table throws, which ends the reader loop and closes the
                // connection.
                if (!_channels.TryGetValue(id, out ch))
                    throw new SSHException("Message for an unknown channel " + id);
                return ch;
            }
        }

        private void ReceiveLoop() {
            try {
                // Leaving the loop normally still throws, so every exit runs the same shutdown
                // path.
                while (!_closed)
                    Dispatch(_transport.ReceivePacket());
                throw new SSHException("The connection is closed");
            }
            catch (Exception e) {
                // Read before _closed is forced to true, so an orderly Close passes a null error
                // to the channels.
                bool byUs = _closed;
                _closed = true;
                _transport.Close();
                SSHChannel[] all;
                lock (_channels) {
                    // The table is copied and cleared under the lock, and the channels are
                    // notified outside it.
                    all = _channels.Values.ToArray();
                    _channels.Clear();
                }
                foreach (SSHChannel ch in all)
                    ch.OnConnectionLost(byUs ? null : e);
            }
        }

        private void Dispatch(byte[] p) {
            var rd = new SSH2DataReader(p);
            byte type = rd.ReadByte();
            switch (type) {
                // Global request: the name is dropped, and any wanted reply is a request failure
                // (82).
                case 80: {
                        rd.ReadString();
                        if (rd.ReadBool())
                            Transmit(new SSH2DataWriter(82));
                        break;
                    }
                case 90:
                    OnChannelOpenRequest(rd);
                    break;
                case 91: {
                        // Open confirmation fields: recipient id, then the server's channel id,
                        // initial window and maximum packet size.
                        SSHChannel ch = FindChannel(rd.ReadUInt32());
                        ch.SetRemote(rd.ReadUInt32(), rd.ReadUInt32(), rd.ReadUInt32());
                        ch.PostReply(true);
                        break;
                    }
                case 92: {
                        SSHChannel ch = FindChannel(rd.ReadUInt32());
                        RemoveChannel(ch);
                        ch.PostReply(false);
                        break;
                    }
                case 93:
                    FindChannel(rd.ReadUInt32()).AdjustWindow(rd.ReadUInt32());
                    break;
                case 94: {
                        SSHChannel ch = FindChannel(rd.ReadUInt32());
                        ch.OnData(rd.ReadString());
                        break;
                    }
                case 95: {
                        SSHChannel ch = FindChannel(rd.ReadUInt32());
                        // The extended data type code is dropped, so this data reaches the handler
                        // just like normal data.
                        rd.ReadUInt32();
                        ch.OnData(rd.ReadString());
                        break;
                    }
                case 96:
                    FindChannel(rd.ReadUInt32()).OnEOF();
                    break;
                case 97:
                    FindChannel(rd.ReadUInt32()).OnClose();
                    break;
                // Channel request: only exit-status is read, and any wanted reply is a failure
                // (100).
                case 98: {
                        SSHChannel ch = FindChannel(rd.ReadUInt32());
                        string request = rd.ReadUTF8String();
                        bool wantReply = rd.ReadBool();
                        if (request == "exit-status")
                            ch.ExitStatus = (int)rd.ReadUInt32();
                        if (wantReply) {
                            var wr = new SSH2DataWriter(100);
                            wr.WriteUInt32(ch.RemoteId);
                            Transmit(wr);
                        }
                        break;
                    }
                // Success (99) or failure (100) for the channel's oldest pending request.
                case 99:
                case 100:
                    FindChannel(rd.ReadUInt32()).PostReply(type == 99);
                    break;
                // Unknown message numbers get an unimplemented message (3) naming the sequence
                // number of the received packet.
                default: {
                        var wr = new SSH2DataWriter(3);
                        wr.WriteUInt32(_transport.LastReceivedSequence);
                        Transmit(wr);
                        break;
                    }
            }
        }

        // the server opens a channel: only forwarded agent channels are accepted
        private void OnChannelOpenRequest(SSH2DataReader rd) {
            string channelType = rd.ReadUTF8String();
            uint sender = rd.ReadUInt32();
            uint window = rd.ReadUInt32();
            uint maxPacket = rd.ReadUInt32();
            // An accepted agent channel has no event handler; its data goes to the agent instead.
            if (channelType == "auth-agent@openssh.com" && _param.AgentForward != null) {
                // The channel is added and its remote side set before the confirmation goes out,
                // so data the server sends right afterwards can be routed.
                SSHChannel ch = AddChannel(null, _param.AgentForward);
                ch.SetRemote(sender, window, maxPacket);
                var wr = new SSH2DataWriter(91);
                wr.WriteUInt32(sender);
                wr.WriteUInt32(ch.LocalId);
                wr.WriteUInt32((uint)_param.WindowSize);
                wr.WriteUInt32((uint)_param.MaxPacketSize);
                Transmit(wr);
            }
            else {
                // Open failure with reason code 1, administratively prohibited, and empty
                // description and language.
                var wr = new SSH2DataWriter(92);
                wr.WriteUInt32(sender);
                wr.WriteUInt32(1);
                wr.WriteAsString("");
                wr.WriteAsString("");
                Transmit(wr);
            }
        }
    }
}
