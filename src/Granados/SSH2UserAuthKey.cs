using System;
using System.IO;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Renci.SshNet;
using Renci.SshNet.Security;

using Common.Granados;

using Granados.IO.SSH2;
using Granados.SSH;
using Granados.PKI;

namespace Granados.SSH2 {
    /// <summary>
    /// A private key for publickey authentication and the forwarded agent. The file (OpenSSH, PEM or PuTTY .ppk)
    /// is read by SSH.NET; the signatures are made here.
    /// </summary>
    public class SSH2UserAuthKey {
        private readonly PublicKeyAlgorithm _algorithm;
        private readonly string _comment;
        private readonly byte[] _publicKeyBlob;
        private readonly RSAParameters _rsa;
        private readonly ECParameters _ecdsa;
        private readonly Ed25519PrivateKeyParameters _ed25519;

        private SSH2UserAuthKey(Key key) {
            _comment = key.Comment;
            var blob = new SSH2DataWriter();
            if (key is RsaKey rsa) {
                _algorithm = PublicKeyAlgorithm.RSA;
                int len = (rsa.KeyLength + 7) / 8;
                _rsa = new RSAParameters {
                    Modulus = Bytes(rsa.Modulus, len),
                    Exponent = Bytes(rsa.Exponent, 0),
                    D = Bytes(rsa.D, len),
                    P = Bytes(rsa.P, (len + 1) / 2),
                    Q = Bytes(rsa.Q, (len + 1) / 2),
                    DP = Bytes(rsa.DP, (len + 1) / 2),
                    DQ = Bytes(rsa.DQ, (len + 1) / 2),
                    InverseQ = Bytes(rsa.InverseQ, (len + 1) / 2)
                };
                blob.WriteAsString("ssh-rsa");
                blob.Write(new GBigInteger(_rsa.Exponent));
                blob.Write(new GBigInteger(_rsa.Modulus));
            }
            else if (key is EcdsaKey ec) {
                if (ec.KeyLength != 256)
                    throw new NotSupportedException("Only nistp256 ECDSA keys are supported");
                _algorithm = PublicKeyAlgorithm.ECDSA;
                _ecdsa = ec.Ecdsa.ExportParameters(true);
                blob.WriteAsString("ecdsa-sha2-nistp256");
                blob.WriteAsString("nistp256");
                blob.WriteAsString(PublicPoint(_ecdsa));
            }
            else if (key is ED25519Key ed) {
                _algorithm = PublicKeyAlgorithm.ED25519;
                _ed25519 = new Ed25519PrivateKeyParameters(ed.PrivateKey, 0);
                blob.WriteAsString("ssh-ed25519");
                blob.WriteAsString(_ed25519.GeneratePublicKey().GetEncoded());
            }
            else {
                throw new NotSupportedException("Unsupported key type " + key.GetType().Name);
            }
            _publicKeyBlob = blob.ToByteArray();
        }

        public PublicKeyAlgorithm Algorithm {
            get {
                return _algorithm;
            }
        }

        public string Comment {
            get {
                return _comment;
            }
        }

        public byte[] GetPublicKeyBlob() {
            return _publicKeyBlob;
        }

        // the algorithm name for publickey authentication
        internal string SignatureAlgorithmName {
            get {
                switch (_algorithm) {
                    case PublicKeyAlgorithm.RSA:
                        return "rsa-sha2-256";
                    case PublicKeyAlgorithm.ECDSA:
                        return "ecdsa-sha2-nistp256";
                    default:
                        return "ssh-ed25519";
                }
            }
        }

