/*
 * The SSH shell channel as the terminal session sees it. SSHTerminalConnection uses one SSHSocket
 * for input and output, as TelnetTerminalConnection does with its TelnetSocket. SSHSocket keeps
 * what the channel delivers (the ready signal, data, the end) until RepeatAsyncRead gives it the
 * handler, then passes everything on in order. During keyboard-interactive authentication it
 * shows the server's prompts in the terminal and takes the line the user types as the answer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

using Granados;
using Granados.SSH;
using Granados.SSHC;

namespace Selvotia.Protocols {
    internal class SSHTerminalConnection : TCPTerminalConnection {
        private SSHSocket _sshSocket;

        public SSHTerminalConnection(SSHLoginParameter p)
            : base(p) {
            _sshSocket = new SSHSocket(this);
            // The same SSHSocket object serves as both terminal input and terminal output.
            this._terminalInput = _sshSocket;
            this._terminalOutput = _sshSocket;
        }

        public SSHSocket SSHSocket {
            get {
                return _sshSocket;
            }
        }

        public override void Close() {
            if (_closed)
                return;
            _sshSocket.Close();
            base.Close();
        }
    }

    internal class SSHSocket : ITerminalInput, ITerminalOutput, ISSHChannelEventHandler {
        private const int BREAK_LENGTH = 1000; //msec

        private SSHTerminalConnection _connection;
        private SSHConnection _ssh;
        private SSHChannel _channel;

        private object _sync = new object();
        private IByteDataFragmentHandler _handler;
        private List<Action<IByteDataFragmentHandler>> _pending = new List<Action<IByteDataFragmentHandler>>();

        //keyboard-interactive: 入力中の応答
        private object _answerSync = new object();
        private MemoryStream _answer;
        private bool _answerEcho;
        private bool _answerDone;
        private bool _closing;

        public SSHSocket(SSHTerminalConnection connection) {
            _connection = connection;
        }

        /// <summary>
        /// Opens the shell channel on an authenticated connection, then tells the handler that the
        /// shell is ready: only from then on can it send.
        /// </summary>
        public void Open(SSHConnection ssh) {
            _ssh = ssh;
            _channel = ssh.OpenShell(this);
            Deliver(h => h.OnChannelReady());
        }

        //---ITerminalInput
        public void RepeatAsyncRead(IByteDataFragmentHandler receiver) {
            lock (_sync) {
                _handler = receiver;
                foreach (Action<IByteDataFragmentHandler> ev in _pending)
                    ev(receiver);
                _pending.Clear();
            }
        }

        public bool Available {
            get {
                return _pending.Count > 0;
            }
        }

        //---ITerminalOutput
        public void Transmit(ByteDataFragment data) {
            Transmit(data.Buffer, data.Offset, data.Length);
        }

        public void Transmit(byte[] data, int offset, int length) {
            if (AddToAnswer(data, offset, length))
                return;
            if (_channel == null)
                return; //シェルが開く前の入力は捨てる
            _channel.Send(data, offset, length);
        }

        public void SendBreak() {
            if (_channel == null)
                return;
            try {
                _channel.SendBreak(BREAK_LENGTH);
            }
            catch (SSHException ex) {
                throw new IOException(Common.Protocols.strings.Message_SSHTerminalconnection_BreakError + "\n" + ex.Message, ex);
            }
        }

        public void SendKeepAliveData() {
            if (_ssh == null)
                return;
            try {
                _ssh.SendKeepAlive();
            }
            catch (SSHException ex) {
                throw new IOException(ex.Message, ex);
            }
        }

        /// <summary>
        /// SSH has no such request, so nothing is sent.
        /// </summary>
        public void AreYouThere() {
        }

        public void Resize(int width, int height) {
            if (_channel == null)
                return;
            _channel.ResizeTerminal(width, height);
        }

        public void Close() {
            lock (_answerSync) {
                _closing = true;
                Monitor.PulseAll(_answerSync);
            }
            try {
                if (_channel != null)
                    _channel.Close();
            }
            catch (Exception) {
            }
            if (_ssh != null)
                _ssh.Close();
        }

        //---ISSHChannelEventHandler
        /// <summary>
        /// Comes before OpenShell has returned the channel; Open passes it on.
        /// </summary>
        public void OnChannelReady() {
        }

        public void OnData(byte[] data, int offset, int length) {
            byte[] copy = new byte[length];
            Buffer.BlockCopy(data, offset, copy, 0, length);
            Deliver(h => h.OnReception(new ByteDataFragment(copy, 0, copy.Length)));
        }

        public void OnChannelEOF() {
        }

        public void OnChannelClosed() {
            _ssh.Close();
            _connection.CloseBySocket();
            Deliver(h => h.OnNormalTermination());
        }

        public void OnError(Exception error) {
            ConnectionFailed(error.Message);
        }

        /// <summary>
        /// Ends the connection with a message, also when the failure comes before the shell
        /// (authentication after the prompts were shown).
        /// </summary>
        public void ConnectionFailed(string message) {
            if (_ssh != null)
                _ssh.Close();
            _connection.CloseBySocket();
            Deliver(h => h.OnAbnormalTermination(message));
        }

        //ハンドラが来るまでは貯めておき、来たら順に渡す
        private void Deliver(Action<IByteDataFragmentHandler> ev) {
            lock (_sync) {
                if (_handler == null)
                    _pending.Add(ev);
                else
                    ev(_handler);
            }
        }

        private void Show(string text) {
            byte[] data = Encoding.UTF8.GetBytes(text);
            Deliver(h => h.OnReception(new ByteDataFragment(data, 0, data.Length)));
        }

        /// <summary>
        /// The KeyboardInteractivePromptDelegate: shows the name, the instruction and each prompt in
        /// the terminal and waits for the line the user types (echoed only where the server says
        /// so). Ctrl+C or a closed connection gives up.
        /// </summary>
        public string[] PromptInTerminal(string name, string instruction, string[] prompts, bool[] echo) {
            if (!string.IsNullOrEmpty(name))
                Show(name + "\r\n");
            if (!string.IsNullOrEmpty(instruction))
                Show(instruction.Replace("\r\n", "\n").Replace("\n", "\r\n") + "\r\n");

            string[] answers = new string[prompts.Length];
            for (int i = 0; i < prompts.Length; i++) {
                Show(prompts[i]);
                lock (_answerSync) {
                    _answer = new MemoryStream();
                    _answerEcho = echo[i];
                    _answerDone = false;
                    while (!_answerDone && !_closing)
                        Monitor.Wait(_answerSync);
                    MemoryStream answer = _answer;
                    _answer = null;
                    if (!_answerDone)
                        return null;
                    answers[i] = answer == null ? null : Encoding.UTF8.GetString(answer.ToArray());
                }
                Show("\r\n");
                if (answers[i] == null)
                    return null;
            }
            return answers;
        }

        //応答の入力中ならtrue
        private bool AddToAnswer(byte[] data, int offset, int length) {
            lock (_answerSync) {
                if (_answer == null)
                    return false;
                for (int i = offset; i < offset + length && !_answerDone; i++) {
                    byte b = data[i];
                    if (b == '\r' || b == '\n') {
                        _answerDone = true;
                    }
                    else if (b == 0x03) { //Ctrl+C
                        _answer = null;
                        _answerDone = true;
                    }
                    else if (b == 0x7F || b == 0x08) {
                        if (_answer.Length > 0) {
                            //UTF-8の1文字分を消す
                            byte[] cur = _answer.ToArray();
                            int len = cur.Length - 1;
                            while (len > 0 && (cur[len] & 0xC0) == 0x80)
                                len--;
                            _answer.SetLength(len);
                            if (_answerEcho)
                                Show("\b \b");
                        }
                    }
                    else {
                        _answer.WriteByte(b);
                        if (_answerEcho)
                            Deliver(h => h.OnReception(new ByteDataFragment(new byte[] { b }, 0, 1)));
                    }
                }
                if (_answerDone)
                    Monitor.PulseAll(_answerSync);
                return true;
            }
        }
    }
}
