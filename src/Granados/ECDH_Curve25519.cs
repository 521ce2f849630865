/*
 * Performs an X25519 key agreement by overriding both exchange steps of EllipticCurveDH, so the
 * base point-encoding logic is bypassed. Init creates a fresh key pair and sends the encoded
 * public key. ProcessReply combines the server's key with the stored private key and appends
 * client key, server key and K, in that order. Init must run first, because ProcessReply uses the
 * private key and client key that it stores.
 */
using System;

using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

using Granados.IO.SSH2;

namespace Granados {
    // RFC 8731: 32-byte X25519 public keys, K = the 32-byte X25519 result as an unsigned number
    internal class ECDH_Curve25519 : EllipticCurveDH {

        private X25519PrivateKeyParameters _privateKey;
        private byte[] _q_c;

        public ECDH_Curve25519() {
            _name = "curve25519-sha256@libssh.org";
        }

        protected override ECDomainParameters GetDomainParameters() {
            X9ECParameters p = Org.BouncyCastle.Crypto.EC.CustomNamedCurves.GetByName("curve25519");
            return new ECDomainParameters(p.Curve, p.G, p.N, p.H, p.GetSeed());
        }

        public override void Init(Random rnd, SSH2DataWriter wr) {
            // The rnd argument is not used; the key comes from a new SecureRandom.
            _privateKey = new X25519PrivateKeyParameters(new SecureRandom());
            _q_c = _privateKey.GeneratePublicKey().GetEncoded();
            wr.WriteAsString(_q_c);
        }

        public override GBigInteger ProcessReply(byte[] q_s_string, SSH2DataWriter wr) {
            byte[] shared = new byte[X25519PrivateKeyParameters.SecretSize];
            _privateKey.GenerateSecret(new X25519PublicKeyParameters(q_s_string), shared, 0);
            wr.WriteAsString(_q_c);
            wr.WriteAsString(q_s_string);
            GBigInteger K = new GBigInteger(shared);
            wr.Write(K);
            return K;
        }

    }

}
