using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Selvotia.Core;
using Xunit;

namespace Selvotia.Tests {
	// The program's string tables, loaded through the code's own paths (OSX.SR.Initialize, Properties.SR, GEnv's StringResource).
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
			return WithCulture(culture, () => {
				Selvotia.OSX.SR.Initialize();
				return typeof(Selvotia.OSX.SR).GetProperties(BindingFlags.Public | BindingFlags.Static)
					.Where(p => p.PropertyType == typeof(string))
					.Select(p => new[] { p.Name, (string)p.GetValue(null) }).ToArray();
			});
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
		}

		[Theory]
		[InlineData("en-US")]
		[InlineData("ja-JP")]
		public void DefaultRenderProfileSourceIsInTheTerminalStrings(string culture) {
			string json = WithCulture(culture, () => new StringResource("Selvotia.TerminalEmulator.strings", typeof(StringResource).Assembly, true).GetString("defaultRenderProfile"));
			Assert.Contains("\"font\":{\"ID\":\"Font_inconsolata_M\"", json);
		}
	}
}
