using System;
using System.IO;
using System.Threading;
using AppKit;
using Foundation;
using Selvotia.OSX;
using Selvotia.Protocols;
using Selvotia.TerminalEmulator;
using Xunit;
using static Selvotia.Tests.ProgramTestUtil;

namespace Selvotia.Tests {
	// New SSH connections as a user makes them (issue 9): the menu action or the Start menu button, the dialog's fields and
	// buttons, against the loopback sshd of .ci/sshd.sh (127.0.0.1:2222, /tmp/selvotia-ssh); what the server sends is read
	// from the session's document.
	[Collection("Program")]
	public class NewConnectionTests {
		// The user's keys: Return in the pane, as the terminal control gets it.
		private static void PressReturn(MainWindow window) {
			OnMain(() => window.CompartmentList[0].TerminalControl.KeyDown(new NSEvent { KeyCode = (ushort)NSKey.Return, Characters = "\r" }));
		}

		// The window's display cycle draws the panes until the opening effect ends (Running).
		private static void WaitForRunning(MainWindow window, TerminalSession session) {
			DateTime end = DateTime.Now.AddSeconds(10);
			while (session.StatusInfo.currentStatus != SessionStatus.Running && DateTime.Now < end)
				Thread.Sleep(50);
			Assert.Equal(SessionStatus.Running, session.StatusInfo.currentStatus);
		}

		// Keyboard-interactive: the server's prompt shows in the session, the user answers there.
		private static void AnswerPrompt(TerminalSession session) {
			WaitForScreen(session, "assword:");
			Type(session, Setting("password") + "\r");
		}

		private static NewConnectionDialog MenuDialog() {
			Menu("_openNewConnectionCommand:");
			return NewConnectionDialog.instance;
		}

		// J11: File > New SSH Connection, password typed in the dialog, OK.
		[Fact]
		public void MenuNewConnectionWithPasswordRunsACommand() {
			Start(new ProgramRun(), window => {
				NewConnectionDialog dlg = MenuDialog();
				Fill(dlg, "127.0.0.1", "2222", Setting("user"), "_usePasswordButton");
				OnMain(() => Outlet<NSSecureTextField>(dlg, "_passwordBox").StringValue = Setting("password"));
				Click(dlg, "_okButton");
				RunsCommand(WaitForSession(1));
			});
		}

		// J12 and J18: Start button > SSH, keyboard-interactive login with the Star Wars opening; to a closed port it fails,
		// Return shows the reconnect dialog with keyboard-interactive, and OK with the right port logs in, answered in the
		// session.
		[Fact]
		public void StartMenuNewConnectionWithKeyboardInteractive() {
			Start(new ProgramRun(), window => {
				OnMain(() => ((NSView)window.StartButton).MouseDown(new NSEvent()));
				OnMain(() => Outlet<SelvotiaButton>(StartMenu.instance, "_newSSHConnection").MouseDown(new NSEvent()));
				NewConnectionDialog dlg = NewConnectionDialog.instance;
				Fill(dlg, "127.0.0.1", "1", Setting("user"), "_useKeyboardInteractiveButton");
				OnMain(() => Outlet<NSButton>(dlg, "_starwarsCheck").State = NSCellStateValue.On);
				Click(dlg, "_okButton");
				TerminalSession session = WaitForSession(1);
				Assert.IsType<StarWarsRenderProfile>(session.RenderProfile);
				WaitFor(() => session.StatusInfo.LastConnectionIsFailed, "the connection to a closed port does not fail");
				PressReturn(window);
				NewConnectionDialog again = NewConnectionDialog.instance;
				Assert.NotSame(dlg, again);
				Assert.Equal(NSCellStateValue.On, Outlet<NSButton>(again, "_useKeyboardInteractiveButton").State);
				OnMain(() => Outlet<NSTextField>(again, "_portBox").StringValue = "2222");
				Click(again, "_okButton");
				AnswerPrompt(session);
				RunsCommand(session);
			});
		}

