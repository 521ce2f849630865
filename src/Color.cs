/*
 * Holds an RGBA colour as four floats, nominally 0 to 1, with value equality, halved dark and
 * light variants, and conversion to and from hex text; the parsers report failure by returning
 * false or the caller's default instead of throwing.
 */
using System;

namespace Selvotia {
	
	//色のやり取りはすべてfloatのRGBA
	public class Color {
		public float r,g,b,a;
        /// <summary>
        /// parameterless contructor is required for JSON deserialization
        /// </summary>
        public Color() {
            
        }
		public Color(float r_, float g_, float b_, float a_) {r=r_;g=g_;b=b_;a=a_;}
		public Color(Color c, float a_) {r=c.r;g=c.g;b=c.b;a=a_;}
		public Color(float r_, float g_, float b_) {r=r_;g=g_;b=b_; a=1;}
		public override bool Equals(object obj){
			Color c = obj as Color;
            return (c!=null && c.r==r && c.g==g && c.b==b && c.a==a);
		}
		/// <summary>
		/// Alpha is left out of the hash, which still agrees with Equals because equal colours
		/// always have equal RGB.
		/// </summary>
		public override int GetHashCode() {
			return (r * 256 + g * 8 + b).GetHashCode();
		}
		public static Color DarkColor(Color src) {
			return new Color(src.r/2, src.g/2, src.b/2, src.a);
		}
		/// <summary>
		/// Moves each channel halfway toward 1, so 0.2 becomes 0.6 and 1 stays 1; alpha is kept as
		/// is.
		/// </summary>
		public static Color LightColor(Color src) {
			return new Color(src.r/2+.5f, src.g/2+.5f, src.b/2+.5f, src.a);
		}

        /// <summary>
        /// Each channel is scaled by 255 and truncated, so 0.5 gives 127 and prints as 7F; for
        /// channels in 0 to 1 the result is six uppercase hex digits.
        /// </summary>
        public override string ToString() {
            //not support Alpha
            return string.Format("{0:X2}{1:X2}{2:X2}", (int)(r * 255.0), (int)(g * 255.0), (int)(b * 255.0));
        }

        //16進文字列からRGBをパース
        public static Color TryParseHexColor(string text,Color defaultValue) {
            try {
                Color result;
                if(TryParseHexColor(text,out result)) {
                    return result;
                }
                else
                    return defaultValue;
            }
            catch (Exception) {
                return defaultValue;
            }
        }
        public static bool TryParseHexColor(string text,out Color result) {
            result = new Color();
            try {
                int start = 0;
                int alpha = 255;
                // An 8-character string is read as AARRGGBB, so "80FF0000" gives alpha 128/255 and
                // pure red. Any other length is read as RRGGBB from the start, ignoring characters
                // past the sixth. Shorter or null text throws inside the try and yields false.
                if(start+8==text.Length) {
                    alpha = TryParseColorElement(text, start);
                    if (alpha == -1) return false;
                    start += 2;
                }
                int r = TryParseColorElement(text, start);
                if (r == -1) return false;
                int g = TryParseColorElement(text, start + 2);
                if (g == -1) return false;
                int b = TryParseColorElement(text, start + 4);
                if (b == -1) return false;
                result = new Color(r / 255f, g / 255f, b / 255f, alpha / 255f);
                return true;
            }
            catch (Exception) {
                return false;
            }
        }
        /// <summary>
        /// Reads two hex digits, high one first: "7F" gives 7*16+15 = 127; returns -1 if either
        /// character is not a hex digit.
        /// </summary>
        private static int TryParseColorElement(string text, int start) {
            int lv = HexToValue(text[start]);
            if (lv == -1) return -1;
            int rv = HexToValue(text[start + 1]);
            if (rv == -1) return -1;
            return lv * 16 + rv;
        }
        private static int HexToValue(char ch) {
            if (ch >= '0' && ch <= '9')
                return ch - '0';
            else if (ch >= 'a' && ch <= 'f')
                return ch - 'a' + 10;
            else if (ch >= 'A' && ch <= 'F')
                return ch - 'A' + 10;
            else
                return -1;
        }
        public static Color FromIntRGB(int r,int g,int b) {
            return new Color(r / 255f, g / 255f, b / 255f);
        }
	}
}
