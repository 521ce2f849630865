using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Travis.IO;

namespace Selvotia {
	/// <summary>
	/// Helpers used all over the program: exception reports, safe JSON file reading and small value utilities.
	/// </summary>
	public static class RuntimeUtil {
		//reports and never rethrows
		public static void ReportException(Exception ex) {
			try {
				Console.Error.WriteLine("Selvotia: " + ex);
			}
			catch (Exception) {
			}
		}
		//log only, no user interface
		public static void SilentReportException(Exception ex) {
			Debug.WriteLine("Selvotia (silent): " + ex);
		}

		/// <summary>
		/// Reads a JSON object from the file. Null when the file is missing or its text is not a JSON object.
		/// A UTF-8 byte order mark is accepted.
		/// </summary>
		public static JSONObject SafeReadJSON(string path) {
			try {
				if (!File.Exists(path))
					return null;
				string text = File.ReadAllText(path, Encoding.UTF8);
				return new JSONObject(text.TrimStart('\uFEFF'));
			}
			catch (Exception ex) {
				SilentReportException(ex);
				return null;
			}
		}

		/// <summary>
		/// A triangle wave of the given period: 0 at the start of each period, 1 at its middle.
		/// </summary>
		public static float SawEdgedValue(double time, float period) {
			double phase = time / period;
			phase -= Math.Floor(phase);
			return (float)(1.0 - Math.Abs(2.0 * phase - 1.0));
		}

		public static int AdjustIntRange(int value, int min, int max) {
			if (value < min)
				return min;
			else if (value > max)
				return max;
			else
				return value;
		}

		public static string HHMMSSMMM(DateTime time) {
			return time.ToString("HH:mm:ss.fff");
		}

		//keeps keys in the preference file from being read at a glance; the Base64 result is a plain JSON string
		private static readonly byte[] _simpleKey = Encoding.ASCII.GetBytes("Selvotia");

		public static string SimpleEncrypt(string plain) {
			if (plain == null)
				return null;
			return Convert.ToBase64String(SimpleXor(Encoding.UTF8.GetBytes(plain)));
		}
		public static string SimpleDecrypt(string encrypted) {
			if (encrypted == null)
				return null;
			return Encoding.UTF8.GetString(SimpleXor(Convert.FromBase64String(encrypted)));
		}
		private static byte[] SimpleXor(byte[] data) {
			for (int i = 0; i < data.Length; i++)
				data[i] ^= _simpleKey[i % _simpleKey.Length];
			return data;
		}
	}
}
