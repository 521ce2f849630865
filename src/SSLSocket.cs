/*
 * Adapts an SslStream to PSocket by mapping receive and send onto the stream's Read, Write,
 * BeginRead and EndRead. A stream has no remote endpoint of its own, so the address is given by
 * whoever creates the wrapper and returned unchanged.
 */
using System;
using System.Net.Sockets;

using System.Net.Security;

namespace Selvotia
{
    public class SSLSocket : PSocket
    {
        private SslStream _stream;
        private IPAddress _endPoint;
        public SSLSocket(SslStream s, IPAddress a)
        {
            _stream = s;
            _endPoint = a;
        }

        public override bool Available
        {
            get
            {
                // CanRead reports whether the stream supports reading, not whether data is
                // waiting, so this differs from the plain-socket version.
                return _stream.CanRead;
            }
        }

        public override bool Connected
        {
            get
            {
                //ここではとりあえずtrueを返しておく
                return true;
            }
        }

        public override IPAddress RemoteEndPoint
        {
            get
            {
                return _endPoint;
            }
        }

        public override IAsyncResult BeginReceive(byte[] buf, int offset, int len, AsyncCallback cb, object key)
        {
            return _stream.BeginRead(buf, offset, len, cb, key);
        }

        public override void Close()
        {
            _stream.Close();
        }

        public override int EndReceive(IAsyncResult ar)
        {
            return _stream.EndRead(ar);
        }

        public override int Receive(byte[] buf, int offset, int len)
        {
            // Read may return fewer than len bytes; 0 means the remote side closed the stream.
            return _stream.Read(buf, offset, len);
        }

        public override void Send(byte[] buf, int offset, int len)
        {
            _stream.Write(buf, offset, len);
        }
    }
}
