using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;

using Common.Granados;

using Granados.IO.SSH2;
using Granados.SSH;

namespace Granados.SSH2 {
    /// <summary>
    /// The SSH2 transport layer (RFC 4253): version exchange, binary packets with aes-ctr and hmac-sha2-256,
    /// key exchange through the DHKeyExchange classes, host key check, NEWKEYS and the server's rekeys.
    /// </summary>
    internal class SSH2Transport {
        public const string ClientVersion = "SSH-2.0-Granados-2.0";

        private static readonly string[] HostKeyAlgorithms = { "ssh-ed25519", "ecdsa-sha2-nistp256", "rsa-sha2-512", "rsa-sha2-256" };
        private static readonly string[] Ciphers = { "aes128-ctr", "aes256-ctr" };
        private static readonly string[] Macs = { "hmac-sha2-256" };

        private readonly Stream _stream;
        private readonly SSHConnectionParameter _param;
        private readonly SSHConnectionInfo _info = new SSHConnectionInfo();
        private readonly object _sendLock = new object();

        private PacketCipher _sendCipher = new PacketCipher();
        private PacketCipher _receiveCipher = new PacketCipher();
        private uint _sendSequence;
        private uint _receiveSequence;

        private byte[] _sessionId;
        private byte[] _clientKexInit;
        private bool _kexInProgress;

        public SSH2Transport(Stream stream, SSHConnectionParameter param) {
            _stream = stream;
            _param = param;
        }

        public SSHConnectionInfo Info {
            get {
                return _info;
            }
        }

        public uint LastReceivedSequence {
            get {
                return _receiveSequence - 1;
            }
        }

        public byte[] SessionId {
            get {
                return _sessionId;
            }
        }

        // version exchange and the first key exchange
        public void Open() {
            _info.ClientVersionString = ClientVersion;
            byte[] v = Encoding.ASCII.GetBytes(ClientVersion + "\r\n");
            _stream.Write(v, 0, v.Length);
            _stream.Flush();
            string line;
            do {
                line = ReadLine();
            } while (!line.StartsWith("SSH-"));
            if (!line.StartsWith("SSH-2.0-") && !line.StartsWith("SSH-1.99-"))
                throw new SSHException(strings.NotSSHServer);
            _info.ServerVersionString = line;
            Trace(false, "version", line);

            byte[] serverKexInit = ReceiveRawPacket();
            if (serverKexInit[0] != 20)
                throw new SSHException(strings.UnexpectedResponse);
            KeyExchange(serverKexInit);
        }

        private string ReadLine() {
            var sb = new StringBuilder();
            while (true) {
                int b = _stream.ReadByte();
                if (b < 0)
                    throw new SSHException(strings.UnexpectedEOF);
                if (b == '\n')
                    return sb.ToString().TrimEnd('\r');
                if (sb.Length > 1024)
                    throw new SSHException(strings.NotSSHServer);
                sb.Append((char)b);
            }
        }

        private string[] KexAlgorithms() {
            DHKeyExchange[] all = _param.EnableECDH
                ? new DHKeyExchange[] { new ECDH_Curve25519(), new ECDH_Nistp256(), new DH_G14(), new DH_G1() }
                : new DHKeyExchange[] { new DH_G14(), new DH_G1() };
            return all.Select(k => k.Name).ToArray();
        }

        private static DHKeyExchange CreateKex(string name) {
            switch (name) {
                case "curve25519-sha256@libssh.org":
                    return new ECDH_Curve25519();
                case "ecdh-sha2-nistp256":
                    return new ECDH_Nistp256();
                case "diffie-hellman-group14-sha1":
                    return new DH_G14();
                default:
                    return new DH_G1();
            }
        }

        private static string Choose(string[] client, string[] server, string what) {
            foreach (string c in client) {
                if (Array.IndexOf(server, c) >= 0)
                    return c;
            }
            throw new SSHException("No " + what + " algorithm in common with the server (server: " + string.Join(",", server) + ")");
        }

