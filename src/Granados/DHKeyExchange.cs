using System;

using Granados.IO.SSH2;

namespace Granados {
    /// <summary>
    /// One key exchange method. Init writes the client value after SSH_MSG_KEXDH_INIT; ProcessReply appends
    /// the client value, the server value and K to the exchange hash data (after V_C, V_S, I_C, I_S, K_S) and returns K.
    /// </summary>
    internal abstract class DHKeyExchange {
        protected string _name;

        public string Name {
            get {
                return _name;
            }
        }

        public abstract void Init(Random rnd, SSH2DataWriter wr);

        public abstract GBigInteger ProcessReply(byte[] serverValue, SSH2DataWriter wr);

        public abstract byte[] Hash(byte[] src);

        protected static byte[] ToBytes(string hex) {
            return Convert.FromHexString(hex);
        }
    }
}