		// The dialog's checks: each fault shows its warning and nothing connects.
		[Fact]
		public void DialogChecksShowTheirWarningsAndConnectNothing() {
			ProgramRun run = new ProgramRun();
			Start(run, window => {
				NewConnectionDialog dlg = MenuDialog();
				string user = Setting("user");
				foreach (string[] f in new string[][] {
					new string[] { "", "2222", user, "_usePasswordButton" },
					new string[] { "no-such-host.invalid", "2222", user, "_usePasswordButton" },
					new string[] { "127.0.0.1", "2222", "", "_usePasswordButton" },
					new string[] { "127.0.0.1", "70000", user, "_usePasswordButton" },
					new string[] { "127.0.0.1", "2222", user, "_usePrivateKeyButton" } }) {
					Fill(dlg, f[0], f[1], f[2], f[3]);
					Click(dlg, "_okButton");
				}
				Click(dlg, "_cancelButton");
				Thread.Sleep(500);
				Assert.Empty(GEnv.SessionManager.SessionList);
			});
			string[] alerts = Array.FindAll(run.Messages.Split('\n'), l => l.StartsWith("alert: "));
			Assert.Equal(5, alerts.Length);
			Assert.Equal("alert: " + SR.NewConnectionDialog_MsgHostIsEmpty, alerts[0]);
			Assert.Equal("alert: " + SR.NewConnectionDialog_MsgAccountIsEmpty, alerts[2]);
			Assert.Equal("alert: " + String.Format(SR.NewConnectionDialog_MsgBadPort, "70000"), alerts[3]);
			Assert.Equal("alert: " + SR.NewConnectionDialog_MsgKeyIsEmpty, alerts[4]);
		}

		// J13, J19 and J18: on a fresh install the key is chosen through Browse...; choosing it asks for its passphrase (kept
		// for an hour), the dialog shows it verified. With an unknown account the login fails; Return shows the reconnect
		// dialog with the key chosen and verified, and OK with the right account logs in with the key.
		[Fact]
		public void ChosenPrivateKeyIsVerifiedWithItsPassphraseAndLogsIn() {
			ProgramRun run = new ProgramRun();
			string key = Path.Combine(Dir, "id_rsa");
			Start(run, window => {
				NewConnectionDialog dlg = MenuDialog();
				Fill(dlg, "127.0.0.1", "2222", Setting("user"), "_usePrivateKeyButton");
				NSTextField label = Outlet<NSTextField>(dlg, "_verifyPassphraseLabel");
				NSComboBox keys = Outlet<NSComboBox>(dlg, "_privateKeyFile");
				Assert.Equal(1, keys.Count);
				using (ModalUser panel = FileUser(key))
				using (ModalUser user = PassphraseUser(SR.InputPassphraseDialog_Title, Setting("passphrase"))) {
					OnMain(() => keys.ChooseItem(0)); // Browse...
					Assert.Equal(1, panel.Answered);
					Assert.Equal(1, user.Answered);
				}
				Assert.Equal("id_rsa", keys.StringValue);
				Assert.False(label.Hidden);
				OnMain(() => Outlet<NSComboBox>(dlg, "_accountBox").StringValue = "nosuchuser");
				Click(dlg, "_okButton");
				TerminalSession session = WaitForSession(1);
				WaitFor(() => session.StatusInfo.LastConnectionIsFailed, "a login with an unknown account does not fail");
				PressReturn(window);
				NewConnectionDialog again = NewConnectionDialog.instance;
				Assert.Equal(NSCellStateValue.On, Outlet<NSButton>(again, "_usePrivateKeyButton").State);
				Assert.Equal("id_rsa", Outlet<NSComboBox>(again, "_privateKeyFile").StringValue);
				OnMain(() => Outlet<NSComboBox>(again, "_accountBox").StringValue = Setting("user"));
				Click(again, "_okButton");
				Assert.Equal(key, ((SSHLoginParameter)session.ConnectionParameter).IdentityFileName);
				RunsCommand(session);
			});
			Assert.DoesNotContain("alert: " + SR.NewConnectionDialog_MsgPassphraseError, run.Messages);
		}

