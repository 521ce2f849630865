/*
 * What AbstractTerminal.Create needs to build a terminal: the host session and the connection
 * parameter, which may be null for a preview terminal. The initial size comes from the parameter,
 * or 80x25 without one.
 */
using System;

using Selvotia.Protocols;

namespace Selvotia.TerminalEmulator {
    public class TerminalInitializeInfo {
        private IAbstractTerminalHost _host;
        private ConnectionParameter _param;

        public TerminalInitializeInfo(IAbstractTerminalHost host, ConnectionParameter param) {
            _host = host;
            _param = param;
        }

        public IAbstractTerminalHost Host {
            get { return _host; }
        }

        public ConnectionParameter Parameter {
            get { return _param; }
        }

        public int InitialWidth {
            get { return _param == null ? 80 : _param.InitialWidth; }
        }

        public int InitialHeight {
            get { return _param == null ? 25 : _param.InitialHeight; }
        }
    }
}
