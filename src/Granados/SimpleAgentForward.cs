/*
 * Answers SSH agent requests that arrive over a forwarded agent channel, using a single user key.
 * An identities request gets a one-entry list with that key's public blob and comment. A sign
 * request for that same blob gets a signature made with the key, and every other case gets the
 * one-byte failure message.
 */
using System;

using Granados.IO.SSH2;
using Granados.SSH2;

namespace Granados {
    /// <summary>
    /// The agent that answers forwarded agent channels (auth-agent@openssh.com) with one key:
    /// it lists that key and signs with it.
    /// </summary>
    public class SimpleAgentForward {
        private const byte SSH_AGENT_FAILURE = 5;
        private const byte SSH2_AGENTC_REQUEST_IDENTITIES = 11;
        private const byte SSH2_AGENT_IDENTITIES_ANSWER = 12;
        private const byte SSH2_AGENTC_SIGN_REQUEST = 13;
        private const byte SSH2_AGENT_SIGN_RESPONSE = 14;
        /// <summary>
        /// These are bit flags in a sign request. The 512 bit is checked first, so a request with
        /// both bits set (flags 6) is signed with rsa-sha2-512.
        /// </summary>
        private const uint SSH_AGENT_RSA_SHA2_256 = 2;
        private const uint SSH_AGENT_RSA_SHA2_512 = 4;

        private readonly SSH2UserAuthKey _key;

        public SimpleAgentForward(SSH2UserAuthKey key) {
            _key = key;
        }

        // one agent message (type byte and body, without the length) in, the answer out
        internal byte[] ProcessRequest(byte[] request) {
            try {
                var rd = new SSH2DataReader(request);
                byte type = rd.ReadByte();
                if (type == SSH2_AGENTC_REQUEST_IDENTITIES) {
                    var wr = new SSH2DataWriter(SSH2_AGENT_IDENTITIES_ANSWER);
                    // The key count in the answer is exactly one: the key this agent holds.
                    wr.WriteUInt32(1);
                    wr.WriteAsString(_key.GetPublicKeyBlob());
                    // A key without a comment is listed with an empty string, so a null comment
                    // does not fail the answer.
                    wr.WriteAsString(_key.Comment ?? "");
                    return wr.ToByteArray();
                }
                if (type == SSH2_AGENTC_SIGN_REQUEST) {
                    byte[] blob = rd.ReadString();
                    byte[] data = rd.ReadString();
                    uint flags = rd.ReadUInt32();
                    // The requested blob is compared byte by byte with the held key's public blob;
                    // a request naming any other key falls through to the failure reply.
                    if (blob.AsSpan().SequenceEqual(_key.GetPublicKeyBlob())) {
                        string algorithm = _key.SignatureAlgorithmName;
                        // For RSA the flags choose the hash: with neither flag bit set the
                        // signature is plain ssh-rsa; other key types keep their own signature
                        // algorithm.
                        if (_key.Algorithm == PKI.PublicKeyAlgorithm.RSA)
                            algorithm = (flags & SSH_AGENT_RSA_SHA2_512) != 0 ? "rsa-sha2-512"
                                : (flags & SSH_AGENT_RSA_SHA2_256) != 0 ? "rsa-sha2-256" : "ssh-rsa";
                        var wr = new SSH2DataWriter(SSH2_AGENT_SIGN_RESPONSE);
                        wr.WriteAsString(_key.Sign(data, algorithm));
                        return wr.ToByteArray();
                    }
                }
            }
            catch (FormatException) {
            }
            // This is reached for unknown message types, for a key mismatch, and when the reader
            // throws FormatException on a truncated body.
            return new byte[] { SSH_AGENT_FAILURE };
        }
    }
}
