/*
 * Performs classic Diffie-Hellman with generator 2 over the prime a subclass stores in _prime,
 * hashing with SHA-1. Init picks secret x and sends e = 2^x mod p. ProcessReply checks the
 * server's f, computes K = f^x mod p, and writes e, f and K in that order.
 */
using System;
using System.Security.Cryptography;

using Granados.IO.SSH2;

namespace Granados {
    internal abstract class RegularDH : DHKeyExchange {

        protected GBigInteger _prime;

        private GBigInteger _x;
        private GBigInteger _e;

        protected RegularDH() {
        }

        public override void Init(Random rnd, SSH2DataWriter wr) {
            // The secret gets (bits-2)/8 whole random bytes, so a 1024-bit prime gives 1022/8 =
            // 127 bytes.
            int len = (_prime.bitLength() - 2) / 8;

            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) {
                do {
                    byte[] x = new byte[len];
                    rng.GetBytes(x);
                    _x = new GBigInteger(x);
                } while (_x <= 1);
            }

            _e = new GBigInteger(2).modPow(_x, _prime);

            wr.Write(_e);
        }

        public override GBigInteger ProcessReply(byte[] f, SSH2DataWriter wr) {
            GBigInteger y = new GBigInteger(f);
            // f must lie in [2, p-2]; for a prime p, y^2 mod p is 0 or 1 only for y = 0, 1 or p-1
            if (y <= 1 || y >= _prime || y.modPow(new GBigInteger(2), _prime) <= 1) {
                throw new CryptographicException("invalid DH public value from server");
            }

            GBigInteger K = y.modPow(_x, _prime);

            wr.Write(_e);
            wr.WriteAsString(f);
            wr.Write(K);

            return K;
        }

        public override byte[] Hash(byte[] src) {
            return PlatformSpecific.SHA1(src);
        }

    }

}
