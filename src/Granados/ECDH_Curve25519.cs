using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto.Parameters;

namespace Granados {
    internal class ECDH_Curve25519 : EllipticCurveDH {

        public ECDH_Curve25519() {
            _name = "curve25519-sha256@libssh.org";
        }

        protected override ECDomainParameters GetDomainParameters() {
            X9ECParameters p = Org.BouncyCastle.Crypto.EC.CustomNamedCurves.GetByName("curve25519");
            return new ECDomainParameters(p.Curve, p.G, p.N, p.H, p.GetSeed());
        }

    }

}
