/*
 * Sets up a Telnet terminal connection for a TCP destination. Negotiate builds a negotiator from
 * the destination's terminal type and initial size, wraps the inherited socket in a stream, and
 * stores the resulting connection for Result.
 */
using System.Net.Sockets;


namespace Selvotia.Protocols {
    /// <summary>
    /// <speirv lang="ja">Telnetターミナルの接続を確立します</speirv>
    /// </summary>
    public class TelnetConnector : InterruptableConnector {
        private TCPConnectionParameter _destination;
        private TelnetTerminalConnection _result;

        public TelnetConnector(TCPConnectionParameter destination) {
            this._destination = destination;
        }

        protected override void Negotiate() {
            TelnetNegotiator negotiator = new TelnetNegotiator(_destination.TerminalType, _destination.InitialWidth, _destination.InitialHeight);
            _result = new TelnetTerminalConnection(_destination, negotiator, new SelvotiaStream(_socket));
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
