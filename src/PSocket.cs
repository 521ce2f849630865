/*
 * Abstract socket contract that lets callers send and receive over either a plain socket or an SSL
 * stream through the same synchronous and Begin/End asynchronous calls.
 */
using System;

namespace Selvotia
{
    public abstract class PSocket
    {
        public abstract IPAddress RemoteEndPoint { get; }

        public abstract bool Connected { get; }

        public abstract void Send(byte[] buf, int offset, int len);

        public abstract bool Available
        {
            get;
        }

        public abstract int Receive(byte[] buf, int offset, int len);

        public abstract IAsyncResult BeginReceive(byte[] buf, int offset, int len, AsyncCallback cb, object key);

        public abstract int EndReceive(IAsyncResult ar);

        public abstract void Close();
    }
}
