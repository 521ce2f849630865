using System;
using System.IO;
using System.Threading;
using AppKit;
using Foundation;
using Selvotia.Core;
using Selvotia.OSX;
using Selvotia.Protocols;
using Selvotia.TerminalEmulator;
using Xunit;
using static Selvotia.Tests.ProgramTestUtil;

namespace Selvotia.Tests {
	// Hop servers, host keys and the connection history (issue 10), through the dialogs, the Start menu and the history window,
	// against the loopback sshd of .ci/sshd.sh (127.0.0.1:2222, /tmp/selvotia-ssh).
	[Collection("Program")]
	public class HistoryTests {
		// What the user types as the hop's command: the target's port, and no question about the target's host key.
		private const string HopCommand = "ssh -A -p 2222 -o StrictHostKeyChecking=no -o UserKnownHostsFile=/dev/null [ACCOUNT]@[HOSTNAME]";

		// Types the password into the input dialog, keeps it for an hour, OK.
		private static ModalUser PasswordUser() {
			return PassphraseUser(SR.InputPassphraseDialog_SSHLoginPassword, Setting("password"));
		}

		// The hop's prompt, its command typed once, then the target's prompt; leaving the target shows the hop's ssh ending.
		private static void ReachesTargetThroughHop(TerminalSession session) {
			WaitForScreen(session, "$ " + HopCommand.Replace("[ACCOUNT]", Setting("user")).Replace("[HOSTNAME]", "localhost"));
			DateTime end = DateTime.Now.AddSeconds(10);
			while (Screen(session).Split("$ ").Length < 3 && DateTime.Now < end)
				Thread.Sleep(50);
			Type(session, "exit\r");
			WaitForScreen(session, "Connection to localhost closed.");
			Assert.Equal(2, Screen(session).Split("ssh -A -p 2222").Length);
		}

		// A first start writes the preferences; the test then puts these entries (from Login) in their history.
		private static ProgramRun RunWithHistory(params string[] entries) {
			ProgramRun run = new ProgramRun();
			Start(run, window => { });
			string prefs = File.ReadAllText(run.PreferenceFile);
			string rendering = prefs.Substring(prefs.IndexOf("\"initialRenderProfile\":") + 23).Split('\n')[0];
			string list = String.Join(",", Array.ConvertAll(entries, e => "{\"target\":{" + e.Replace("}", "},\"rendering\":" + rendering) + "}}"));
			File.WriteAllText(run.PreferenceFile, prefs.Replace("\"list\":[]", "\"list\":[" + list + "]"));
			return run;
		}

		// One history entry: the login, then its terminal settings with the caption.
		private static string Login(string host, int port, string auth, DateTime last_use, string more = "", string caption = "") {
			return "\"lastUseTime\":\"" + last_use + "\",\"destination\":\"" + host + "\",\"port\":" + port + ",\"account\":\"" + Setting("user") + "\",\"authType\":\"" + auth + "\"" + more + "},\"settings\":{\"caption\":\"" + caption + "\"";
		}

		// The Start button, then a click on a history row.
		private static void ClickStartMenuRow(MainWindow window, int row) {
			OnMain(() => ((NSView)window.StartButton).MouseDown(new NSEvent()));
			OnMain(() => {
				foreach (NSView v in StartMenu.instance.ContentView.Subviews)
					if (v is MRUItemPanel && row-- == 0)
						v.MouseDown(new NSEvent());
			});
		}

		// A click on a check box turns it over, then runs its action.
		private static void Check(object owner, string box, NSCellStateValue state) {
			OnMain(() => {
				Outlet<NSButton>(owner, box).State = state;
				Outlet<NSButton>(owner, box).PerformClick(null);
			});
		}

		// A first start writes the preferences; the test then puts the key file in their key list.
		private static ProgramRun RunWithKey() {
			ProgramRun run = new ProgramRun();
			Start(run, window => { });
			string key = Path.Combine(Dir, "id_ed25519");
			File.WriteAllText(run.PreferenceFile, File.ReadAllText(run.PreferenceFile).Replace("\"privatekeys\":[]", "\"privatekeys\":[\"" + key + "\"]"));
			return run;
		}

		// MD5 fingerprint of the key the loopback sshd presents, as ssh-keygen -E md5 -l shows it.
		private static string ServerFingerprint() {
			byte[] blob = Convert.FromBase64String(File.ReadAllText(Path.Combine(Dir, "host_ed25519.pub")).Split(' ')[1]);
			return BitConverter.ToString(System.Security.Cryptography.MD5.HashData(blob)).Replace('-', ':').ToLowerInvariant();
		}