		// J17 and J19: Duplicate Connection asks for the password the first dialog did not keep, remembers it, and opens a
		// second session to the same server.
		[Fact]
		public void DuplicateConnectionAsksThePasswordAndOpensASecondSession() {
			Start(new ProgramRun(), window => {
				NewConnectionDialog dlg = MenuDialog();
				Fill(dlg, "127.0.0.1", "2222", Setting("user"), "_usePasswordButton");
				OnMain(() => Outlet<NSSecureTextField>(dlg, "_passwordBox").StringValue = Setting("password"));
				Click(dlg, "_okButton");
				TerminalSession first = WaitForSession(1);
				WaitForScreen(first, "$ ");
				WaitForRunning(window, first);
				using (ModalUser user = PassphraseUser(SR.InputPassphraseDialog_SSHLoginPassword, Setting("password"))) {
					Menu("_duplicateConnectionCommand:");
					Assert.Equal(1, user.Answered);
				}
				TerminalSession second = WaitForSession(2);
				Assert.Same(first.ConnectionParameter, second.ConnectionParameter);
				RunsCommand(second);
				string kept;
				Assert.Equal(VerifyPathResult.OK, GEnv.PasswordCollection.VerifyPassword("127.0.0.1", Setting("user"), out kept));
			});
		}

		// J46, J24, J19, J20 and J18: a password login that succeeded is in the saved history, and at the next start its session
		// comes back standing by. Return there asks for the password: a wrong one, kept for an hour, is refused with the
		// server's message and forgotten; Return again shows the reconnect dialog filled in with the login, and OK with the
		// right password connects the same session.
		[Fact]
		public void SessionComesBackAtTheNextStartAndReconnectsAfterAFailedLogin() {
			ProgramRun run = new ProgramRun();
			string user = Setting("user");
			Start(run, window => {
				NewConnectionDialog dlg = MenuDialog();
				Fill(dlg, "127.0.0.1", "2222", user, "_usePasswordButton");
				OnMain(() => Outlet<NSSecureTextField>(dlg, "_passwordBox").StringValue = Setting("password"));
				Click(dlg, "_okButton");
				WaitForScreen(WaitForSession(1), "$ ");
			});
			string saved = File.ReadAllText(run.PreferenceFile);
			Assert.Contains("\"sessionList\"", saved);
			Assert.Contains("\"account\":\"" + user + "\"", saved);
			Start(run, window => {
				TerminalSession session = WaitForSession(1);
				Assert.Equal(2222, session.ConnectionParameter.Port);
				Assert.Null(session.TerminalConnection);
				Assert.Equal(SessionStatus.NoConnection, session.StatusInfo.currentStatus);
				using (ModalUser u = PassphraseUser(SR.InputPassphraseDialog_SSHLoginPassword, "wrong")) {
					PressReturn(window);
					Assert.Equal(1, u.Answered);
				}
				string kept;
				Assert.Equal(VerifyPathResult.OK, GEnv.PasswordCollection.VerifyPassword("127.0.0.1", user, out kept));
				DateTime end = DateTime.Now.AddSeconds(10);
				while (!session.StatusInfo.LastConnectionIsFailed && DateTime.Now < end)
					Thread.Sleep(50);
				Assert.True(session.StatusInfo.LastConnectionIsFailed);
				Assert.Equal(VerifyPathResult.PassphraseRequired, GEnv.PasswordCollection.VerifyPassword("127.0.0.1", user, out kept));

				PressReturn(window);
				NewConnectionDialog again = NewConnectionDialog.instance;
				Assert.True(again.IsVisible);
				Assert.Equal(user, Outlet<NSComboBox>(again, "_accountBox").StringValue);
				OnMain(() => Outlet<NSSecureTextField>(again, "_passwordBox").StringValue = Setting("password"));
				Click(again, "_okButton");
				RunsCommand(session);
				Assert.Single(GEnv.SessionManager.SessionList);
			});
			Assert.Contains("alert: " + Common.Granados.strings.AuthenticationFailed, run.Messages);
		}
	}
}
