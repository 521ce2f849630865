/*
 * Round-trip tests for preference data. The font list, font keys, terminal settings, color sets
 * and the whole preference file are written with the code's own writers (JSONWriter, WriteTo,
 * SavePreference) and read back with its own readers (JSONObject, Deserialize, Load). Further
 * tests cover the defaults used for missing values, SafeReadJSON on bad files, DelayedEventTask
 * shutting down mid-task and a background picture whose file is gone. CoreTests needs no setup.
 * CorePreferenceTests first runs SelvotiaRoot.Init once per process and shares that static state
 * with the other tests in the "Program" collection, which xUnit does not run in parallel with it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Selvotia.Core;
using Selvotia.OSX;
using Selvotia.Protocols;
using Selvotia.TerminalEmulator;
using Travis.IO;
using Xunit;

namespace Selvotia.Tests {
	// Preference data written by the code's own writers (JSONWriter through WriteTo) and read back by its readers.
	public class CoreTests {
		/// <summary>
		/// The Guid keeps each call's file apart. A null content gives a path with no file behind
		/// it, which is the "missing" case; enc is not used then.
		/// </summary>
		private static string TempFile(string content, Encoding enc) {
			string path = Path.Combine(Path.GetTempPath(), "selvotia-core-" + Guid.NewGuid().ToString("N") + ".json");
			if (content != null)
				File.WriteAllText(path, content, enc);
			return path;
		}

		// as Preferences writes "fonts": a key followed by the list's own array
		private static string WriteFonts(MRUFontList list) {
			// The list's WriteTo has to emit exactly one value, its array, right after the "fonts"
			// key, or the object around it is not valid JSON.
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
				// optInt gives the fallback 0 when the key is absent, so a 0 here means
				// launchCount was lost.
				Assert.Equal(3, jo.optInt("launchCount", 0));
				MRUFontList back = MRUFontList.Deserialize(jo.optJSONArray("fonts"));
				Assert.Equal(2, back.Count);
				Assert.Equal(list.Keys, back.Keys); // the most recent stays first
				Assert.True(back.Contains(FontKey.Default()));
				FontKey menlo = Array.Find(back.Keys, k => k.ID == "Menlo Regular");
				Assert.Equal(13.5f, menlo.size);
				Assert.Equal(FontKey.FontType.SystemInstalled, menlo.fontType);
				Assert.True(menlo.antiAlias);
				// yenMarkAsBackslash was never set, so its default has to survive the round trip
				// as well.
				Assert.False(menlo.yenMarkAsBackslash);
			}
			finally {
				// CurrentCulture belongs to the thread, so it is restored before other tests run
				// on this thread.
				Thread.CurrentThread.CurrentCulture = saved;
			}
		}

		[Fact]
		public void SafeReadJSONReadsAFileWithBOMAndAnswersNullForMissingOrMalformed() {
			// Preferences.SavePreference writes UTF-8 with a byte order mark
			StringWriter sw = new StringWriter();
			FontKey.Default().WriteToJSONWriter(new JSONWriter(sw));
			// good is written with a BOM by UTF8Encoding(true). broken is cut off in mid-object,
			// and missing is never created.
			string good = TempFile(sw.ToString(), new UTF8Encoding(true));
			string broken = TempFile("{\"ID\":\"Font_Inconsolata_M\",", new UTF8Encoding(false));
			string missing = TempFile(null, null);
			try {
				JSONObject jo = RuntimeUtil.SafeReadJSON(good);
				Assert.NotNull(jo);
				Assert.Equal(FontKey.Default(), FontKey.Deserialize(jo));
				// Both the broken file and the missing file give null, not an exception.
				Assert.Null(RuntimeUtil.SafeReadJSON(broken));
				Assert.Null(RuntimeUtil.SafeReadJSON(missing));
			}
			finally {
				// missing is not deleted because TempFile never created it.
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
			// With no size and no type, the reader falls back to 10.0 and SystemInstalled.
			Assert.Equal(10.0f, k.size);
			Assert.Equal(FontKey.FontType.SystemInstalled, k.fontType);
			// optString turns the JSON null into "", while FontKey.Deserialize gives null for the
			// same key.
			Assert.Equal("", jo.optString("ID"));
			Assert.Null(jo.optJSONArray("fonts"));
			// Unlike size and type, an absent ID key has no default and makes Deserialize throw.
			Assert.Throws<JSONException>(() => FontKey.Deserialize(new JSONObject("{\"size\":12}")));
		}

		// ShutDown(true) while the timer thread runs a due task: the task runs once and nothing fails.
		[Fact]
		public void ShutDownWaitsForATaskTheTimerIsRunning() {
			// The first run signals started and blocks on release. A second run would set release
			// itself and then sleep, so that runs would reach 2 and the test would fail.
			int runs = 0;
			ManualResetEventSlim started = new ManualResetEventSlim(), release = new ManualResetEventSlim();
			DelayedEventTask t = new DelayedEventTask();
			t.CancelPreviousAndReserve(0, () => {
				if (Interlocked.Increment(ref runs) == 1) {
					started.Set();
					release.Wait();
				}
				else {
					release.Set();
					Thread.Sleep(300);
				}
			});
			Assert.True(started.Wait(5000));
			Exception error = null;
			// ShutDown runs on its own thread so the test thread can unblock the task. An
			// exception there is caught and kept, because otherwise it would not fail the test.
			Thread shut = new Thread(() => { try { t.ShutDown(true); } catch (Exception ex) { error = ex; } });
			shut.Start();
			// This gives ShutDown up to 500 ms to start while the task is still blocked. The Set
			// then lets the task finish, so the shutdown overlaps a running task.
			release.Wait(500);
			release.Set();
			shut.Join();
			Assert.Null(error);
			Assert.Equal(1, runs);
		}
	}

	// The whole preference file as the program saves it (Preferences.SavePreference) and loads it.
	[Collection("Program")]
	public class CorePreferenceTests {
		private static void InitEnv() {
			// the program's own start of the environment, in a folder of its own
			if (SelvotiaRoot.Preferences == null) {
				Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", new ProgramRun().ConfigHome);
				SelvotiaRoot.Init();
			}
		}

		[Fact]
		public void SavedPreferencesLoadBackWithMRUAndWindowLayout() {
			InitEnv();
			string path = Path.Combine(Path.GetTempPath(), "selvotia-pref-" + Guid.NewGuid().ToString("N") + ".json");
			try {
				Preferences p = new Preferences();
				p.ResetForFirstLaunch();
				Assert.Equal(3, SelvotiaRuntimeOpts.ConnectionInterruptDialogShowTimeSec);
				// Each value set here differs from what ResetForFirstLaunch left, so reading it
				// back shows it was saved.
				p.Terminal.CaretInterval = 777;
				p.Network.socksServer = "127.0.0.1";
				p.Network.socksPort = 1080;
				p.AWS = new AWSPreference();
				p.AWS.SetKey("access", "secret");
				p.backgroundPictureFileHistory.Add("/tmp/a.png");
				SSHLoginParameter ssh = new SSHLoginParameter();
				ssh.Destination = "127.0.0.1";
				ssh.Port = 2222;
				ssh.Account = "tester";
				p.MRU.Add(new MRUItem(ssh, GEnv.DefaultRenderProfile.ToJSONString(), new TerminalSettings()));
				Selvotia.Application.WindowLayout.WindowInfo w = System.Linq.Enumerable.First(p.WindowLayout.Windows);
				RectD rect = w.rect;
				w.windowNumber = 4; // the window left after others were closed
				int left = w.ToSplitInfoIndex(Selvotia.Application.WindowLayout.T_SplitStyle.Left);
				// In the left-split layout, row 1, column 1 gets the width 321, which must come
				// back unchanged.
				w.splitInfo[left].rows[1].widths[1] = 321;
				p.SavePreference(path);

				Preferences q = new Preferences();
				Assert.True(q.Load(RuntimeUtil.SafeReadJSON(path)));
				Assert.Equal(777, q.Terminal.CaretInterval);
				// IMEKeyBody is not set by the test; whatever ResetForFirstLaunch chose must
				// survive.
				Assert.Equal(p.Terminal.IMEKeyBody, q.Terminal.IMEKeyBody);
				Assert.Equal("127.0.0.1", q.Network.socksServer);
				Assert.Equal(1080, q.Network.socksPort);
				Assert.Equal("access", q.AWS.accessKey);
				Assert.Equal("secret", q.AWS.secretKey);
				Assert.Equal("/tmp/a.png", q.backgroundPictureFileHistory[0]);
				Selvotia.Application.WindowLayout.WindowInfo qw = System.Linq.Enumerable.First(q.WindowLayout.Windows);
				Assert.Equal(rect, qw.rect);
				Assert.Equal(321, qw.splitInfo[left].rows[1].widths[1]);
				int number = qw.windowNumber; // 4, or already 0 where the save wrote sessions
				// ResetWindowNumbers gives, at the old number, the new one. Whether the saved
				// number is 4 or 0, looking that up finds the same window.
				Assert.Same(qw, q.WindowLayout.FindByWindowNumber(q.WindowLayout.ResetWindowNumbers()[number]));
				MRUItem item = q.MRU.FindByDestination("127.0.0.1");
				Assert.NotNull(item);
				SSHLoginParameter back = (SSHLoginParameter)item.connectionParameter;
				Assert.Equal(2222, back.Port);
				Assert.Equal("tester", back.Account);
			}
			finally {
				File.Delete(path);
			}
		}

		[Fact]
		public void TerminalSettingsAndRenderProfilesKeepWhatWasChosen() {
			InitEnv();
			TerminalSettings ts = new TerminalSettings();
			ts.TerminalType = TerminalType.VT100;
			ts.TransmitNL = NewLine.CRLF;
			ts.EnableShellAssist = false;
			StringWriter sw = new StringWriter();
			ts.WriteTo(new JSONWriter(sw));
			TerminalSettings back = TerminalSettings.Deserialize(new JSONObject(sw.ToString()));
			Assert.Equal(TerminalType.VT100, back.TerminalType);
			Assert.Equal(NewLine.CRLF, back.TransmitNL);
			Assert.False(back.EnableShellAssist);

			RenderProfile.EscapesequenceColorSet colors = new RenderProfile.EscapesequenceColorSet();
			colors[1] = Colors.Magenta;
			// Only entry 1 is changed. Entry 4 checks that an untouched entry also survives Format
			// and Parse.
			RenderProfile.EscapesequenceColorSet loaded = RenderProfile.EscapesequenceColorSet.Parse(colors.Format());
			Assert.Equal(Colors.Magenta, loaded[1]);
			Assert.Equal(colors[4], loaded[4]);

			// the duplicate of a StarWars session
			StarWarsRenderProfile starWars = new StarWarsRenderProfile(new JSONObject(GEnv.DefaultRenderProfileSource));
			starWars.InitialTerminalSize = new SizeI(80, 24);
			// Clone must keep the subclass. The copy's OpeningEffectDuration is 0 while the 24-row
			// size is kept.
			RenderProfile copy = starWars.Clone();
			Assert.IsType<StarWarsRenderProfile>(copy);
			Assert.Equal(0, copy.OpeningEffectDuration);
			Assert.Equal(24, copy.InitialTerminalSize.Height);

			// a saved background picture deleted since
			BackgroundImage picture = new BackgroundImage { name = Path.Combine(Path.GetTempPath(), "selvotia-gone.png"), imageStyle = ImageStyle.Center };
			// The test creates no file at that path, so Render finds none and empties name.
			picture.Render(new SelvotiaGraphics { surfaceWidth = 800, surfaceHeight = 600 }, 1);
			Assert.Equal("", picture.name);
		}
	}
}
