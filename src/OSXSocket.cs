/*
 * Adapts a System.Net.Sockets.Socket to the PSocket contract by forwarding each call to the
 * wrapped socket with SocketFlags.None. Available is true only when at least one received byte is
 * waiting to be read, and RemoteEndPoint converts the socket's endpoint address into the project's
 * IPAddress type, dropping the port.
 */
using System;

using SystemSocket = System.Net.Sockets.Socket;
using SystemIPEndPoint = System.Net.IPEndPoint;
using System.Net.Sockets;

namespace Selvotia
{
    public class OSXSocket : PSocket
    {
        /// <summary>
        /// Owned by this wrapper: Close closes it, and every member dereferences it, so the
        /// constructor needs a non-null socket.
        /// </summary>
        private SystemSocket _socket;
        public OSXSocket(SystemSocket s)
        {
            _socket = s;
        }

        public override bool Available
        {
            get
            {
                return (_socket.Available > 0);
            }
        }

        public override bool Connected
        {
            get
            {
                return _socket.Connected;
            }
        }

        public override IPAddress RemoteEndPoint
        {
            get
            {
                // The cast requires an IP endpoint; only the address is carried over.
                SystemIPEndPoint ep = (SystemIPEndPoint)_socket.RemoteEndPoint;
                return new IPAddress(ep.Address);
            }
        }


        public override IAsyncResult BeginReceive(byte[] buf, int offset, int len, AsyncCallback cb, object key)
        {
            return _socket.BeginReceive(buf, offset, len, SocketFlags.None, cb, key);
        }

        public override void Close()
        {
            _socket.Close();
        }

        public override int EndReceive(IAsyncResult ar)
        {
            return _socket.EndReceive(ar);
        }

        public override int Receive(byte[] buf, int offset, int len)
        {
            return _socket.Receive(buf, offset, len, SocketFlags.None);
        }

        public override void Send(byte[] buf, int offset, int len)
        {
            _socket.Send(buf, offset, len, SocketFlags.None);
        }
    }
}
