/*
 * The base of every TCP connector. AsyncConnect starts a worker thread that resolves the
 * destination, opens the socket through the platform (directly, or through the SOCKS5 or HTTP
 * proxy of PEnv.Options), runs the subclass's Negotiate on that socket and then reports exactly
 * once to the client: SuccessfullyExit with Result, or ConnectionFailed with a message. The
 * client is called on the worker thread. Interrupt closes the socket and reports the
 * cancellation at once; whatever the worker finishes later is closed and not reported.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Selvotia.Protocols {
    /// <summary>
    /// <speirv lang="ja">中断可能な非同期接続を行います</speirv>
    /// </summary>
    public abstract class InterruptableConnector : IInterruptable {
        /// <summary>
        /// This timeout, in milliseconds, is passed to each per-address connect attempt in
        /// ConnectDirect.
        /// </summary>
        private const int CONNECT_TIMEOUT = 10000; //msec

        private IInterruptableConnectorClient _client;
        private TCPConnectionParameter _tcpDestination;
        private Thread _connectionThread;
        /// <summary>
        /// Interrupt sets this from another thread, and the worker reads it between steps. Once it
        /// is true, Negotiate is skipped and a finished result is closed rather than reported.
        /// </summary>
        private bool _interrupted;
        /// <summary>
        /// This flag is guarded by lock(this) in Report, so only one of success, failure or
        /// cancellation reaches the client.
        /// </summary>
        private bool _reported;
        /// <summary>
        /// This is set when the proxy path is taken, and ReportSuccess copies it onto a resulting
        /// TCP connection.
        /// </summary>
        private bool _usingSocks;

        /// <summary>
        /// The worker assigns the socket after connecting, subclasses reach it as a protected
        /// field, and Interrupt may close it from another thread.
        /// </summary>
        protected PSocket _socket;

        /// <summary>
        /// Runs on the connector thread once the socket is open; it sets up what Result returns
        /// and throws with a message to fail the connection.
        /// </summary>
        protected abstract void Negotiate();

        internal abstract TerminalConnection Result { get; }

        public void AsyncConnect(IInterruptableConnectorClient client, TCPConnectionParameter param) {
            _client = client;
            _tcpDestination = param;
            // The thread is a background thread, so a connect still in progress does not keep the
            // process alive on exit.
            _connectionThread = new Thread(new ThreadStart(Run));
            _connectionThread.IsBackground = true;
            _connectionThread.Start();
        }

        public bool Interrupted {
            get {
                return _interrupted;
            }
        }

        public void Interrupt() {
            // The flag is set before the socket is closed, so the worker's later checks already
            // see the cancellation.
            _interrupted = true;
            CloseSocket();
            // Cancellation is reported immediately; if the worker has already reported, Report
            // returns false and the client hears nothing more.
            Report(null, Common.Protocols.strings.Message_SSHConnector_Cancelled);
        }

        private void Run() {
            string message = null;
            try {
                _socket = ConnectSocket(_tcpDestination.Destination, _tcpDestination.Port);
                // A cancellation during connection skips negotiation, and the failure branch below
                // then closes the socket.
                if (!_interrupted)
                    Negotiate();
            }
            catch (Exception ex) {
                // Any exception, whether from resolving, connecting, the proxy handshake or
                // Negotiate, becomes the failure message passed to the client.
                message = ex.Message;
            }

            if (message == null && !_interrupted) {
                //既に報告済み(ReportSuccess)なら何もしない。中断された場合は閉じる
                if (!ReportSuccess() && _interrupted)
                    this.Result.Close();
            }
            else {
                // This branch covers both failure and interruption. The socket is closed, and
                // Report does nothing if Interrupt has already told the client.
                CloseSocket();
                Report(null, message);
            }
        }

        /// <summary>
        /// Hands Result to the client; false if the client has already been told. Run calls it
        /// after Negotiate; a Negotiate that needs the terminal before it ends (prompts shown in
        /// it) may call it earlier, and must then tell its own later failure to the connection,
        /// since the client hears only once.
        /// </summary>
        protected bool ReportSuccess() {
            TerminalConnection result = this.Result;
            TCPTerminalConnection tcp = result as TCPTerminalConnection;
            // Only TCP terminal connections carry the proxy flag.
            if (tcp != null)
                tcp.UsingSocks = _usingSocks;
            return Report(result, null);
        }

        //結果の通知は一度だけ
        private bool Report(TerminalConnection result, string message) {
            // The lock guards only the flag; the client callback runs outside it.
            lock (this) {
                if (_reported)
                    return false;
                _reported = true;
            }
            if (result != null)
                _client.SuccessfullyExit(result);
            else
                _client.ConnectionFailed(message);
            return true;
        }

        private void CloseSocket() {
            PSocket s = _socket;
            if (s == null)
                return;
            try {
                s.Close();
            }
            catch (Exception) {
            }
        }

        private PSocket ConnectSocket(string host, int port) {
            ProtocolOptions opt = PEnv.Options;
            // The proxy is bypassed when it is disabled, or when the destination lies in one of
            // the configured networks.
            if (!opt.useSocks || IsNANetwork(host, opt.socksNANetworks))
                return ConnectDirect(host, port);

            _usingSocks = true;
            // The TCP connection goes to the proxy server, and the real destination is sent
            // afterwards in the handshake.
            PSocket s = ConnectDirect(opt.socksServer, opt.socksPort);
            try {
                if (opt.proxyType == ProxyType.Socks)
                    Socks5Handshake(s, host, port, opt);
                else
                    HttpConnectHandshake(s, host, port, opt);
                return s;
            }
            catch (Exception) {
                // On a handshake failure the proxy socket is closed before the exception
                // propagates.
                s.Close();
                throw;
            }
        }

        private static PSocket ConnectDirect(string host, int port) {
            IPAddress[] addrs = ResolveAddresses(host);
            if (addrs.Length == 0)
                throw new IOException(string.Format(Common.Protocols.strings.Message_AddressNotResolved, host));

            Exception last = null;
            // Addresses are tried in resolver order, and the first socket that connects is
            // returned. An attempt that returns false without throwing leaves the earlier
            // exception, if any, as the one examined below.
            foreach (IPAddress a in addrs) {
                try {
                    PSocket s;
                    if (GEnv.Platform.OS.ConnectSocket(a, port, CONNECT_TIMEOUT, out s) && s != null)
                        return s;
                }
                catch (Exception ex) {
                    last = ex;
                }
            }
            // Only a SocketException timeout from the last failed attempt gives the timed-out
            // message; any other case gives the generic connect failure.
            SocketException se = last as SocketException;
            if (se != null && se.SocketErrorCode == SocketError.TimedOut)
                throw new IOException(string.Format(Common.Protocols.strings.Message_ConnectionTimedOut, host, port));
            throw new IOException(string.Format(Common.Protocols.strings.Message_FailedToConnectPort, host, port));
        }

        //IPVersionPriorityに従って候補を絞る
        private static IPAddress[] ResolveAddresses(string host) {
            IPAddress[] all = GEnv.Platform.OS.ResolveDns(host);
            // A null lookup result counts as no addresses, which ConnectDirect turns into the
            // not-resolved error.
            if (all == null)
                return new IPAddress[0];
            IPVersionPriority pri = PEnv.Options.ipVersionPriority;
            if (pri == IPVersionPriority.Both)
                return all;
            AddressFamily wanted = pri == IPVersionPriority.V4Only ? AddressFamily.InterNetwork : AddressFamily.InterNetworkV6;
            // V4Only keeps only IPv4 addresses, and any other non-Both setting keeps only IPv6. An
            // empty result also ends in the not-resolved error.
            return Array.FindAll(all, a => a.AddressFamily == wanted);
        }

        //socksNANetworksに含まれる接続先にはプロキシを使わない
        private static bool IsNANetwork(string host, string networks) {
            if (string.IsNullOrEmpty(networks))
                return false;
            IPAddress[] addrs;
            IPAddress literal;
            // An IP literal is matched directly, without a DNS lookup.
            if (IPAddress.TryParse(host, out literal))
                addrs = new IPAddress[] { literal };
            else {
                try {
                    addrs = GEnv.Platform.OS.ResolveDns(host) ?? new IPAddress[0];
                }
                catch (IOException) {
                    return false; //名前はプロキシに解決させる
                }
            }

            foreach (string item in networks.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)) {
                string[] pair = item.Trim().Split('/');
                IPAddress net;
                // An entry whose address or prefix does not parse is skipped rather than failing
                // the connect.
                if (!IPAddress.TryParse(pair[0], out net))
                    continue;
                byte[] nb = net.GetAddressBytes();
                // Without a prefix the whole address must match: 32 bits for IPv4, 128 for IPv6.
                int bits = nb.Length * 8;
                if (pair.Length > 1 && !int.TryParse(pair[1], out bits))
                    continue;
                foreach (IPAddress a in addrs) {
                    byte[] ab = a.GetAddressBytes();
                    // Only addresses of the same family, meaning the same byte length, are
                    // compared.
                    if (ab.Length == nb.Length && PrefixEquals(ab, nb, bits))
                        return true;
                }
            }
            return false;
        }

        private static bool PrefixEquals(byte[] a, byte[] b, int bits) {
            // A prefix of 0 or less never enters the loop, so it matches every address.
            for (int i = 0; i < a.Length && bits > 0; i++, bits -= 8) {
                // Whole bytes are compared while 8 or more bits remain, then only the leftover
                // high bits. For example, /20 compares two bytes fully and the third byte under
                // mask 0xF0.
                int mask = bits >= 8 ? 0xFF : (0xFF << (8 - bits)) & 0xFF;
                if ((a[i] & mask) != (b[i] & mask))
                    return false;
            }
            return true;
        }

        //RFC 1928 (+ RFC 1929 user/password)
        private static void Socks5Handshake(PSocket s, string host, int port, ProtocolOptions opt) {
            // With an account, the greeting offers two methods (no authentication and
            // username/password); without one, it offers only no authentication.
            bool auth = !string.IsNullOrEmpty(opt.socksAccount);
            if (auth)
                s.Send(new byte[] { 5, 2, 0, 2 }, 0, 4);
            else
                s.Send(new byte[] { 5, 1, 0 }, 0, 3);
            byte[] r = ReceiveExact(s, 2);
            // A method byte of 0xFF means the server accepts none of the offered methods.
            if (r[0] != 5 || r[1] == 0xFF)
                throw new IOException("The SOCKS server refused the authentication methods");
            // The username/password exchange runs only if the server picked that method. Each
            // field is written after a single length byte.
            if (r[1] == 2) {
                byte[] user = Encoding.UTF8.GetBytes(opt.socksAccount ?? string.Empty);
                byte[] pass = Encoding.UTF8.GetBytes(opt.socksPassword ?? string.Empty);
                MemoryStream a = new MemoryStream();
                a.WriteByte(1);
                a.WriteByte((byte)user.Length);
                a.Write(user, 0, user.Length);
                a.WriteByte((byte)pass.Length);
                a.Write(pass, 0, pass.Length);
                s.Send(a.ToArray(), 0, (int)a.Length);
                r = ReceiveExact(s, 2);
                if (r[1] != 0)
                    throw new IOException("The SOCKS server refused the account " + opt.socksAccount);
            }

            byte[] name = Encoding.ASCII.GetBytes(host);
            MemoryStream req = new MemoryStream();
            // The CONNECT request uses address type 3, a domain name, so the proxy resolves the
            // host. The port follows in network byte order, e.g. 22 as 0x00 0x16.
            req.Write(new byte[] { 5, 1, 0, 3, (byte)name.Length }, 0, 5);
            req.Write(name, 0, name.Length);
            req.WriteByte((byte)(port >> 8));
            req.WriteByte((byte)port);
            s.Send(req.ToArray(), 0, (int)req.Length);

            r = ReceiveExact(s, 4);
            if (r[1] != 0)
                throw new IOException(string.Format("The SOCKS server could not connect to {0}:{1} (code {2})", host, port, r[1]));
            // The reply's bound address is read and discarded: 4 bytes for IPv4, 16 for IPv6,
            // otherwise a length byte followed by a name. Two port bytes follow in every case.
            int addrlen = r[3] == 1 ? 4 : r[3] == 4 ? 16 : ReceiveExact(s, 1)[0];
            ReceiveExact(s, addrlen + 2); //bound address and port
        }

        private static void HttpConnectHandshake(PSocket s, string host, int port, ProtocolOptions opt) {
            StringBuilder bld = new StringBuilder();
            // Both the request line and the Host header carry host:port.
            bld.AppendFormat("CONNECT {0}:{1} HTTP/1.1\r\nHost: {0}:{1}\r\n", host, port);
            if (!string.IsNullOrEmpty(opt.socksAccount)) {
                // Basic credentials are account:password encoded as UTF-8, then Base64.
                string cred = Convert.ToBase64String(Encoding.UTF8.GetBytes(opt.socksAccount + ":" + opt.socksPassword));
                bld.AppendFormat("Proxy-Authorization: Basic {0}\r\n", cred);
            }
            bld.Append("\r\n");
            byte[] data = Encoding.ASCII.GetBytes(bld.ToString());
            s.Send(data, 0, data.Length);

            //応答ヘッダは空行まで1バイトずつ読む。その後のデータは接続先のもの
            StringBuilder response = new StringBuilder();
            // Reading stops exactly at the blank line, so no byte of the destination's own stream
            // is consumed. A header longer than 8192 characters fails.
            while (!response.ToString().EndsWith("\r\n\r\n")) {
                response.Append((char)ReceiveExact(s, 1)[0]);
                if (response.Length > 8192)
                    throw new IOException("Bad response from the HTTP proxy");
            }
            string status = response.ToString().Split(new string[] { "\r\n" }, StringSplitOptions.None)[0];
            string[] parts = status.Split(' ');
            // Only a 200 status is accepted. For example, a "HTTP/1.1 407 ..." status line fails
            // with that line in the message.
            if (parts.Length < 2 || !parts[0].StartsWith("HTTP/") || parts[1] != "200")
                throw new IOException("The HTTP proxy refused the connection: " + status);
        }

        private static byte[] ReceiveExact(PSocket s, int length) {
            byte[] buf = new byte[length];
            int offset = 0;
            while (offset < length) {
                // Receive may return fewer bytes than requested, so the loop keeps reading; a
                // result of zero or less is taken as the proxy closing the connection.
                int n = s.Receive(buf, offset, length - offset);
                if (n <= 0)
                    throw new IOException("The proxy closed the connection");
                offset += n;
            }
            return buf;
        }
    }
}
