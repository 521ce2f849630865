/*
 * Carries one SSH2 channel's traffic in both directions. Outbound data goes through Send, which
 * waits on a lock-guarded remote window. SetRemote and AdjustWindow refill that window, and
 * MarkClosed releases any waiting sender. Inbound data arrives from the connection's reader thread
 * through OnData and goes either to the event handler or, for agent channels, to the length-framed
 * agent parser. Requests that want a reply block in WaitReply on a queue that PostReply fills in
 * arrival order, so replies must come back in the order the requests were sent.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

using Granados.IO.SSH2;
using Granados.SSH;

namespace Granados.SSHC {
    /// <summary>
    /// One channel of the connection: the shell channel, or a forwarded agent channel the server opened.
    /// </summary>
    public class SSHChannel {
        private readonly SSHConnection _connection;
        private readonly uint _localId;
        private readonly ISSHChannelEventHandler _handler;
        private readonly SimpleAgentForward _agent;
        private readonly int _windowSize;
        /// <summary>
        /// One entry per reply the server sends on this channel, true for success. WaitReply takes
        /// them in order, and a lost connection adds a false entry to wake a blocked waiter.
        /// </summary>
        private readonly BlockingCollection<bool> _replies = new BlockingCollection<bool>();
        /// <summary>
        /// Guards the remote window and the EOF and close flags, and is the monitor that Send waits
        /// on.
        /// </summary>
        private readonly object _windowLock = new object();
        private readonly MemoryStream _agentBuffer = new MemoryStream();

        private uint _remoteId;
        private long _remoteWindow;
        private int _remoteMaxPacket;
        /// <summary>
        /// Bytes received since the last window adjustment was sent. Only OnData changes it, and
        /// OnData runs on the reader thread.
        /// </summary>
        private int _consumed;
        private bool _eofSent;
        private bool _closeSent;
        private volatile bool _closed;
        /// <summary>
        /// Stays -1 until the server sends an exit-status request.
        /// </summary>
        private int _exitStatus = -1;

        internal SSHChannel(SSHConnection connection, uint localId, ISSHChannelEventHandler handler, SimpleAgentForward agent, int windowSize) {
            _connection = connection;
            _localId = localId;
            _handler = handler;
            _agent = agent;
            _windowSize = windowSize;
        }

        internal uint LocalId {
            get {
                return _localId;
            }
        }

        internal uint RemoteId {
            get {
                return _remoteId;
            }
        }

        // OnChannelReady is due with the reply to the shell request
        internal bool ShellPending { get; set; }

        public int ExitStatus {
            get {
                return _exitStatus;
            }
            internal set {
                _exitStatus = value;
            }
        }

        public bool IsClosed {
            get {
                return _closed;
            }
        }

        public void Send(byte[] data, int offset, int length) {
            while (length > 0) {
                int n;
                lock (_windowLock) {
                    // Waits while the server has granted no window. SetRemote, AdjustWindow and
                    // MarkClosed pulse the monitor so the wait ends.
                    while (_remoteWindow == 0 && !_closed)
                        Monitor.Wait(_windowLock);
                    if (_closed || _eofSent)
                        throw new SSHException("The channel is closed");
                    // Each packet is capped by the remaining window and the maximum packet size.
                    // For example, with 100000 bytes to send, a window of 50000 and a maximum of
                    // 32768, the first pass sends 32768 bytes, the second sends 17232, and the
                    // third waits for a window adjustment.
                    n = (int)Math.Min(Math.Min(length, _remoteWindow), _remoteMaxPacket);
                    // The window is spent inside the lock so concurrent senders cannot overspend
                    // it; the packet itself is written outside the lock.
                    _remoteWindow -= n;
                }
                var wr = new SSH2DataWriter(94);
                wr.WriteUInt32(_remoteId);
                wr.WriteAsString(data, offset, n);
                _connection.Transmit(wr);
                offset += n;
                length -= n;
            }
        }

        /// <summary>
        /// Sends the new size in characters without asking for a reply; the two zero fields are the
        /// pixel width and height.
        /// </summary>
        public void ResizeTerminal(int width, int height) {
            SSH2DataWriter wr = Request("window-change", false);
            wr.WriteUInt32((uint)width);
            wr.WriteUInt32((uint)height);
            wr.WriteUInt32(0);
            wr.WriteUInt32(0);
            _connection.Transmit(wr);
        }

        // RFC 4335
        public void SendBreak(int milliseconds) {
            SSH2DataWriter wr = Request("break", false);
            wr.WriteUInt32((uint)milliseconds);
            _connection.Transmit(wr);
        }

        public void SendEOF() {
            lock (_windowLock) {
                if (_eofSent || _closed)
                    return;
                _eofSent = true;
            }
            var wr = new SSH2DataWriter(96);
            wr.WriteUInt32(_remoteId);
            _connection.Transmit(wr);
        }

        /// <summary>
        /// Sends the close message at most once. The channel counts as closed only when the
        /// server's close arrives in OnClose or the connection is lost.
        /// </summary>
        public void Close() {
            lock (_windowLock) {
                if (_closeSent || _closed)
                    return;
                _closeSent = true;
            }
            var wr = new SSH2DataWriter(97);
            wr.WriteUInt32(_remoteId);
            _connection.Transmit(wr);
        }

        /// <summary>
        /// Starts a channel request addressed to the server's channel id. Callers append any
        /// request-specific fields and then transmit it.
        /// </summary>
        internal SSH2DataWriter Request(string type, bool wantReply) {
            var wr = new SSH2DataWriter(98);
            wr.WriteUInt32(_remoteId);
            wr.WriteAsString(type);
            wr.WriteBool(wantReply);
            return wr;
        }

        /// <summary>
        /// Blocks until the next reply arrives. A false reply, whether from the server or from a
        /// lost connection, throws with the given message.
        /// </summary>
        internal void WaitReply(string refusal) {
            if (!_replies.Take())
                throw new SSHException(refusal);
        }

        /// <summary>
        /// OnChannelReady fires on the reader thread before the success is queued, so the handler
        /// runs before OpenShell's wait for the shell reply returns.
        /// </summary>
        internal void PostReply(bool success) {
            if (success && ShellPending) {
                ShellPending = false;
                _handler.OnChannelReady();
            }
            _replies.Add(success);
        }

        /// <summary>
        /// Fills in the server's side from an open confirmation or an open request, and wakes any
        /// sender blocked in Send so it rechecks the window.
        /// </summary>
        internal void SetRemote(uint remoteId, uint window, uint maxPacket) {
            lock (_windowLock) {
                _remoteId = remoteId;
                _remoteWindow = window;
                // Outgoing packets never exceed 32768 bytes, even when the server allows more.
                _remoteMaxPacket = (int)Math.Min(maxPacket, 32768);
                Monitor.PulseAll(_windowLock);
            }
        }

        internal void AdjustWindow(uint bytes) {
            lock (_windowLock) {
                _remoteWindow += bytes;
                Monitor.PulseAll(_windowLock);
            }
        }

        internal void OnData(byte[] data) {
            _consumed += data.Length;
            // The window is refilled once half of it is used. With the default 0x200000 the
            // threshold is 0x100000 bytes, and the adjustment returns exactly the amount consumed.
            // This happens even after the channel is closed.
            if (_consumed >= _windowSize / 2) {
                var wr = new SSH2DataWriter(93);
                wr.WriteUInt32(_remoteId);
                wr.WriteUInt32((uint)_consumed);
                _connection.Transmit(wr);
                _consumed = 0;
            }
            if (_closed)
                return;
            if (_agent != null)
                OnAgentData(data);
            else
                _handler.OnData(data, 0, data.Length);
        }

        // agent messages: uint32 length, then the message
        private void OnAgentData(byte[] data) {
            // Appends the new bytes to any incomplete message left from earlier calls, then parses
            // a copy of the whole buffer.
            _agentBuffer.Write(data, 0, data.Length);
            byte[] buf = _agentBuffer.ToArray();
            int offset = 0;
            while (buf.Length - offset >= 4) {
                // The length is big-endian. For example, a buffer holding 00 00 00 05 followed by
                // only three bytes breaks out of the loop and waits for more data.
                int len = buf[offset] << 24 | buf[offset + 1] << 16 | buf[offset + 2] << 8 | buf[offset + 3];
                if (buf.Length - offset - 4 < len)
                    break;
                // Each complete message goes to the agent. Its response is sent back framed as an
                // SSH string, with its own four-byte length.
                byte[] response = _agent.ProcessRequest(buf.AsSpan(offset + 4, len).ToArray());
                var wr = new SSH2DataWriter();
                wr.WriteAsString(response);
                byte[] r = wr.ToByteArray();
                Send(r, 0, r.Length);
                offset += 4 + len;
            }
            // Keeps only the unparsed tail, so a message split across data packets is completed on
            // a later call.
            _agentBuffer.SetLength(0);
            _agentBuffer.Write(buf, offset, buf.Length - offset);
        }

        internal void OnEOF() {
            if (_handler != null && !_closed)
                _handler.OnChannelEOF();
        }

        /// <summary>
        /// Answers the server's close with our own unless one was already sent, and drops the
        /// channel from the connection. The handler is notified only if no earlier close or
        /// connection loss did so.
        /// </summary>
        internal void OnClose() {
            Close();
            _connection.RemoveChannel(this);
            if (MarkClosed() && _handler != null)
                _handler.OnChannelClosed();
        }

        /// <summary>
        /// The handler gets OnChannelClosed when the error is null, which means the connection was
        /// closed on our side, and OnError otherwise.
        /// </summary>
        internal void OnConnectionLost(Exception error) {
            _replies.Add(false);
            if (!MarkClosed() || _handler == null)
                return;
            if (error == null)
                _handler.OnChannelClosed();
            else
                _handler.OnError(error);
        }

        // true the first time only
        private bool MarkClosed() {
            // Pulses the monitor so any Send blocked on the window wakes and throws.
            lock (_windowLock) {
                if (_closed)
                    return false;
                _closed = true;
                Monitor.PulseAll(_windowLock);
                return true;
            }
        }
    }
}
