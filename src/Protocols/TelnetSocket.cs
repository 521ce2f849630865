/*
 * Both ends of a Telnet connection for the terminal. Sending doubles 0xFF and sends a CR that is not
 * followed by LF as CR NUL (RFC 854); break, are-you-there and keep-alive are IAC BRK, IAC AYT and
 * IAC NOP, and a resize sends the window size again when the server asked for it. RepeatAsyncRead
 * reads until the server closes, handing each read to the TelnetReceiver.
 */
using System;
using System.IO;
using System.Net.Sockets;

namespace Selvotia.Protocols
{
    internal class TelnetSocket : ITerminalInput, ITerminalOutput
    {
        private const byte CR = 13;
        private const byte LF = 10;

        private TelnetTerminalConnection _connection;
        private SelvotiaStream _stream;
        private TelnetReceiver _receiver;
        /// <summary>
        /// One 4 KB read buffer is reused by every read; the next read starts only after the
        /// receiver has finished with the previous fragment.
        /// </summary>
        private byte[] _buffer;
        /// <summary>
        /// Negotiation answers from the read callback and terminal output both go through
        /// TransmitRaw under this lock, so each Write finishes before the next one begins.
        /// </summary>
        private object _sendLock;
        /// <summary>
        /// Set by Close so that the end or failure of a read that Close caused is not reported.
        /// </summary>
        private bool _closing;

        public TelnetSocket(TelnetTerminalConnection connection, SelvotiaStream stream, TelnetReceiver receiver)
        {
            this._connection = connection;
            this._stream = stream;
            this._receiver = receiver;
            this._buffer = new byte[0x1000];
            this._sendLock = new object();
        }

        //---ITerminalInput
        public void RepeatAsyncRead(IByteDataFragmentHandler handler)
        {
            // The handler is set before OnChannelReady and before the first read, because the
            // receiver forwards both to it.
            _receiver.Handler = handler;
            _receiver.OnChannelReady();
            BeginRead();
        }

        public bool Available
        {
            get
            {
                return _stream.DataAvailable;
            }
        }

        //---ITerminalOutput
        public void Transmit(ByteDataFragment data)
        {
            Transmit(data.Buffer, data.Offset, data.Length);
        }

        public void Transmit(byte[] data, int offset, int length)
        {
            // Each byte becomes at most two, IAC as IAC IAC and a lone CR as CR NUL, so twice the
            // length is enough. Example: 'a' CR 'b' goes out as 'a' CR 0 'b', with n = 4.
            byte[] buf = new byte[length * 2];
            int n = 0;
            int end = offset + length;
            for (int i = offset; i < end; i++)
            {
                byte b = data[i];
                buf[n++] = b;
                if (b == TelnetNegotiator.IAC)
                    buf[n++] = TelnetNegotiator.IAC;
                else if (b == CR && (i + 1 == end || data[i + 1] != LF))
                    buf[n++] = 0;
            }
            TransmitRaw(buf, 0, n);
        }

        public void SendBreak()
        {
            SendCommand(TelnetNegotiator.BRK);
        }

        public void SendKeepAliveData()
        {
            SendCommand(TelnetNegotiator.NOP);
        }

        public void AreYouThere()
        {
            SendCommand(TelnetNegotiator.AYT);
        }

        public void Resize(int width, int height)
        {
            // The negotiator keeps the new size even when nothing is sent, so a later DO NAWS
            // reports it.
            byte[] naws = _receiver.Negotiator.Resize(width, height);
            if (naws == null || _connection.IsClosed)
                return;
            // Only IO and socket errors become a TelnetNegotiationException; other exceptions pass
            // unchanged.
            try
            {
                TransmitRaw(naws, 0, naws.Length);
            }
            catch (IOException)
            {
                throw new TelnetNegotiationException(Common.Protocols.strings.Message_Telnet_FailedToSendWidnowSize);
            }
            catch (SocketException)
            {
                throw new TelnetNegotiationException(Common.Protocols.strings.Message_Telnet_FailedToSendWidnowSize);
            }
        }

        //---
        /// <summary>
        /// Sends the bytes as they are, for commands and negotiation.
        /// </summary>
        public void TransmitRaw(byte[] data, int offset, int length)
        {
            lock (_sendLock)
            {
                _stream.Write(data, offset, length);
            }
        }

        public void Close()
        {
            _closing = true;
            _stream.Close();
        }

        private void SendCommand(byte command)
        {
            TransmitRaw(new byte[] { TelnetNegotiator.IAC, command }, 0, 2);
        }

        private void BeginRead()
        {
            try
            {
                // A failure to start the read is handled like a failed read.
                _stream.BeginRead(_buffer, 0, _buffer.Length, new AsyncCallback(OnRead), null);
            }
            catch (Exception ex)
            {
                OnReadError(ex);
            }
        }

        private void OnRead(IAsyncResult ar)
        {
            try
            {
                int n = _stream.EndRead(ar);
                // Zero bytes means the server closed the connection. Unless Close caused it, the
                // stream is closed, the connection is told and the handler hears of a normal end.
                if (n <= 0)
                {
                    if (_closing)
                        return;
                    _stream.Close();
                    _connection.CloseBySocket();
                    _receiver.OnNormalTermination();
                    return;
                }
                // The receiver runs synchronously, and an exception from it, such as a
                // TelnetNegotiationException from Send, ends the connection as an abnormal
                // termination with its message.
                _receiver.OnReception(new ByteDataFragment(_buffer, 0, n));
            }
            catch (Exception ex)
            {
                OnReadError(ex);
                return;
            }
            // The next read is issued only after a read has been handled, so the loop stops at the
            // end of the stream or on an error.
            BeginRead();
        }

        private void OnReadError(Exception ex)
        {
            // a read cut off by our own Close is no error
            if (_closing)
                return;
            _stream.Close();
            _connection.CloseBySocket();
            _receiver.OnAbnormalTermination(ex.Message);
        }
    }
}
