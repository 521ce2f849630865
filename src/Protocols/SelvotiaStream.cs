/*
 * A Stream over a connected PSocket, so that a protocol reads and writes the connector's socket as
 * a stream. Read returns 0 when the server has closed; closing the stream closes the socket.
 */
using System;
using System.IO;

namespace Selvotia.Protocols
{
    /// <summary>
    /// Every member passes straight to the PSocket with no buffer of its own, so each Read, Write
    /// and Close acts on the connector's socket at once.
    /// </summary>
    internal class SelvotiaStream : Stream
    {
        private PSocket _socket;

        public SelvotiaStream(PSocket socket)
        {
            this._socket = socket;
        }

        /// <summary>
        /// True when received data waits to be read.
        /// </summary>
        public bool DataAvailable
        {
            get
            {
                return _socket.Available;
            }
        }

        public override bool CanRead
        {
            get { return true; }
        }
        public override bool CanWrite
        {
            get { return true; }
        }
        public override bool CanSeek
        {
            get { return false; }
        }

        /// <summary>
        /// Returns whatever Receive returns, so a read of fewer than count bytes reaches the caller
        /// unchanged; a caller that needs an exact count must loop.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            return _socket.Receive(buffer, offset, count);
        }

        /// <summary>
        /// Overriding BeginRead and EndRead keeps asynchronous reads on the socket's own
        /// BeginReceive instead of the base Stream's default; the IAsyncResult must go back to
        /// EndRead on this same stream.
        /// </summary>
        public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            return _socket.BeginReceive(buffer, offset, count, callback, state);
        }

        public override int EndRead(IAsyncResult asyncResult)
        {
            return _socket.EndReceive(asyncResult);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _socket.Send(buffer, offset, count);
        }

        /// <summary>
        /// Nothing to flush, since Write hands the bytes to Send immediately.
        /// </summary>
        public override void Flush()
        {
        }

        protected override void Dispose(bool disposing)
        {
            // The socket is closed only on an explicit Close or Dispose, not on the finalizer path
            // where disposing is false.
            if (disposing)
                _socket.Close();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Length, Position, Seek and SetLength all throw, which matches CanSeek returning false
        /// for a network stream.
        /// </summary>
        public override long Length
        {
            get { throw new NotSupportedException(); }
        }
        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }
        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }
        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }
    }
}
