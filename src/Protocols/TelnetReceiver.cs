/*
 * Takes the bytes read from a Telnet server apart. IAC IAC is one 0xFF data byte, DO/DONT/WILL/WONT
 * go to the negotiator and IAC SB ... IAC SE to its subnegotiation, other commands are dropped; the
 * negotiator's answers go out through the connection's TelnetSocket and the remaining data goes on
 * to the terminal's handler. A command split between two reads is carried over.
 */
using System;
using System.IO;
using System.Net.Sockets;

namespace Selvotia.Protocols
{
    /// <summary>
    /// Adapts the bytes read from the Telnet server for the terminal's handler, and passes the
    /// negotiator's answers back out through the connection's TelnetSocket.
    /// </summary>
    internal class TelnetReceiver : IByteDataFragmentHandler
    {
        /// <summary>
        /// Records where the parser stopped in the byte stream; it lives in a field so that a
        /// command cut off at the end of one read continues with the first byte of the next.
        /// </summary>
        private enum State
        {
            Data,
            Command,
            Option,
            Subnegotiation,
            SubnegotiationCommand,
        }

        private TelnetTerminalConnection _connection;
        private TelnetNegotiator _negotiator;
        private IByteDataFragmentHandler _handler;
        private State _state;
        /// <summary>
        /// Holds the DO, DONT, WILL or WONT byte until its option byte arrives, which may be in the
        /// next read.
        /// </summary>
        private byte _command;
        /// <summary>
        /// Collects the subnegotiation body, whose first byte is the option; the length is set back
        /// to zero at each IAC SB.
        /// </summary>
        private byte[] _subnegotiation;
        private int _subnegotiationLength;

        public TelnetReceiver(TelnetTerminalConnection connection, TelnetNegotiator negotiator)
        {
            this._connection = connection;
            this._negotiator = negotiator;
            this._state = State.Data;
            this._subnegotiation = new byte[256];
        }

        public TelnetNegotiator Negotiator
        {
            get
            {
                return _negotiator;
            }
        }

        /// <summary>
        /// The terminal's handler that gets the data and the end of the connection.
        /// </summary>
        public IByteDataFragmentHandler Handler
        {
            get
            {
                return _handler;
            }
            set
            {
                _handler = value;
            }
        }

        /// <summary>
        /// The forwarding calls need Handler set first, and TelnetSocket.RepeatAsyncRead sets it
        /// just before calling this.
        /// </summary>
        public void OnChannelReady()
        {
            _handler.OnChannelReady();
        }

        /// <summary>
        /// The data bytes are moved to the front of the fragment's own buffer and handed on in one
        /// fragment.
        /// </summary>
        public void OnReception(ByteDataFragment data)
        {
            byte[] buf = data.Buffer;
            int end = data.Offset + data.Length;
            // w is the write position for data bytes and never passes i, so the in-place copy only
            // overwrites bytes already read. Example: 'a' IAC IAC 'b' at offset 0 leaves 'a' 0xFF
            // 'b' and w = 3.
            int w = data.Offset;
            for (int i = data.Offset; i < end; i++)
            {
                byte b = buf[i];
                switch (_state)
                {
                    case State.Data:
                        if (b == TelnetNegotiator.IAC)
                            _state = State.Command;
                        else
                            buf[w++] = b;
                        break;
                    // After IAC, a second IAC is a 0xFF data byte, bytes 251 to 254 are WILL,
                    // WONT, DO and DONT, SB opens a subnegotiation, and any other command byte is
                    // dropped.
                    case State.Command:
                        if (b == TelnetNegotiator.IAC)
                        {
                            buf[w++] = b;
                            _state = State.Data;
                        }
                        else if (b >= TelnetNegotiator.WILL && b <= TelnetNegotiator.DONT)
                        {
                            _command = b;
                            _state = State.Option;
                        }
                        else if (b == TelnetNegotiator.SB)
                        {
                            _subnegotiationLength = 0;
                            _state = State.Subnegotiation;
                        }
                        else
                            _state = State.Data;
                        break;
                    case State.Option:
                        // The state goes back to Data before Send, so a Send that throws does not
                        // leave the parser waiting for an option.
                        _state = State.Data;
                        Send(_negotiator.ProcessOption(_command, b), b);
                        break;
                    case State.Subnegotiation:
                        if (b == TelnetNegotiator.IAC)
                            _state = State.SubnegotiationCommand;
                        else
                            AddSubnegotiation(b);
                        break;
                    // IAC SE ends the subnegotiation and IAC IAC stores one 0xFF; IAC followed by
                    // any other byte drops both bytes and keeps collecting.
                    case State.SubnegotiationCommand:
                        if (b == TelnetNegotiator.SE)
                        {
                            _state = State.Data;
                            // An empty IAC SB IAC SE makes no call; otherwise the first stored
                            // byte names the option for the error message in Send.
                            if (_subnegotiationLength > 0)
                                Send(_negotiator.ProcessSubnegotiation(_subnegotiation, _subnegotiationLength), _subnegotiation[0]);
                        }
                        else
                        {
                            if (b == TelnetNegotiator.IAC)
                                AddSubnegotiation(b);
                            _state = State.Subnegotiation;
                        }
                        break;
                }
            }

            // A read that held only commands hands nothing on, and the fragment shares the read
            // buffer.
            if (w > data.Offset)
                _handler.OnReception(new ByteDataFragment(buf, data.Offset, w - data.Offset));
        }

        public void OnNormalTermination()
        {
            _handler.OnNormalTermination();
        }

        public void OnAbnormalTermination(string message)
        {
            _handler.OnAbnormalTermination(message);
        }

        private void AddSubnegotiation(byte b)
        {
            // a longer subnegotiation than any this side answers is cut off
            if (_subnegotiationLength < _subnegotiation.Length)
                _subnegotiation[_subnegotiationLength++] = b;
        }

        /// <summary>
        /// A null answer means nothing is due. Only IOException, SocketException and
        /// ObjectDisposedException are caught; for terminal type, window size and suppress go-ahead
        /// they become a TelnetNegotiationException with a matching message, and for any other
        /// option the original exception is rethrown, as are other exception types.
        /// </summary>
        private void Send(byte[] answer, byte option)
        {
            if (answer == null)
                return;
            try
            {
                _connection.TelnetSocket.TransmitRaw(answer, 0, answer.Length);
            }
            catch (Exception ex)
            {
                if (!(ex is IOException || ex is SocketException || ex is ObjectDisposedException))
                    throw;
                switch ((TelnetOption)option)
                {
                    case TelnetOption.TerminalType:
                        throw new TelnetNegotiationException(Common.Protocols.strings.Message_Telnet_FailedToSendTerminalType);
                    case TelnetOption.NAWS:
                        throw new TelnetNegotiationException(Common.Protocols.strings.Message_Telnet_FailedToSendWidnowSize);
                    case TelnetOption.SuppressGoAhead:
                        throw new TelnetNegotiationException(Common.Protocols.strings.Message_Telnet_FailedToSendSuppressGoAhead);
                    default:
                        throw;
                }
            }
        }
    }
}