		// J14 and J21 (first time): Start menu > SSH, "via hopping", "add hop server..." opens the hop dialog, where the
		// user gives the hop's login and its command; the target logs in with a key. The hop's shell gets the command once, and
		// the second login runs over the first with the forwarded agent. The hop's host key is registered in the history.
		[Fact]
		public void HopServerAddedInTheDialogCarriesTheSecondLoginWithTheForwardedAgent() {
			ProgramRun run = RunWithKey();
			string user = Setting("user");
			Start(run, window => {
				OnMain(() => ((NSView)window.StartButton).MouseDown(new NSEvent()));
				OnMain(() => Outlet<SelvotiaButton>(StartMenu.instance, "_newSSHConnection").MouseDown(new NSEvent()));
				NewConnectionDialog dlg = NewConnectionDialog.instance;
				Fill(dlg, "localhost", "2222", user, "_usePrivateKeyButton");
				OnMain(() => Outlet<NSComboBox>(dlg, "_privateKeyFile").ChooseItem(0));
				Check(dlg, "_useHopServerBox", NSCellStateValue.On);
				NSComboBox hops = Outlet<NSComboBox>(dlg, "_hopServerList");
				OnMain(() => hops.ChooseItem(hops.Count - 1));
				NewConnectionDialog hop = NewConnectionDialog.instance;
				Assert.NotSame(dlg, hop);
				Fill(hop, "127.0.0.1", "2222", user, "_usePasswordButton");
				OnMain(() => {
					Outlet<NSSecureTextField>(hop, "_passwordBox").StringValue = Setting("password");
					Outlet<NSTextField>(hop, "_tagBox").StringValue = HopCommand;
				});
				Click(hop, "_okButton");
				Assert.Equal("127.0.0.1", hops.StringValue);
				Click(dlg, "_okButton");

				TerminalSession session = WaitForSession(1);
				ReachesTargetThroughHop(session);
				Assert.Equal("localhost", session.TerminalSettings.Caption);
			});
			string saved = File.ReadAllText(run.PreferenceFile);
			Assert.Contains("\"knownHostHash\":\"" + ServerFingerprint() + "\"", saved);
			Assert.Contains("\"hopServer\":\"127.0.0.1\"", saved);
			Assert.Contains("alert: " + String.Format(Properties.SR.HostKeyVirifier_RegisterKnownHost, "127.0.0.1", ServerFingerprint()), run.Messages);
		}

		// J14: "via hopping" turned on, a hop server from the history chosen, then hopping turned off again: the list is
		// disabled and the login goes straight to the server.
		[Fact]
		public void HoppingTurnedOffAgainConnectsDirectly() {
			ProgramRun run = RunWithHistory(Login("localhost", 2222, "Password", DateTime.Now, ",\"hopServer\":\"127.0.0.1\""));
			Start(run, window => {
				Menu("_openNewConnectionCommand:");
				NewConnectionDialog dlg = NewConnectionDialog.instance;
				Fill(dlg, "127.0.0.1", "2222", Setting("user"), "_usePasswordButton");
				OnMain(() => Outlet<NSSecureTextField>(dlg, "_passwordBox").StringValue = Setting("password"));
				NSComboBox hops = Outlet<NSComboBox>(dlg, "_hopServerList");
				Check(dlg, "_useHopServerBox", NSCellStateValue.On);
				OnMain(() => hops.ChooseItem(0));
				Assert.Equal("127.0.0.1", hops.StringValue);
				Check(dlg, "_useHopServerBox", NSCellStateValue.Off);
				Assert.Equal(NSCellStateValue.Off, Outlet<NSButton>(dlg, "_useHopServerBox").State);
				Assert.False(hops.Enabled);
				Click(dlg, "_okButton");
				TerminalSession session = WaitForSession(1);
				Assert.True(String.IsNullOrEmpty(session.ConnectionParameter.HopServer));
				RunsCommand(session);
			});
		}

