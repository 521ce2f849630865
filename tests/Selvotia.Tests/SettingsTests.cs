/*
 * Drives the running program as a user would. Each test starts a ProgramRun, whose Run passes the
 * main window to the body. The body opens an SSH session through Connect, then changes settings
 * through menu actions, the session toolbar and dialog controls. Controls are touched inside
 * OnMain, since AppKit controls are meant to be used from the main thread. A modal window is
 * answered by a ModalUser created in a using block before the action that opens it. After every
 * run, run.Messages must hold no "Selvotia: " line. The preferences test runs twice on one
 * ProgramRun to check what the next start reads back.
 */
using System;
using System.IO;
using AppKit;
using Foundation;
using Selvotia.OSX;
using Selvotia.Protocols;
using Selvotia.TerminalEmulator;
using Xunit;
using static Selvotia.Tests.ProgramTestUtil;

namespace Selvotia.Tests {
	// Display, terminal and preference settings as a user changes them (issue 13): the menu actions, the session toolbar and
	// the dialogs' controls, on an SSH session to the loopback sshd of .ci/sshd.sh (127.0.0.1:2222, /tmp/selvotia-ssh).
	[Collection("Program")]
	public class SettingsTests {
		/// <summary>
		/// Sets the box's state, then fires its action with PerformClick, so the handler wired to
		/// the box runs as it would for a user's click.
		/// </summary>
		private static void Check(object owner, string box, bool on) {
			OnMain(() => {
				Outlet<NSButton>(owner, box).State = on ? NSCellStateValue.On : NSCellStateValue.Off;
				Outlet<NSButton>(owner, box).PerformClick(null);
			});
		}

		private static void Choose(object owner, string box, int index) {
			OnMain(() => Outlet<NSComboBox>(owner, box).ChooseItem(index));
		}

		/// <summary>
		/// Matches the visible text of each item and fails the test, naming the box, when no item
		/// matches.
		/// </summary>
		private static void Choose(object owner, string box, string item) {
			OnMain(() => {
				NSComboBox b = Outlet<NSComboBox>(owner, box);
				for (int i = 0; i < b.Count; i++)
					if (b[i].ToString() == item) {
						b.ChooseItem(i);
						return;
					}
				Assert.Fail(item + " is not in " + box);
			});
		}

		// Connects an SSH session as the New Connection dialog's OK does (with a key: as a connection from the history does),
		// and lets the window draw it until it runs.
		private static TerminalSession Connect(MainWindow window, bool key = false) {
			// Both paths name id_ed25519, which loads without a passphrase (key true) through
			// CreateSessionAndConnect. The password path creates a disconnected session in a new
			// compartment and then connects it. SessionList[0] is taken to be this run's only
			// session.
			SSHLoginParameter p = PasswordLogin();
			p.AuthenticationType = key ? Granados.AuthenticationType.PublicKey : Granados.AuthenticationType.Password;
			p.IdentityFileName = Path.Combine(Dir, "id_ed25519");
			p.PasswordOrPassphrase = key ? null : Setting("password");
			OnMain(() => {
				RenderProfile rp = new RenderProfile(SelvotiaRoot.Preferences.InitialRenderProfile);
				if (key)
					window.Command.CreateSessionAndConnect(p, rp, new TerminalSettings());
				else
					window.Command.ConnectSession(window.Command.CreateDisconnectedSession(p, rp, new TerminalSettings(), window.CompartmentPointerForNewConnection()));
			});
			TerminalSession session = (TerminalSession)GEnv.SessionManager.SessionList[0];
			WaitUntilRunning(window, session);
			return session;
		}