        private void SendKexInit() {
            var wr = new SSH2DataWriter(20);
            wr.Write(RandomNumberGenerator.GetBytes(16));
            wr.WriteNameList(KexAlgorithms());
            wr.WriteNameList(HostKeyAlgorithms);
            wr.WriteNameList(Ciphers);
            wr.WriteNameList(Ciphers);
            wr.WriteNameList(Macs);
            wr.WriteNameList(Macs);
            wr.WriteNameList(new[] { "none" });
            wr.WriteNameList(new[] { "none" });
            wr.WriteNameList(new string[0]);
            wr.WriteNameList(new string[0]);
            wr.WriteBool(false);
            wr.WriteUInt32(0);
            _clientKexInit = wr.ToByteArray();
            SendPacket(_clientKexInit, true);
        }

        // runs a whole key exchange after the server's KEXINIT; the first one and every rekey
        private void KeyExchange(byte[] serverKexInit) {
            lock (_sendLock) {
                _kexInProgress = true;
            }
            try {
                SendKexInit();

                var rd = new SSH2DataReader(serverKexInit);
                rd.ReadByte();
                rd.ReadBytes(16);
                string[] serverKex = rd.ReadNameList();
                string[] serverHostKey = rd.ReadNameList();
                string[] serverCipherCS = rd.ReadNameList();
                string[] serverCipherSC = rd.ReadNameList();
                string[] serverMacCS = rd.ReadNameList();
                string[] serverMacSC = rd.ReadNameList();
                string[] serverCompCS = rd.ReadNameList();
                string[] serverCompSC = rd.ReadNameList();
                rd.ReadNameList();
                rd.ReadNameList();
                bool firstKexFollows = rd.ReadBool();

                string[] clientKex = KexAlgorithms();
                string kexName = Choose(clientKex, serverKex, "key exchange");
                string hostKeyName = Choose(HostKeyAlgorithms, serverHostKey, "host key");
                string cipherCS = Choose(Ciphers, serverCipherCS, "cipher");
                string cipherSC = Choose(Ciphers, serverCipherSC, "cipher");
                string macCS = Choose(Macs, serverMacCS, "MAC");
                string macSC = Choose(Macs, serverMacSC, "MAC");
                Choose(new[] { "none" }, serverCompCS, "compression");
                Choose(new[] { "none" }, serverCompSC, "compression");
                // a guessed kex packet from the server is ignored when the guess is wrong
                bool skipGuess = firstKexFollows && (serverKex[0] != kexName || serverHostKey[0] != hostKeyName);

                DHKeyExchange kex = CreateKex(kexName);
                var init = new SSH2DataWriter(30);
                kex.Init(new Random(), init);
                SendPacket(init.ToByteArray(), true);

                byte[] reply = ReceiveRawPacket();
                if (skipGuess)
                    reply = ReceiveRawPacket();
                if (reply[0] != 31)
                    throw new SSHException(strings.UnexpectedResponse);
                rd = new SSH2DataReader(reply);
                rd.ReadByte();
                byte[] hostKey = rd.ReadString();
                byte[] serverValue = rd.ReadString();
                byte[] signature = rd.ReadString();

                var hashData = new SSH2DataWriter();
                hashData.WriteAsString(ClientVersion);
                hashData.WriteAsString(_info.ServerVersionString);
                hashData.WriteAsString(_clientKexInit);
                hashData.WriteAsString(serverKexInit);
                hashData.WriteAsString(hostKey);
                GBigInteger K = kex.ProcessReply(serverValue, hashData);
                byte[] H = kex.Hash(hashData.ToByteArray());

                if (!VerifyHostKeySignature(hostKeyName, hostKey, signature, H))
                    throw new SSHException("The host key signature is invalid");

                bool first = _sessionId == null;
                if (first)
                    _sessionId = H;
                _info.KexAlgorithm = kexName;
                _info.HostKeyAlgorithm = hostKeyName;
                _info.CipherAlgorithm = cipherCS;
                _info.MacAlgorithm = macCS;
                if (first) {
                    _info.HostKey = hostKey;
                    if (_param.VerifySSHHostKey != null && !_param.VerifySSHHostKey(_info))
                        throw new SSHException("The host key was refused");
                }
                else if (!hostKey.AsSpan().SequenceEqual(_info.HostKey)) {
                    throw new SSHException("The host key changed during a rekey");
                }

                var w = new SSH2DataWriter();
                w.Write(K);
                byte[] k = w.ToByteArray();
                PacketCipher send = new PacketCipher(
                    DeriveKey(kex, k, H, 'A', 16), DeriveKey(kex, k, H, 'C', KeySize(cipherCS)), DeriveKey(kex, k, H, 'E', 32));
                PacketCipher receive = new PacketCipher(
                    DeriveKey(kex, k, H, 'B', 16), DeriveKey(kex, k, H, 'D', KeySize(cipherSC)), DeriveKey(kex, k, H, 'F', 32));

                lock (_sendLock) {
                    SendPacket(new byte[] { 21 }, true);
                    _sendCipher = send;
                }
                byte[] newKeys = ReceiveRawPacket();
                if (newKeys[0] != 21)
                    throw new SSHException(strings.UnexpectedResponse);
                _receiveCipher = receive;
            }
            finally {
                lock (_sendLock) {
                    _kexInProgress = false;
                    Monitor.PulseAll(_sendLock);
                }
            }
        }

