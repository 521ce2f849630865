/*
 * Sends the bytes of user input to the connection of a session, and the terminal size when the
 * view is resized. Both are dropped silently while there is no open connection. With local echo
 * on, what the user sends is also fed back to the terminal as if it had been received; the
 * terminal's own replies are not. A send failure is reported in a warning box.
 */
using System;

using Selvotia.Protocols;

namespace Selvotia.TerminalEmulator {
    public class TerminalTransmission {
        private ITerminalControlHost _host;

        public TerminalTransmission(ITerminalControlHost host) {
            _host = host;
        }

        public void Transmit(byte[] data) {
            if (Send(data) && _host.TerminalSettings.LocalEcho)
                _host.Terminal.OnReception(new ByteDataFragment(data, 0, data.Length));
        }

        /// <summary>
        /// Sends without local echo; the terminal's replies and reports go this way.
        /// </summary>
        internal bool Send(byte[] data) {
            ITerminalConnection connection = _host.TerminalConnection;
            if (connection == null || connection.IsClosed)
                return false;
            try {
                connection.TerminalOutput.Transmit(data, 0, data.Length);
                return true;
            }
            catch (Exception ex) {
                GEnv.Platform.MessageBox.ShowWarningMessageBox(Common.TerminalEmulator.strings.Message_TerminalControl_FailedToSend + "\n" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Tells the other end the new size, so that its output fits the resized document.
        /// </summary>
        public void Resize(int width, int height) {
            ITerminalConnection connection = _host.TerminalConnection;
            if (connection == null || connection.IsClosed)
                return;
            connection.TerminalOutput.Resize(width, height);
        }
    }
}