        /// <summary>
        /// The signature blob (string algorithm, string signature). RSA signs as "rsa-sha2-256", "rsa-sha2-512" or "ssh-rsa".
        /// </summary>
        internal byte[] Sign(byte[] data, string algorithmName) {
            var wr = new SSH2DataWriter();
            wr.WriteAsString(algorithmName);
            switch (_algorithm) {
                case PublicKeyAlgorithm.RSA:
                    using (RSA rsa = RSA.Create(_rsa)) {
                        HashAlgorithmName hash = algorithmName == "rsa-sha2-512" ? HashAlgorithmName.SHA512
                            : algorithmName == "rsa-sha2-256" ? HashAlgorithmName.SHA256 : HashAlgorithmName.SHA1;
                        wr.WriteAsString(rsa.SignData(data, hash, RSASignaturePadding.Pkcs1));
                    }
                    break;
                case PublicKeyAlgorithm.ECDSA:
                    using (ECDsa ecdsa = ECDsa.Create(_ecdsa)) {
                        byte[] rs = ecdsa.SignData(data, HashAlgorithmName.SHA256);
                        var sig = new SSH2DataWriter();
                        sig.Write(new GBigInteger(rs.AsSpan(0, 32).ToArray()));
                        sig.Write(new GBigInteger(rs.AsSpan(32, 32).ToArray()));
                        wr.WriteAsString(sig.ToByteArray());
                    }
                    break;
                default:
                    var signer = new Ed25519Signer();
                    signer.Init(true, _ed25519);
                    signer.BlockUpdate(data, 0, data.Length);
                    wr.WriteAsString(signer.GenerateSignature());
                    break;
            }
            return wr.ToByteArray();
        }

        /// <summary>
        /// Reads a key file; throws when the passphrase is wrong or the file is not a key.
        /// </summary>
        public static SSH2UserAuthKey FromFile(string[] lines, string passphrase) {
            try {
                return Read(lines, passphrase);
            }
            catch (Exception e) when (!(e is NotSupportedException)) {
                throw new SSHException(IsEncrypted(lines) ? strings.WrongPassphrase : strings.BrokenKeyFile, e);
            }
        }

        private static SSH2UserAuthKey Read(string[] lines, string passphrase) {
            byte[] text = Encoding.UTF8.GetBytes(string.Join("\n", lines) + "\n");
            using (var strm = new MemoryStream(text))
            using (var file = new PrivateKeyFile(strm, string.IsNullOrEmpty(passphrase) ? null : passphrase)) {
                return new SSH2UserAuthKey(file.Key);
            }
        }

        private static bool IsEncrypted(string[] lines) {
            try {
                Read(lines, null);
                return false;
            }
            catch (Renci.SshNet.Common.SshPassPhraseNullOrEmptyException) {
                return true;
            }
            catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Names the format of a key file from its first line.
        /// </summary>
        public static bool GuessFormat(string[] lines, out string format) {
            format = null;
            foreach (string l in lines) {
                string line = l.Trim();
                if (line.Length == 0)
                    continue;
                if (line.StartsWith("-----BEGIN OPENSSH PRIVATE KEY-----"))
                    format = "OpenSSH";
                else if (line.StartsWith("-----BEGIN RSA PRIVATE KEY-----"))
                    format = "PEM (RSA)";
                else if (line.StartsWith("-----BEGIN EC PRIVATE KEY-----"))
                    format = "PEM (ECDSA)";
                else if (line.StartsWith("-----BEGIN ENCRYPTED PRIVATE KEY-----") || line.StartsWith("-----BEGIN PRIVATE KEY-----"))
                    format = "PKCS#8";
                else if (line.StartsWith("PuTTY-User-Key-File-"))
                    format = "PuTTY (" + line.Substring("PuTTY-User-Key-File-".Length).Replace(": ", ", ") + ")";
                break;
            }
            return format != null;
        }

        private static byte[] Bytes(BigInteger value, int length) {
            byte[] b = value.ToByteArray(true, true);
            if (b.Length >= length)
                return b;
            byte[] r = new byte[length];
            b.CopyTo(r, length - b.Length);
            return r;
        }

        private static byte[] PublicPoint(ECParameters p) {
            byte[] q = new byte[65];
            q[0] = 4;
            p.Q.X.CopyTo(q, 1);
            p.Q.Y.CopyTo(q, 33);
            return q;
        }
    }
}
