/*
 * Identifies a font by ID, type, pixel size and rendering flags, and round-trips that key through
 * JSON. Also declares the base for glyph atlases that, once loaded, give a cell pitch and the
 * texture UVs for each character.
 */
using System.Drawing;
using Travis.IO;

namespace Selvotia {
    public class FontKey {
        public enum FontType {
            Resource,
            SystemInstalled,
            /// <summary>
            /// BuiltIn and ASCII are aliases of Resource, so they compare equal to it and serialize
            /// as "res".
            /// </summary>
            BuiltIn = Resource, ASCII = Resource
        }
        public string ID;
        public float size; //by pixel
        public FontType fontType;
        public bool antiAlias;
        public bool yenMarkAsBackslash;
        /// <summary>
        /// Resource fonts match on ID alone, and system-installed fonts must also match size, so
        /// keys that differ only in antiAlias or yenMarkAsBackslash are equal.
        /// </summary>
        public override bool Equals(object obj) {
            FontKey t = (FontKey)obj;
            if (fontType == FontType.Resource) {
                return (t.fontType == FontType.Resource && ID == t.ID);
            }
            else { //System installed font
                return (t.fontType == FontType.SystemInstalled && ID == t.ID && size == t.size);
            }
        }
        public override int GetHashCode() {
            return fontType.GetHashCode() + (fontType == FontType.Resource ? 0 : size.GetHashCode()) + ID.GetHashCode(); //size does not tell resource fonts apart, as in Equals
        }

        /// <summary>
        /// Writes "type" only for resource fonts and the two flags only when true; Deserialize
        /// reads these missing keys back as SystemInstalled and false, and a missing size as 10.
        /// </summary>
        public void WriteToJSONWriter(JSONWriter wr) {
            wr.beginObject();
            wr.key("ID").value(ID);
            wr.key("size").value((double)size, "F1");
            if (fontType == FontType.Resource)
                wr.key("type").value("res");
            if (antiAlias)
                wr.key("antiAlias").value(true);
            if (yenMarkAsBackslash)
                wr.key("yenMarkAsBackslash").value(yenMarkAsBackslash);
            wr.endObject();
        }
        public static FontKey Deserialize(JSONObject jo) {
            FontKey ret = new FontKey();
            ret.ID = jo.getString("ID");
            ret.size = (float)jo.optDouble("size", 10.0);
            if (jo.optString("type", string.Empty) == "res")
                ret.fontType = FontType.Resource;
            else
                ret.fontType = FontType.SystemInstalled;
            ret.antiAlias = jo.optbool("antiAlias", false);
            ret.yenMarkAsBackslash = jo.optbool("yenMarkAsBackslash", false);
            return ret;
        }

        //便利
        public static FontKey Default() {
            // Leaves size at 0, which Equals and GetHashCode ignore for resource fonts.
            return new FontKey() { ID = "Font_Inconsolata_M", fontType = FontType.Resource };
        }
    }

    
    public abstract class AbstractFontBitmap {
        protected FontKey _key;
        public FontKey Key {
            get {
                return _key;
            }
        }

        public abstract Size Pitch { get; } //文字幅,行間隔(単位はpixel)
        public abstract int TextureAt(char ch, out PointF[] uv);
        public abstract void Load();
    }
}
