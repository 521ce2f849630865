/*
 * Selects the P-256 curve for EllipticCurveDH, which does all key generation and agreement; this
 * class only sets the exchange name and returns that curve's domain parameters.
 */
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto.Parameters;

namespace Granados {
    internal class ECDH_Nistp256 : EllipticCurveDH {

        public ECDH_Nistp256() {
            _name = "ecdh-sha2-nistp256";
        }

        protected override ECDomainParameters GetDomainParameters() {
            X9ECParameters p = Org.BouncyCastle.Crypto.EC.CustomNamedCurves.GetByName("P-256");
            return new ECDomainParameters(p.Curve, p.G, p.N, p.H, p.GetSeed());
        }

    }

}