		[Fact]
		public void DisplaySettingsPreviewAndApplyTheProfileToTheSession() {
			ProgramRun run = new ProgramRun();
			string picture = Path.Combine(run.ConfigHome, "picture.png");
			// The bundled icon gives the editor a picture it can load.
			File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "mainicon-64.png"), picture);
			run.Run(window => {
				TerminalSession session = Connect(window);
				string gone = Path.Combine(run.ConfigHome, "gone.png");
				OnMain(() => SelvotiaRoot.Preferences.backgroundPictureFileHistory.Add(gone)); // picked in an earlier run, deleted since
				Menu("_editRenderProfileCommand:");
				RenderProfileGallery gallery = RenderProfileGallery.instance;
				RenderProfileEditor editor = Outlet<RenderProfileEditor>(gallery, "_editor");
				TerminalSession sample = editor.PreviewTerminal.CurrentSession;
				// The editor's preview runs a sample session; waiting for its sample text makes
				// sure the preview is live before any choice is made.
				WaitFor(() => Screen(sample).Contains("!@#$%^&*()\n0"), "the preview does not run:\n" + Screen(sample));

				// the font dialog opens from the font box's last item; a system font chosen there leads the font list
				int sizes = 0;
				string family = null;
				// Choosing the font box's last item opens the font dialog. Its callback records
				// how many sizes the dialog offers and the family it shows, then presses OK.
				using (new ModalUser("Select Font", w => {
					SelectFontDialog dlg = (SelectFontDialog)NSApplication.SharedApplication.ModalWindow;
					sizes = (int)Outlet<NSComboBox>(dlg, "_sizeBox").Count;
					family = Outlet<NSComboBox>(dlg, "_fontNameBox").StringValue;
					Outlet<NSButton>(dlg, "_okButton").PerformClick(null);
				})) {
					NSComboBox fonts = Outlet<NSComboBox>(editor, "_fontBox");
					Choose(editor, "_fontBox", (int)fonts.Count - 1);
				}
				Assert.Equal(11, sizes);
				Assert.False(string.IsNullOrEmpty(family));
				Assert.Equal(family, editor.PreviewTerminal.GetRenderProfile().FontBitmap.Key.ID);
				Choose(editor, "_fontBox", "Inconsolata(L) (built-in)");
				// Caret index 3 and transition index 2 are, per the asserts below, "lightning" and
				// "FadeInOut+Strong".
				Choose(editor, "_caretBox", 3);
				Choose(editor, "_transitionBox", 2);
				// The history entry no longer exists on disk. Choosing it raises an alert with the
				// failed-to-load message, which the empty callback dismisses, and the preview's
				// background keeps an empty name.
				using (ModalUser warned = new ModalUser(String.Format(SR.RenderProfileEditor_FailedToLoad, gone), w => { })) {
					Choose(editor, "_backgroundBox", "gone.png");
					Assert.Equal(1, warned.Answered);
				}
				Assert.Equal("", editor.PreviewTerminal.GetRenderProfile().Background.name);
				using (ModalUser panel = FileUser(picture)) {
					Choose(editor, "_backgroundBox", (int)Outlet<NSComboBox>(editor, "_backgroundBox").Count - 1); // Select file...
					Assert.Equal(1, panel.Answered);
				}
				Choose(editor, "_backgroundAlphaBox", "50%");
				RenderProfile preview = editor.PreviewTerminal.GetRenderProfile();
				Assert.Equal("Font_inconsolata_L", preview.FontBitmap.Key.ID);
				Assert.Equal("lightning", preview.CaretProfile.ID);
				Assert.Equal(picture, preview.Background.name);
				Assert.True(preview.Background.loaded);

				// The terminal width is taken before OK. The larger L cells leave fewer columns in
				// the same window, which the last assert checks.
				OSXTerminalControl control = window.CompartmentList[0].TerminalControl;
				int width = session.Terminal.GetDocument().TerminalWidth;
				Click(gallery, "_okButton");
				Assert.Equal("Font_inconsolata_L", session.RenderProfile.FontBitmap.Key.ID);
				Assert.Equal("lightning", session.RenderProfile.CaretProfile.ID);
				Assert.Equal("FadeInOut+Strong", session.RenderProfile.TransitionName);
				Assert.Equal(picture, session.RenderProfile.Background.name);
				Assert.Equal(0.5f, session.RenderProfile.Background.alpha);
				// Same, not Equal: the viewer draws with the session's profile object itself.
				Assert.Same(session.RenderProfile, control.CommonPart.Viewer.GetRenderProfile());
				Assert.True(session.Terminal.GetDocument().TerminalWidth < width, "the larger font did not resize the terminal");
			});
			Assert.DoesNotContain("Selvotia: ", run.Messages);
		}

		[Fact]
		public void TerminalSettingsApplyToTheRunningSession() {
			ProgramRun run = new ProgramRun();
			run.Run(window => {
				TerminalSession session = Connect(window);
				using (new ModalUser("Terminal Settings", w => {
					TerminalSettingsEditor dlg = (TerminalSettingsEditor)NSApplication.SharedApplication.ModalWindow;
					Outlet<NSComboBox>(dlg, "_encodingBox").ChooseItem(5); // iso-8859-1
					Outlet<NSComboBox>(dlg, "_logTypeBox").ChooseItem(1); // text
					Outlet<NSComboBox>(dlg, "_localEchoBox").ChooseItem(1);
					Outlet<NSComboBox>(dlg, "_transmitNLBox").ChooseItem(2); // CR+LF
					Outlet<NSComboBox>(dlg, "_lineFeedRuleBox").ChooseItem(1); // LF only
					Outlet<NSComboBox>(dlg, "_leftAltKeyBox").ChooseItem(1); // meta
					Outlet<NSComboBox>(dlg, "_bellSoundBox").ChooseItem(2); // bell2
					Outlet<NSButton>(dlg, "_enableShellAssist").State = NSCellStateValue.Off;
					Outlet<NSTextField>(dlg, "_captionBox").StringValue = "my host";
					Outlet<NSButton>(dlg, "_okButton").PerformClick(null);
				})) {
					Menu("_editTerminalSettingsCommand:");
					WaitFor(() => session.TerminalSettings.Caption == "my host", "OK did not apply the settings");
				}
				TerminalSettings t = session.TerminalSettings;
				Assert.Equal(EncodingType.ISO8859_1, t.Encoding);
				Assert.Equal(LogType.Char, t.LogType);
				Assert.True(t.LocalEcho);
				Assert.Equal(NewLine.CRLF, t.TransmitNL);
				Assert.Equal(LineFeedRule.LFOnly, t.LineFeedRule);
				Assert.Equal(AltKeyAction.Meta, t.LeftAltKey);
				Assert.Equal("res:bell2", t.BellSound);
				Assert.False(t.EnableShellAssist);

				// the running session: text is read in the new encoding and logged in the log folder; its history entry has them
				Type(session, "printf 'caf\\351\\n'\r");
				WaitFor(() => Screen(session).Contains("caf\u00e9"), "the new encoding is not used:\n" + Screen(session));
				// The log's name is the host, an underscore and the day as yyyyMMdd, with the .log
				// extension of the text form.
				string log = Path.Combine(SelvotiaRoot.Preferences.Terminal.LogDirectory, "127.0.0.1_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
				WaitFor(() => File.Exists(log), "no log " + log);
				// The history entry for this connection holds the very settings object now used by
				// the session.
				Assert.Same(t, SelvotiaRoot.Preferences.MRU.FindFromConnectionParameter(session.ConnectionParameter).terminalSettings);
				Assert.Equal("iso-8859-1", Outlet<NSComboBox>(Outlet<SessionToolBar>(window, "_sessionToolBar"), "_encodingBox").StringValue);
			});
			Assert.DoesNotContain("Selvotia: ", run.Messages);
		}

		[Fact]
		public void SessionToolBarChangesEncodingAndShellAssistOfTheRunningSession() {
			ProgramRun run = new ProgramRun();
			run.Run(window => {
				TerminalSession session = Connect(window);
				SessionToolBar bar = Outlet<SessionToolBar>(window, "_sessionToolBar");
				Assert.True(session.TerminalSettings.EnableShellAssist);
				Choose(bar, "_encodingBox", "euc-jp");
				Check(bar, "_enableShellAssist", false);
				Assert.Equal(EncodingType.EUC_JP, session.TerminalSettings.Encoding);
				Assert.False(session.TerminalSettings.EnableShellAssist);
				// Bytes A4 A2 are "あ" (U+3042) in EUC-JP, so "XあX" appears only if the toolbar's
				// encoding took effect.
				Type(session, "printf 'X\\244\\242X\\n'\r");
				WaitFor(() => Screen(session).Contains("X\u3042X"), "the new encoding is not used:\n" + Screen(session));
			});
			Assert.DoesNotContain("Selvotia: ", run.Messages);
		}

		[Fact]
		public void LogWritesTheSessionAsTextBinaryAndXml() {
			ProgramRun run = new ProgramRun();
			run.Run(window => {
				TerminalSession session = Connect(window);
				SessionToolBar bar = Outlet<SessionToolBar>(window, "_sessionToolBar");
				string lead = Path.Combine(SelvotiaRoot.Preferences.Terminal.LogDirectory, "127.0.0.1_" + DateTime.Now.ToString("yyyyMMdd"));
				string[] forms = { "log", "bin", "xml" };
				for (int i = 0; i < forms.Length; i++) {
					// Indexes 1 to 3 of the log box select the forms in the order of forms, and
					// each writes its own file under the same name lead.
					Choose(bar, "_logBox", i + 1);
					Type(session, "echo LOG$((40+" + i + "))\r");
					WaitFor(() => Screen(session).Contains("LOG" + (40 + i) + "\n"), "no answer from the shell");
				}
				// Index 0 switches logging off before the files are read.
				Choose(bar, "_logBox", 0);
				Assert.Matches("LOG40\r\n", File.ReadAllText(lead + ".log"));
				Assert.Matches("LOG41\r\n", File.ReadAllText(lead + ".bin"));
				// The byte order mark is removed so the pattern can anchor on the XML declaration.
				Assert.Matches("(?s)^<\\?xml.*<log>.*LOG42\r\n.*</log>\r\n$", File.ReadAllText(lead + ".xml").Replace("\uFEFF", ""));
				Assert.Equal(3, Directory.GetFiles(SelvotiaRoot.Preferences.Terminal.LogDirectory).Length);
			});
			Assert.DoesNotContain("Selvotia: ", run.Messages);
		}

		[Fact]
		public void PreferencesAreEditedAppliedClearedAndKeptForTheNextStart() {
			ProgramRun run = new ProgramRun();
			string logs = Path.Combine(run.ConfigHome, "logs");
			Directory.CreateDirectory(logs);
			run.Run(window => {
				// A key login leaves one history entry and one private key path, which the clear
				// buttons below must remove.
				TerminalSession session = Connect(window, true);
				// Gives the background picture history an entry for its clear button to remove.
				OnMain(() => SelvotiaRoot.Preferences.backgroundPictureFileHistory.Add("/tmp/picture.png"));
				Menu("_openPreferenceEditorCommand:");
				PreferenceEditor dlg = PreferenceEditor.instance;

				// About: version and licence state
				Assert.StartsWith(TProductInfo.VersionForDisplay, Outlet<NSTextField>(dlg, "_versionLabel").StringValue);
				Assert.Equal(SR.PreferenceEditor_MsgTrialUse, Outlet<NSTextField>(dlg, "_licenseLabel").StringValue);

				// the initial display settings, applied to the running sessions
				Choose(Outlet<RenderProfileEditor>(dlg, "_renderProfileEditor"), "_caretBox", 3);
				// Apply pushes the initial profile to running sessions too, and the terminal
				// control draws with the same object.
				Click(dlg, "_applyRenderProfileButton");
				Assert.Equal("lightning", session.RenderProfile.CaretProfile.ID);
				Assert.Same(session.RenderProfile, window.CompartmentList[0].TerminalControl.GetRenderProfile());

				// history: the clear buttons ask first; No keeps the history, Yes (the alert's first button) clears it
				Assert.Equal(1, SelvotiaRoot.Preferences.MRU.Count);
				Assert.Single(GEnv.PrivateKeyCollection.ToPathList());
				// Only the first click has a ModalUser, and it answers No. The later clear clicks
				// have none, and the asserts show they clear.
				using (ModalUser no = AlertUser(SR.PreferenceEditor_MsgClearMRU, "No")) {
					Click(dlg, "_clearMRUButton");
					Assert.Equal(1, no.Answered);
				}
				Assert.Equal(1, SelvotiaRoot.Preferences.MRU.Count);
				Click(dlg, "_clearMRUButton");
				Click(dlg, "_clearBackgroundImageButton");
				Click(dlg, "_clearPrivateKeyButton");
				Assert.Equal(0, SelvotiaRoot.Preferences.MRU.Count);
				Assert.Empty(SelvotiaRoot.Preferences.backgroundPictureFileHistory);
				Assert.Empty(GEnv.PrivateKeyCollection.ToPathList());

				// every tab; the log folder must exist
				OnMain(() => Outlet<NSTextField>(dlg, "_logDirectoryBox").StringValue = logs + "-missing");
				Click(dlg, "_okButton");
				Assert.False(dlg.Terminated);
				OnMain(() => Outlet<NSTextField>(dlg, "_logDirectoryBox").StringValue = logs);
				Choose(dlg, "_wheelAmountBox", "5");
				// The box shows seconds, and the preference is saved in milliseconds: "0.7"
				// becomes 700, "0.1" becomes 100.
				Choose(dlg, "_caretIntervalBox", "0.7");
				Choose(dlg, "_lineFeedEffectIntervalBox", "0.1");
				// With the app-mode effect turned off, the next start reads AppModeSwitchTime as
				// 0.
				Check(dlg, "_useAppModeEffectBox", false);
				Check(dlg, "_saveSessionBox", false);
				Check(dlg, "_enableShellAssist", false);
				Choose(dlg, "_imeBoxKey", "`");
				// Index 1 of the IP version box is read back as V4Only.
				Choose(dlg, "_ipVersionPriorityBox", 1);
				Choose(dlg, "_timeToShowConnectionDelayBox", "10");
				Check(dlg, "_useSocksBox", true);
				Choose(dlg, "_proxyTypeBox", "Socks");
				OnMain(() => {
					Outlet<NSTextField>(dlg, "_socksServerBox").StringValue = "127.0.0.1";
					Outlet<NSTextField>(dlg, "_socksPortBox").StringValue = "1080";
				});
				Choose(dlg, "_keepAliveInternalBox", "600");
				Check(dlg, "_showKnownHostMessageBox", false);
				Check(dlg, "_enableECDHBox", false);
				Choose(dlg, "_privateKeyRetainCountBox", "30");
				Choose(dlg, "_mruMaxSize", "100");
				Choose(dlg, "_mruStartMenuSize", "12");
				// The log folder now exists, so OK accepts and closes the dialog.
				Click(dlg, "_okButton");
				Assert.True(dlg.Terminated);
				Assert.Equal(logs, SelvotiaRoot.Preferences.Terminal.LogDirectory);
			});

			// the next start has them
			run.Run(window => {
				// This second Run of the same ProgramRun reads the preferences the first one
				// saved. The history count stays 0 because it was cleared.
				Selvotia.OSX.Preferences p = SelvotiaRoot.Preferences;
				Assert.Equal("lightning", p.InitialRenderProfile.CaretProfile.ID);
				Assert.Equal(logs, p.Terminal.LogDirectory);
				Assert.Equal(5, p.Terminal.WheelAmount);
				Assert.Equal(700, p.Terminal.CaretInterval);
				Assert.Equal(100, p.Effects.LinefeedAnimationUnitTime);
				Assert.Equal(0, p.Effects.AppModeSwitchTime);
				Assert.False(p.Terminal.SaveSessionList);
				Assert.False(p.Terminal.InitialEnableShellAssist);
				Assert.Equal('`', p.Terminal.IMEKeyBody);
				Assert.Equal(IPVersionPriority.V4Only, p.Network.ipVersionPriority);
				Assert.Equal(10, p.Network.timeToShowConnectionDelayBox);
				Assert.True(p.Network.useSocks);
				Assert.Equal(ProxyType.Socks, p.Network.proxyType);
				Assert.Equal(1080, p.Network.socksPort);
				Assert.Equal(600, p.SSH.KeepAliveInterval);
				Assert.False(p.SSH.ShowKnownHostMessage);
				Assert.False(p.SSH.enableECDH);
				Assert.Equal(30, p.SSH.privateKeyRetainCount);
				Assert.Equal(100, p.MRU.MaxSize);
				Assert.Equal(12, p.MRU.StartMenuSize);
				Assert.Equal(0, p.MRU.Count);
			});
			Assert.DoesNotContain("Selvotia: ", run.Messages);
		}

		// An editable box holding text that is no number keeps its setting as it was; OK saves the others and closes.
		[Fact]
		public void PreferencesOKKeepsTheSettingOfABoxWithNoNumber() {
			ProgramRun run = new ProgramRun();
			Directory.CreateDirectory(Path.Combine(run.ConfigHome, "logs"));
			Assert.False(run.Run(window => {
				Menu("_openPreferenceEditorCommand:");
				PreferenceEditor dlg = PreferenceEditor.instance;
				Selvotia.OSX.Preferences p = SelvotiaRoot.Preferences;
				// Taken before the edit so the asserts can show that OK left these two settings
				// alone.
				int keep_alive = p.SSH.KeepAliveInterval, caret = p.Terminal.CaretInterval;
				OnMain(() => {
					Outlet<NSTextField>(dlg, "_logDirectoryBox").StringValue = Path.Combine(run.ConfigHome, "logs");
					Outlet<NSComboBox>(dlg, "_keepAliveInternalBox").StringValue = "ten";
					Outlet<NSComboBox>(dlg, "_caretIntervalBox").StringValue = "slow";
				});
				Choose(dlg, "_wheelAmountBox", "5");
				Click(dlg, "_okButton");
				Assert.True(dlg.Terminated);
				Assert.Equal(5, p.Terminal.WheelAmount);
				Assert.Equal(keep_alive, p.SSH.KeepAliveInterval);
				Assert.Equal(caret, p.Terminal.CaretInterval);
			}));
		}
	}
}
