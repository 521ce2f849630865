using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Selvotia.Core;
using Selvotia.TerminalEmulator;
using Xunit;

namespace Selvotia.Tests {
	// The program's string tables and bundle files, loaded through the code's own paths (OSX.SR.Initialize, Properties.SR,
	// GEnv's StringResource, OSX.FontBitmap). OSX.SR is static state that the program tests read too: run with them, one at a time.
	[Collection("Program")]
	public class ResourceTests {
		private static T WithCulture<T>(string name, Func<T> f) {
			CultureInfo c = Thread.CurrentThread.CurrentCulture, uc = Thread.CurrentThread.CurrentUICulture;
			try {
				Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
				return f();
			}
			finally {
				Thread.CurrentThread.CurrentCulture = c;
				Thread.CurrentThread.CurrentUICulture = uc;
			}
		}

		private static string[][] ReadAllSR(string culture) {
			string[][] r = WithCulture(culture, () => {
				Selvotia.OSX.SR.Initialize();
				return typeof(Selvotia.OSX.SR).GetProperties(BindingFlags.Public | BindingFlags.Static)
					.Where(p => p.PropertyType == typeof(string))
					.Select(p => new[] { p.Name, (string)p.GetValue(null) }).ToArray();
			});
			Selvotia.OSX.SR.Initialize();
			return r;
		}

		[Fact]
		public void EverySRStringExistsInEnglishAndJapanese() {
			string[][] en = ReadAllSR("en-US");
			string[][] ja = ReadAllSR("ja-JP");
			Assert.Equal(319, en.Length);
			Assert.Empty(en.Where(p => String.IsNullOrEmpty(p[1])).Select(p => p[0]));
			Assert.Empty(ja.Where(p => String.IsNullOrEmpty(p[1])).Select(p => p[0]));
			// the Japanese table is the one loaded on a Japanese system
			Assert.Equal("Cancel", en.Single(p => p[0] == "Common_Cancel")[1]);
			Assert.Equal("キャンセル", ja.Single(p => p[0] == "Common_Cancel")[1]);
		}

		// Strings the code hands to string.Format must take its arguments in both languages.
		[Theory]
		[InlineData("en-US")]
		[InlineData("ja-JP")]
		public void FormatStringsTakeTheCodesArguments(string culture) {
			WithCulture(culture, () => {
				Selvotia.OSX.SR.Initialize();
				Assert.Contains("70000", String.Format(Selvotia.OSX.SR.NewConnectionDialog_MsgBadPort, "70000"));
				Assert.Contains("a.jpg", String.Format(Selvotia.OSX.SR.RenderProfileEditor_FailedToLoad, "a.jpg"));
				Assert.Contains("17", String.Format(Selvotia.OSX.SR.MRUItemPanel_Minutes, 17));
				Assert.Contains("23", String.Format(Selvotia.OSX.SR.MRUItemPanel_Hours, 5, 23));
				Assert.Contains("2026", String.Format(Selvotia.OSX.SR.MRUItemPanel_Date, 2026, 12, 18));
				string known = String.Format(Selvotia.Properties.SR.HostKeyVirifier_RegisterKnownHost, "host.test", "ab:cd");
				string changed = String.Format(Selvotia.Properties.SR.HostKeyVirifier_AskTrustServerFingerprint, "host.test", "ab:cd", "ef:01");
				Assert.Contains("ab:cd", known);
				Assert.Contains("ef:01", changed);
				Assert.Equal(culture == "ja-JP", changed.Contains("ホスト鍵"));
				return 0;
			});
			Selvotia.OSX.SR.Initialize();
		}

		// GEnv's string resource holds the default render profile, and it loads with the bundled Inconsolata (M) atlas: 8x16 cells.
		[Fact]
		public void DefaultRenderProfileLoadsWithTheBundledFont() {
			if (GEnv.Platform == null)
				GEnv.Platform = new Selvotia.OSX.OSXPlatform();
			Assert.NotNull(GEnv.Strings);
			RenderProfile rp = GEnv.DefaultRenderProfile;
			Assert.Equal("Font_inconsolata_M", rp.FontBitmap.Key.ID);
			Assert.Equal(FontKey.FontType.Resource, rp.FontBitmap.Key.fontType);
			Assert.Equal(8, rp.Pitch.Width);
			Assert.Equal(16, rp.Pitch.Height);
			Assert.Equal("", rp.TransitionName);
			string ja = WithCulture("ja-JP", () => new StringResource("Selvotia.TerminalEmulator.strings", typeof(GEnv).Assembly, true).GetString("defaultRenderProfile"));
			Assert.Equal(GEnv.DefaultRenderProfileSource, ja);
		}

		// Each built-in font has its atlas of 16x6 cells in the bundle: the pitch comes from that file.
		[Theory]
		[InlineData("Font_inconsolata_S", 6, 12)]
		[InlineData("Font_consolas_L", 10, 20)]
		public void FontBitmapTakesItsPitchFromTheAtlas(string id, int w, int h) {
			Selvotia.OSX.FontBitmap fb = new Selvotia.OSX.FontBitmap(new FontKey { ID = id, fontType = FontKey.FontType.Resource });
			Assert.Equal(w, fb.PitchW);
			Assert.Equal(h, fb.PitchH);
		}

		// A built-in font's key read with another size (a profile saved with size 14, the editor's with none) is the same
		// font: the platform's font cache answers it with the same bitmap.
		[Fact]
		public void BuiltInFontKeysOfOneIDShareTheirBitmap() {
			if (GEnv.Platform == null)
				GEnv.Platform = new Selvotia.OSX.OSXPlatform();
			var a = GEnv.Platform.CreateFontBitmap(new FontKey { ID = "Font_inconsolata_S", size = 14, fontType = FontKey.FontType.Resource }, false);
			Assert.Same(a, GEnv.Platform.CreateFontBitmap(new FontKey { ID = "Font_inconsolata_S", fontType = FontKey.FontType.Resource }, false));
		}
	
		// the message tables that the connection and transmission code reads
		[Fact]
		public void MessageTablesTheConnectionCodeReadsAreEmbedded() {
			Assert.NotEmpty(Common.Protocols.strings.Message_FailedToConnectPort);
			Assert.NotEmpty(Common.Granados.strings.AuthenticationFailed);
			Assert.NotEmpty(Common.TerminalEmulator.strings.Message_TerminalControl_FailedToSend);
		}
	}
}
