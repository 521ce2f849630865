/*
 * Runs elliptic-curve Diffie-Hellman over whatever curve a subclass returns from
 * GetDomainParameters, hashing with PlatformSpecific.SHA2. Init generates a key pair and sends the
 * public point. ProcessReply parses the server's point, derives the shared secret, and writes both
 * points and the secret. Init must come before ProcessReply, since both use the stored key pair
 * and encoded point.
 */
using System;

using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.EC;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Math.EC;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;

using Granados.IO.SSH2;

namespace Granados {
    internal abstract class EllipticCurveDH : DHKeyExchange {

        private AsymmetricCipherKeyPair _ecdhKeyPair;
        private byte[] _ecdh_Q_C;

        protected abstract ECDomainParameters GetDomainParameters();

        protected EllipticCurveDH() {
        }

        public override byte[] Hash(byte[] src) {
            return PlatformSpecific.SHA2(src);
        }

        public override void Init(Random rnd, SSH2DataWriter wr) {
            SecureRandom random = new SecureRandom();

            var generator = new ECKeyPairGenerator();
            var keygenParams = new ECKeyGenerationParameters(GetDomainParameters(), random);
            generator.Init(keygenParams);
            _ecdhKeyPair = generator.GenerateKeyPair();
            ECPoint Q = ((ECPublicKeyParameters)_ecdhKeyPair.Public).Q;
            // Rounds field bits up to whole bytes, so each coordinate is left-padded to a fixed
            // width: for 256 bits, (256+7)/8 = 32, giving a 65-byte point.
            int fieldLength = (Q.Curve.FieldSize + 7) / 8;
            byte[] Qx = BigIntegers.AsUnsignedByteArray(fieldLength, Q.XCoord.ToBigInteger());
            byte[] Qy = BigIntegers.AsUnsignedByteArray(fieldLength, Q.YCoord.ToBigInteger());

            _ecdh_Q_C = new byte[1 + Qx.Length + Qy.Length]; //uncompressed form
            _ecdh_Q_C[0] = 0x04;
            Array.Copy(Qx, 0, _ecdh_Q_C, 1, Qx.Length);
            Array.Copy(Qy, 0, _ecdh_Q_C, 1 + Qx.Length, Qy.Length);

            wr.WriteAsString(_ecdh_Q_C);
        }

        public override GBigInteger ProcessReply(byte[] q_s_string, SSH2DataWriter wr) {
            var myPublic = (ECPublicKeyParameters)_ecdhKeyPair.Public;

            IBasicAgreement agreement = new ECDHBasicAgreement();
            agreement.Init(_ecdhKeyPair.Private);

            // Skips the prefix byte and splits the rest in half, so a 65-byte string gives len
            // (65-1)/2 = 32.
            int len = (q_s_string.Length - 1) / 2;
            byte[] Qsx = new byte[len];
            byte[] Qsy = new byte[len];
            Array.Copy(q_s_string, 1, Qsx, 0, len);
            Array.Copy(q_s_string, 1 + len, Qsy, 0, len);
            var pubkey = new ECPublicKeyParameters("EC",
                myPublic.Q.Curve.CreatePoint(new BigInteger(1, Qsx), new BigInteger(1, Qsy)),
                GetDomainParameters());
            BigInteger shared = agreement.CalculateAgreement(pubkey);

            wr.WriteAsString(_ecdh_Q_C);
            wr.WriteAsString(q_s_string);

            // BouncyCastle's ToByteArray is signed two's-complement, so a leading zero byte is
            // added when the top bit is set.
            byte[] K = shared.ToByteArray();
            wr.WriteAsString(K);

            return new GBigInteger(K);
        }

    }

}
