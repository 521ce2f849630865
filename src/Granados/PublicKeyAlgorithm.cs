namespace Granados.PKI {
    public enum PublicKeyAlgorithm {
        RSA,
        ECDSA,
        ED25519
    }
}