        private static int KeySize(string cipher) {
            return cipher == "aes256-ctr" ? 32 : 16;
        }

        // RFC 4253 7.2
        private byte[] DeriveKey(DHKeyExchange kex, byte[] k, byte[] h, char letter, int length) {
            var wr = new SSH2DataWriter();
            wr.Write(k);
            wr.Write(h);
            wr.WriteByte((byte)letter);
            wr.Write(_sessionId);
            byte[] key = kex.Hash(wr.ToByteArray());
            while (key.Length < length) {
                wr = new SSH2DataWriter();
                wr.Write(k);
                wr.Write(h);
                wr.Write(key);
                key = key.Concat(kex.Hash(wr.ToByteArray())).ToArray();
            }
            return key.AsSpan(0, length).ToArray();
        }

        private static bool VerifyHostKeySignature(string algorithm, byte[] hostKey, byte[] signature, byte[] H) {
            var key = new SSH2DataReader(hostKey);
            string keyType = key.ReadUTF8String();
            var sig = new SSH2DataReader(signature);
            string sigType = sig.ReadUTF8String();
            byte[] sigBody = sig.ReadString();
            if (sigType != algorithm)
                return false;
            switch (algorithm) {
                case "ssh-ed25519": {
                        if (keyType != "ssh-ed25519")
                            return false;
                        var signer = new Ed25519Signer();
                        signer.Init(false, new Ed25519PublicKeyParameters(key.ReadString()));
                        signer.BlockUpdate(H, 0, H.Length);
                        return signer.VerifySignature(sigBody);
                    }
                case "ecdsa-sha2-nistp256": {
                        if (keyType != algorithm || key.ReadUTF8String() != "nistp256")
                            return false;
                        byte[] q = key.ReadString();
                        if (q.Length != 65 || q[0] != 4)
                            return false;
                        using (ECDsa ecdsa = ECDsa.Create(new ECParameters {
                            Curve = ECCurve.NamedCurves.nistP256,
                            Q = new ECPoint { X = q.AsSpan(1, 32).ToArray(), Y = q.AsSpan(33, 32).ToArray() }
                        })) {
                            var rs = new SSH2DataReader(sigBody);
                            byte[] p1363 = new byte[64];
                            byte[] r = rs.ReadMPInt();
                            byte[] s = rs.ReadMPInt();
                            if (r.Length > 32 || s.Length > 32)
                                return false;
                            r.CopyTo(p1363, 32 - r.Length);
                            s.CopyTo(p1363, 64 - s.Length);
                            return ecdsa.VerifyData(H, p1363, HashAlgorithmName.SHA256);
                        }
                    }
                default: {
                        if (keyType != "ssh-rsa")
                            return false;
                        byte[] e = key.ReadMPInt();
                        byte[] n = key.ReadMPInt();
                        using (RSA rsa = RSA.Create(new RSAParameters { Exponent = e, Modulus = n })) {
                            return rsa.VerifyData(H, sigBody,
                                algorithm == "rsa-sha2-512" ? HashAlgorithmName.SHA512 : HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                        }
                    }
            }
        }

        public void SendPacket(byte[] payload) {
            SendPacket(payload, false);
        }

        private void SendPacket(byte[] payload, bool kexMessage) {
            lock (_sendLock) {
                while (_kexInProgress && !kexMessage)
                    Monitor.Wait(_sendLock);
                int block = _sendCipher.BlockSize;
                int padding = block - (5 + payload.Length) % block;
                if (padding < 4)
                    padding += block;
                // packet and MAC go out in one write
                byte[] packet = new byte[5 + payload.Length + padding + _sendCipher.MacLength];
                int packetLength = 1 + payload.Length + padding;
                packet[0] = (byte)(packetLength >> 24);
                packet[1] = (byte)(packetLength >> 16);
                packet[2] = (byte)(packetLength >> 8);
                packet[3] = (byte)packetLength;
                packet[4] = (byte)padding;
                Buffer.BlockCopy(payload, 0, packet, 5, payload.Length);
                RandomNumberGenerator.Fill(packet.AsSpan(5 + payload.Length, padding));
                byte[] mac = _sendCipher.ComputeMac(_sendSequence, packet, packetLength + 4);
                _sendCipher.Transform(packet, 0, packetLength + 4);
                if (mac != null)
                    mac.CopyTo(packet, packetLength + 4);
                _sendSequence++;
                Trace(true, MessageName(payload[0]), payload.Length + " bytes");
                _stream.Write(packet, 0, packet.Length);
                _stream.Flush();
            }
        }

        /// <summary>
        /// The next message for the upper layers. IGNORE, DEBUG and UNIMPLEMENTED are dropped, a rekey
        /// is run in place, DISCONNECT throws.
        /// </summary>
        public byte[] ReceivePacket() {
            while (true) {
                byte[] payload = ReceiveRawPacket();
                switch (payload[0]) {
                    case 2:
                    case 3:
                    case 4:
                        break;
                    case 20:
                        KeyExchange(payload);
                        break;
                    default:
                        return payload;
                }
            }
        }

        private byte[] ReceiveRawPacket() {
            int block = _receiveCipher.BlockSize;
            byte[] first = new byte[block];
            ReadFully(first, 0, block);
            _receiveCipher.Transform(first, 0, block);
            int packetLength = first[0] << 24 | first[1] << 16 | first[2] << 8 | first[3];
            if (packetLength < 5 || packetLength > 256 * 1024 || (packetLength + 4) % block != 0)
                throw new SSHException("Invalid packet length " + packetLength);
            byte[] packet = new byte[packetLength + 4];
            Buffer.BlockCopy(first, 0, packet, 0, block);
            ReadFully(packet, block, packet.Length - block);
            _receiveCipher.Transform(packet, block, packet.Length - block);
            if (_receiveCipher.MacLength > 0) {
                byte[] mac = new byte[_receiveCipher.MacLength];
                ReadFully(mac, 0, mac.Length);
                if (!CryptographicOperations.FixedTimeEquals(mac, _receiveCipher.ComputeMac(_receiveSequence, packet, packet.Length)))
                    throw new SSHException("MAC error");
            }
            _receiveSequence++;
            int padding = packet[4];
            int payloadLength = packetLength - padding - 1;
            if (payloadLength < 1)
                throw new SSHException("Invalid padding length");
            byte[] payload = packet.AsSpan(5, payloadLength).ToArray();
            Trace(false, MessageName(payload[0]), payloadLength + " bytes");
            if (payload[0] == 1) {
                var rd = new SSH2DataReader(payload);
                rd.ReadByte();
                rd.ReadUInt32();
                throw new SSHException("Disconnected by the server: " + rd.ReadUTF8String());
            }
            return payload;
        }

        private void ReadFully(byte[] buffer, int offset, int length) {
            while (length > 0) {
                int n = _stream.Read(buffer, offset, length);
                if (n <= 0)
                    throw new SSHException(strings.UnexpectedEOF);
                offset += n;
                length -= n;
            }
        }

        private void Trace(bool send, string type, string detail) {
            ISSHEventTracer tracer = _param.EventTracer;
            if (tracer == null)
                return;
            if (send)
                tracer.OnTranmission(type, detail);
            else
                tracer.OnReception(type, detail);
        }

        private static string MessageName(byte type) {
            switch (type) {
                case 1: return "DISCONNECT";
                case 2: return "IGNORE";
                case 5: return "SERVICE_REQUEST";
                case 6: return "SERVICE_ACCEPT";
                case 20: return "KEXINIT";
                case 21: return "NEWKEYS";
                case 30: return "KEXDH_INIT";
                case 31: return "KEXDH_REPLY";
                case 50: return "USERAUTH_REQUEST";
                case 51: return "USERAUTH_FAILURE";
                case 52: return "USERAUTH_SUCCESS";
                case 53: return "USERAUTH_BANNER";
                case 60: return "USERAUTH_INFO_REQUEST";
                case 61: return "USERAUTH_INFO_RESPONSE";
                case 80: return "GLOBAL_REQUEST";
                case 90: return "CHANNEL_OPEN";
                case 91: return "CHANNEL_OPEN_CONFIRMATION";
                case 92: return "CHANNEL_OPEN_FAILURE";
                case 93: return "CHANNEL_WINDOW_ADJUST";
                case 94: return "CHANNEL_DATA";
                case 95: return "CHANNEL_EXTENDED_DATA";
                case 96: return "CHANNEL_EOF";
                case 97: return "CHANNEL_CLOSE";
                case 98: return "CHANNEL_REQUEST";
                case 99: return "CHANNEL_SUCCESS";
                case 100: return "CHANNEL_FAILURE";
                default: return "MSG_" + type;
            }
        }

        public void Close() {
            _stream.Close();
        }

        /// <summary>
        /// aes-ctr and hmac-sha2-256 of one direction; the plain state before the first NEWKEYS.
        /// </summary>
        private class PacketCipher {
            private readonly ICryptoTransform _aes;
            private readonly byte[] _counter;
            private readonly byte[] _keyStream = new byte[16];
            private int _used = 16;
            private readonly HMACSHA256 _mac;

            public PacketCipher() {
            }

            public PacketCipher(byte[] iv, byte[] key, byte[] macKey) {
                Aes aes = Aes.Create();
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                aes.Key = key;
                _aes = aes.CreateEncryptor();
                _counter = iv;
                _mac = new HMACSHA256(macKey);
            }

            public int BlockSize {
                get {
                    return _aes == null ? 8 : 16;
                }
            }

            public int MacLength {
                get {
                    return _mac == null ? 0 : 32;
                }
            }

            public void Transform(byte[] data, int offset, int length) {
                if (_aes == null)
                    return;
                for (int i = 0; i < length; i++) {
                    if (_used == 16) {
                        _aes.TransformBlock(_counter, 0, 16, _keyStream, 0);
                        for (int j = 15; j >= 0 && ++_counter[j] == 0; j--) {
                        }
                        _used = 0;
                    }
                    data[offset + i] ^= _keyStream[_used++];
                }
            }

            public byte[] ComputeMac(uint sequence, byte[] packet, int length) {
                if (_mac == null)
                    return null;
                byte[] seq = { (byte)(sequence >> 24), (byte)(sequence >> 16), (byte)(sequence >> 8), (byte)sequence };
                _mac.Initialize();
                _mac.TransformBlock(seq, 0, 4, null, 0);
                _mac.TransformFinalBlock(packet, 0, length);
                return _mac.Hash;
            }
        }
    }
}
