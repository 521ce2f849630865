using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Selvotia.Core;
using Travis.IO;
using Xunit;

namespace Selvotia.Tests {
	// Preference data written by the code's own writers (JSONWriter through WriteTo) and read back by its readers.
	public class CoreTests {
		private static string TempFile(string content, Encoding enc) {
			string path = Path.Combine(Path.GetTempPath(), "selvotia-core-" + Guid.NewGuid().ToString("N") + ".json");
			if (content != null)
				File.WriteAllText(path, content, enc);
			return path;
		}

		// as Preferences writes "fonts": a key followed by the list's own array
		private static string WriteFonts(MRUFontList list) {
			StringWriter sw = new StringWriter();
			JSONWriter jw = new JSONWriter(sw);
			jw.beginObject();
			jw.key("launchCount").value(3);
			jw.ln();
			jw.key("fonts");
			list.WriteTo(jw);
			jw.endObject();
			return sw.ToString();
		}

		[Fact]
		public void FontListRoundTripsThroughPreferenceJSONInAnyCulture() {
			CultureInfo saved = Thread.CurrentThread.CurrentCulture;
			try {
				// a culture with a decimal comma must not change the file
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				MRUFontList list = new MRUFontList();
				list.Add(new FontKey() { ID = "Menlo Regular", size = 13.5f, fontType = FontKey.FontType.SystemInstalled, antiAlias = true });
				list.Add(FontKey.Default());

				string text = WriteFonts(list);
				Assert.Contains("\"size\":13.5", text);

				JSONObject jo = new JSONObject(text);
				Assert.Equal(3, jo.optInt("launchCount", 0));
				MRUFontList back = MRUFontList.Deserialize(jo.optJSONArray("fonts"));
				Assert.Equal(2, back.Count);
				Assert.True(back.Contains(FontKey.Default()));
				FontKey menlo = Array.Find(back.Keys, k => k.ID == "Menlo Regular");
				Assert.Equal(13.5f, menlo.size);
				Assert.Equal(FontKey.FontType.SystemInstalled, menlo.fontType);
				Assert.True(menlo.antiAlias);
				Assert.False(menlo.yenMarkAsBackslash);
			}
			finally {
				Thread.CurrentThread.CurrentCulture = saved;
			}
		}

		[Fact]
		public void SafeReadJSONReadsAFileWithBOMAndAnswersNullForMissingOrMalformed() {
			// Preferences.SavePreference writes UTF-8 with a byte order mark
			StringWriter sw = new StringWriter();
			FontKey.Default().WriteToJSONWriter(new JSONWriter(sw));
			string good = TempFile(sw.ToString(), new UTF8Encoding(true));
			string broken = TempFile("{\"ID\":\"Font_Inconsolata_M\",", new UTF8Encoding(false));
			string missing = TempFile(null, null);
			try {
				JSONObject jo = RuntimeUtil.SafeReadJSON(good);
				Assert.NotNull(jo);
				Assert.Equal(FontKey.Default(), FontKey.Deserialize(jo));
				Assert.Null(RuntimeUtil.SafeReadJSON(broken));
				Assert.Null(RuntimeUtil.SafeReadJSON(missing));
			}
			finally {
				File.Delete(good);
				File.Delete(broken);
			}
		}

		[Fact]
		public void MissingValuesFallBackToTheReadersDefaults() {
			// a file from an older version: no size, no type, a JSON null ID
			JSONObject jo = new JSONObject("{\"ID\":null,\"antiAlias\":true}");
			FontKey k = FontKey.Deserialize(jo);
			Assert.Null(k.ID);
			Assert.Equal(10.0f, k.size);
			Assert.Equal(FontKey.FontType.SystemInstalled, k.fontType);
			Assert.Equal("", jo.optString("ID"));
			Assert.Null(jo.optJSONArray("fonts"));
			Assert.Throws<JSONException>(() => FontKey.Deserialize(new JSONObject("{\"size\":12}")));
		}
	}
}
