/*
 * Supplies the fixed prime for a RegularDH exchange named diffie-hellman-group1-sha1, parsing the
 * hex string once into a static value that later instances reuse.
 */
namespace Granados {
    internal class DH_G1 : RegularDH {

        private static GBigInteger _dh_g1_prime = null;

        public DH_G1()
            : base() {
            if (_dh_g1_prime == null)
                _dh_g1_prime = new GBigInteger(ToBytes(
                    "FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74" +
                    "020BBEA63B139B22514A08798E3404DDEF9519B3CD3A431B302B0A6DF25F1437" +
                    "4FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7ED" +
                    "EE386BFB5A899FA5AE9F24117C4B1FE649286651ECE65381FFFFFFFFFFFFFFFF"));
            _name = "diffie-hellman-group1-sha1";
            // RegularDH.Init and ProcessReply read _prime, so it has to be set here in the
            // constructor.
            _prime = _dh_g1_prime;
        }

    }
}
