using System;
using System.Globalization;

namespace Selvotia {
	/// <summary>
	/// Parsing of setting values; each parser answers the given default when the text does not parse.
	/// </summary>
	public static class ParseUtil {
		public static T ParseEnum<T>(string text, T def) where T : struct, Enum {
			T result;
			if (!string.IsNullOrEmpty(text) && Enum.TryParse<T>(text, out result))
				return result;
			return def;
		}

		public static int ParseInt(string text, int def) {
			int result;
			return int.TryParse(text, out result) ? result : def;
		}

		/// <summary>
		/// The inverse of RectD.ToString(): "x,y,width,height" in the invariant culture.
		/// </summary>
		public static RectD ParseRect(string text) {
			string[] e = text.Split(',');
			if (e.Length != 4)
				throw new FormatException("bad rectangle: " + text);
			return new RectD(ParseDouble(e[0]), ParseDouble(e[1]), ParseDouble(e[2]), ParseDouble(e[3]));
		}
		private static double ParseDouble(string text) {
			return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
		}
	}
}
