using System;

namespace Granados.SSHC {
    /// <summary>
    /// Receives the events of the shell channel. Called on the connection's reader thread.
    /// </summary>
    public interface ISSHChannelEventHandler {
        // the shell has started
        void OnChannelReady();
        // data from the shell (stdout; stderr too when it arrives as extended data)
        void OnData(byte[] data, int offset, int length);
        // the server sent EOF
        void OnChannelEOF();
        // the channel is closed (normal end: exit-status has been set when the server sent one)
        void OnChannelClosed();
        // the connection broke or the server sent something wrong
        void OnError(Exception error);
    }
}
