/*
 * Computes the SHA-256 hash of a fixed UTF-8 string and formats the 32 hash bytes as a
 * 64-character lowercase hexadecimal string.
 */
using System.Security.Cryptography;
using System.Text;

namespace Selvotia
{
	public class CryptoTest {
		public CryptoTest()
		{
		}
		public static void SHA2Test()
		{
			StringBuilder builder = new StringBuilder();
			byte[] Text = Encoding.UTF8.GetBytes("Helloはなこ");
            SHA256 sha256=new SHA256Managed();
            byte[] dest=sha256.ComputeHash(Text);
			builder.Clear();
			for(int i=0;i<dest.Length;i++){
				// The "x2" format writes each byte as two lowercase hex digits with a leading
				// zero, so 10 becomes "0a".
				builder.Append(dest[i].ToString("x2"));
			}
			string r=builder.ToString();
		}
	}
}
