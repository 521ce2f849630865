using System;
using System.Net.Sockets;

using System.Net.Security;

namespace Selvotia
{
    public class SSLSocket : PSocket
    {
        private SslStream _socket;
        private IPAddress _endPoint;
        public SSLSocket(SslStream s, IPAddress a)
        {
            _socket = s;
            _endPoint = a;
        }

        public override bool Available
        {
            get
            {
                return _socket.CanRead;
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
            return _socket.BeginRead(buf, offset, len, cb, key);
        }

        public override void Close()
        {
            _socket.Close();
        }

        public override int EndReceive(IAsyncResult ar)
        {
            return _socket.EndRead(ar);
        }

        public override int Receive(byte[] buf, int offset, int len)
        {
            return _socket.Read(buf, offset, len);
        }

        public override void Send(byte[] buf, int offset, int len)
        {
            _socket.Write(buf, offset, len);
        }
    }
}