		// J21 (changed key) and J15 for a hop entry: the history knows another key for the hop server; a click on the target's
		// row asks the hop's password and whether to trust the new key: No stops the connection and keeps the known key; at the
		// next click Yes keeps the new fingerprint and the connection goes on to the target.
		[Fact]
		public void ChangedHostKeyOfTheHopIsAskedAboutAndKept() {
			string old_hash = "00:11:22:33:44:55:66:77:88:99:aa:bb:cc:dd:ee:ff";
			ProgramRun run = RunWithHistory(
				Login("127.0.0.1", 2222, "Password", DateTime.Now, ",\"firstCommandOnHop\":\"" + HopCommand + "\",\"knownHostHash\":\"" + old_hash + "\""),
				Login("localhost", 2222, "PublicKey", DateTime.Now, ",\"identityFile\":\"" + Path.Combine(Dir, "id_ed25519") + "\",\"hopServer\":\"127.0.0.1\""));
			string question = String.Format(Properties.SR.HostKeyVirifier_AskTrustServerFingerprint, "127.0.0.1", ServerFingerprint(), old_hash);
			Start(run, window => {
				using (ModalUser user = PasswordUser())
				using (ModalUser no = AlertUser(question, "No")) {
					ClickStartMenuRow(window, 1);
					Assert.Equal(1, user.Answered);
					TerminalSession refused = WaitForSession(1);
					WaitFor(() => no.Answered == 1 && refused.StatusInfo.LastConnectionIsFailed, "the refused key does not stop the connection");
					Assert.Null(refused.TerminalConnection);
					MRUList mru = SelvotiaRoot.Preferences.MRU;
					for (int i = 0; i < mru.Count; i++)
						if (mru.FindOrNull(i).connectionParameter.Destination == "127.0.0.1")
							Assert.Equal(old_hash, mru.FindOrNull(i).connectionParameter.KnownHostHash);
				}
				using (ModalUser yes = AlertUser(question, "Yes")) {
					ClickStartMenuRow(window, 1);
					ReachesTargetThroughHop(WaitForSession(2));
					Assert.Equal(1, yes.Answered);
				}
			});
			Assert.Contains("\"knownHostHash\":\"" + ServerFingerprint() + "\"", File.ReadAllText(run.PreferenceFile));
		}

		// J15: a Start menu row connects with one click; the password nobody kept is asked for and kept for an hour, so the
		// next click connects without asking.
		[Fact]
		public void StartMenuRowAsksThePasswordOnceAndConnects() {
			ProgramRun run = RunWithHistory(Login("127.0.0.1", 2222, "Password", DateTime.Now));
			Start(run, window => {
				using (ModalUser user = PasswordUser()) {
					ClickStartMenuRow(window, 0);
					RunsCommand(WaitForSession(1));
					ClickStartMenuRow(window, 0);
					RunsCommand(WaitForSession(2));
					Assert.Equal(1, user.Answered);
				}
			});
		}

		// J16: Start menu > more history: the history window lists the entries by last use, or by caption or host as the sort
		// box says; a click on a row connects to that entry.
		[Fact]
		public void HistoryWindowSortsAsTheSortBoxSaysAndAClickConnects() {
			DateTime now = DateTime.Now;
			ProgramRun run = RunWithHistory(
				Login("localhost", 2222, "Password", now.AddHours(-3)),
				Login("127.0.0.1", 2222, "Password", now.AddHours(-1), "", "zz"),
				Login("127.0.0.1", 2226, "Password", now.AddHours(-2)));
			Start(run, window => {
				OnMain(() => ((NSView)window.StartButton).MouseDown(new NSEvent()));
				Click(StartMenu.instance, "_moreHistoryButton");
				MRUWindow history = MRUWindow.instance;
				Func<MRUItemPanel[]> rows = () => {
					NSView[] v = Outlet<NSScrollView>(history, "_mruItemPanel").DocumentView.Subviews;
					MRUItemPanel[] r = Array.ConvertAll(v, x => (MRUItemPanel)x);
					Array.Sort(r, (a, b) => b.Frame.Y.CompareTo(a.Frame.Y)); //top first
					return r;
				};
				Func<string> order = () => String.Join(" ", Array.ConvertAll(rows(), p => p.MRUItem.connectionParameter.Destination + ":" + p.MRUItem.connectionParameter.Port));
				Assert.Equal("127.0.0.1:2222 127.0.0.1:2226 localhost:2222", order());
				OnMain(() => Outlet<NSComboBox>(history, "_sortBox").ChooseItem(1));
				Assert.Equal("127.0.0.1:2226 localhost:2222 127.0.0.1:2222", order());
				using (ModalUser user = PasswordUser()) {
					OnMain(() => rows()[0].MouseDown(new NSEvent()));
					Assert.Equal(1, user.Answered);
				}
				TerminalSession session = WaitForSession(1);
				Assert.Equal(2226, session.ConnectionParameter.Port);
				RunsCommand(session);
			});
		}
	}
}
