using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using AppKit;
using Foundation;
using Selvotia.OSX;
using Selvotia.Protocols;
using Selvotia.TerminalEmulator;
using Xunit;

// The program's classes share static state (GEnv.Platform, SelvotiaRoot, PEnv.Options, MainWindow.instances): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Selvotia.Tests {
	// Tests that start the program share its static state (SelvotiaRoot, GEnv, MainWindow.instances): they run one at a time.
	[CollectionDefinition("Program", DisableParallelization = true)]
	public class ProgramCollection {
	}

	// Starts the program through Main, as a user does, with its preferences in a folder of its own.
	public class ProgramRun {
		public readonly string ConfigHome;
		public string Messages = "";

		public ProgramRun(string config_home = null) {
			ConfigHome = config_home ?? Path.Combine(Path.GetTempPath(), "selvotia-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(ConfigHome);
		}

		public string PreferenceFile {
			get { return Path.Combine(ConfigHome, "Selvotia", "selvotia.json"); }
		}

		// Runs Main on a thread of its own; while it runs, action gets the main window (null when none opened in time).
		// Answers whether Main returned by itself, waiting up to wait_ms for that once the window is there.
		public bool Run(Action<MainWindow> action, int wait_ms = 0) {
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigHome);
			int before = MainWindow.instances.Count;
			TextWriter error = Console.Error;
			StringWriter messages = new StringWriter();
			Console.SetError(TextWriter.Synchronized(messages));
			Thread main = new Thread(() => typeof(MainWindow).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }));
			try {
				main.Start();
				MainWindow window = null;
				for (int i = 0; i < 300 && window == null && main.IsAlive; i++) {
					Thread.Sleep(50);
					MainWindow[] windows = MainWindow.instances.ReadOnlyArray;
					if (windows.Length > before && windows[windows.Length - 1].CompartmentList?.Count > 0)
						window = windows[windows.Length - 1];
				}
				bool ended = main.Join(window == null ? 15000 : wait_ms);
				if (!ended) {
					try {
						action(window);
					}
					finally {
						NSApplication.SharedApplication.InvokeOnMainThread(() => NSApplication.SharedApplication.Terminate(null));
						Assert.True(main.Join(15000));
					}
				}
				return ended;
			}
			finally {
				Console.SetError(error);
				Messages = messages.ToString();
			}
		}
	}

	// What the program tests share: the loopback sshd's settings, the main thread, the dialogs' outlets, the modal user,
	// the session's document and logins to the loopback sshd of .ci/sshd.sh (127.0.0.1:2222, /tmp/selvotia-ssh).
	public static class ProgramTestUtil {
		public const string Dir = "/tmp/selvotia-ssh";

		public static string Setting(string name) {
			return File.ReadAllText(Path.Combine(Dir, name)).Trim();
		}

		public static void OnMain(Action action) {
			NSApplication.SharedApplication.InvokeOnMainThread(action);
		}

		// The menu item's action on the application delegate, as the menu sends it.
		public static void Menu(string selector) {
			object d = NSApplication.SharedApplication.Delegate;
			foreach (MethodInfo m in d.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)) {
				ActionAttribute a = m.GetCustomAttribute<ActionAttribute>();
				if (a != null && a.Selector == selector) {
					OnMain(() => m.Invoke(d, new object[] { null }));
					return;
				}
			}
			Assert.Fail("no menu action " + selector);
		}

		public static T Outlet<T>(object owner, string name) {
			const BindingFlags f = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
			PropertyInfo p = owner.GetType().GetProperty(name, f);
			return (T)(p != null ? p.GetValue(owner) : owner.GetType().GetField(name, f).GetValue(owner));
		}

		// A non-public property or field, declared by the owner's class or one of its bases.
		public static T Private<T>(object owner, string name) {
			for (Type t = owner.GetType(); t != null; t = t.BaseType) {
				PropertyInfo p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (p != null)
					return (T)p.GetValue(owner);
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null)
					return (T)f.GetValue(owner);
			}
			throw new MissingMemberException(name);
		}

		public static void Click(object owner, string button) {
			OnMain(() => Outlet<NSButton>(owner, button).PerformClick(null));
		}

		// Fills in the dialog's host, port and account and picks the authentication by its radio button.
		public static void Fill(NewConnectionDialog dlg, string host, string port, string account, string auth_button) {
			OnMain(() => {
				Outlet<NSComboBox>(dlg, "_hostNameBox").StringValue = host;
				Outlet<NSButton>(dlg, "_portSpecifyBox").State = NSCellStateValue.On;
				Outlet<NSButton>(dlg, "_portSpecifyBox").PerformClick(null);
				Outlet<NSTextField>(dlg, "_portBox").StringValue = port;
				Outlet<NSComboBox>(dlg, "_accountBox").StringValue = account;
				foreach (string radio in new string[] { "_usePasswordButton", "_usePrivateKeyButton", "_useKeyboardInteractiveButton" })
					Outlet<NSButton>(dlg, radio).State = radio == auth_button ? NSCellStateValue.On : NSCellStateValue.Off; // one radio group
				Outlet<NSButton>(dlg, auth_button).PerformClick(null);
			});
		}

		// The user at a modal window or an alert: the stand-in's modal run shows the window (a "modal window: title" line, an
		// open panel's title is "Open") or the alert ("alert: message") and returns at once, so the answer is given while it
		// writes its line.
		public class ModalUser : TextWriter {
			private readonly TextWriter _error = Console.Error;
			private readonly string _title;
			private readonly Action<NSWindow> _answer;
			public int Answered;
			public ModalUser(string title, Action<NSWindow> answer) {
				_title = title;
				_answer = answer;
				Console.SetError(this);
			}
			public override Encoding Encoding {
				get { return _error.Encoding; }
			}
			public override void Write(char value) {
				_error.Write(value);
			}
			public override void Write(string value) {
				_error.Write(value);
			}
			public override void WriteLine(string line) {
				_error.WriteLine(line);
				if (line == "modal window: " + _title || line == "alert: " + _title) {
					Answered++;
					_answer(NSApplication.SharedApplication.ModalWindow);
				}
			}
			protected override void Dispose(bool disposing) {
				Console.SetError(_error);
			}
		}

		// Chooses the file in the next open panel.
		public static ModalUser FileUser(string path) {
			return new ModalUser("Open", w => ((NSOpenPanel)w).Filename = path);
		}

		// Answers the alert with the message by its button of that title.
		public static ModalUser AlertUser(string message, string button) {
			return new ModalUser(message, w => ((NSButton)Array.Find(w.ContentView.Subviews, b => ((NSButton)b).Title == button)).PerformClick(null));
		}

		// Types the passphrase or password into the input dialog, keeps it for an hour, OK.
		public static ModalUser PassphraseUser(string title, string secret) {
			return new ModalUser(title, w => {
				Outlet<NSSecureTextField>(w, "_passphraseBox").StringValue = secret;
				Outlet<NSComboBox>(w, "_retainPassphraseOption").ChooseItem(1);
				Outlet<NSButton>(w, "_okButton").PerformClick(null);
			});
		}

		// Runs the program; a failure inside still quits it, and is raised after.
		public static void Start(ProgramRun run, Action<MainWindow> action) {
			Exception error = null;
			Assert.False(run.Run(window => {
				try {
					action(window);
				}
				catch (Exception e) {
					error = e;
				}
			}));
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
		}

		// Each start of the program is a process of its own: what other tests' starts left in the static state (their
		// windows, also numbered 0, and popup menus) goes first.
		public static void ForgetWindows() {
			foreach (MainWindow w in MainWindow.instances.ReadOnlyArray)
				MainWindow.instances.Remove(w);
			StartMenu.instance = null;
			WindowMenu.instance = null;
		}

		// The session's document as text, a line each.
		public static string Screen(TerminalSession session) {
			TerminalDocument doc = session.Terminal.GetDocument();
			StringBuilder b = new StringBuilder();
			lock (doc) {
				for (int i = doc.FirstLineNumber; i <= doc.LastLineNumber; i++)
					b.Append(doc.FindLine(i).ToNormalString()).Append('\n');
			}
			return b.ToString();
		}

		public static void WaitFor(Func<bool> done, string what) {
			DateTime end = DateTime.Now.AddSeconds(10);
			while (!done() && DateTime.Now < end)
				Thread.Sleep(50);
			Assert.True(done(), what);
		}

		public static void WaitForScreen(TerminalSession session, string text) {
			DateTime end = DateTime.Now.AddSeconds(10);
			while (!Screen(session).Contains(text) && DateTime.Now < end)
				Thread.Sleep(50);
			Assert.True(Screen(session).Contains(text), "\"" + text + "\" did not reach the session; it shows:\n" + Screen(session));
		}

		public static void Type(TerminalSession session, string text) {
			session.TerminalTransmission.Transmit(Encoding.UTF8.GetBytes(text));
		}

		// The count-th session once there are count of them.
		public static TerminalSession WaitForSession(int count) {
			DateTime end = DateTime.Now.AddSeconds(10);
			while (GEnv.SessionManager.SessionList.Length < count && DateTime.Now < end)
				Thread.Sleep(50);
			Assert.Equal(count, GEnv.SessionManager.SessionList.Length);
			return (TerminalSession)GEnv.SessionManager.SessionList[count - 1];
		}

		public static void RunsCommand(TerminalSession session) {
			WaitForScreen(session, "$ ");
			Type(session, "echo MARK$((6*7))\r");
			WaitForScreen(session, "MARK42");
		}

		// The password login to the loopback sshd.
		public static SSHLoginParameter PasswordLogin() {
			SSHLoginParameter p = new SSHLoginParameter();
			p.Destination = "127.0.0.1";
			p.Port = 2222;
			p.Account = Setting("user");
			p.AuthenticationType = Granados.AuthenticationType.Password;
			p.PasswordOrPassphrase = Setting("password");
			return p;
		}

		// A session with the password login in the window's pane for a new connection; connect: it connects too.
		public static TerminalSession OpenSession(MainWindow window, bool connect, TerminalSettings ts = null) {
			SSHLoginParameter p = PasswordLogin();
			TerminalSession s = null;
			OnMain(() => {
				RenderProfile rp = new RenderProfile(SelvotiaRoot.Preferences.InitialRenderProfile);
				s = window.Command.CreateDisconnectedSession(p, rp, ts ?? new TerminalSettings(), window.CompartmentPointerForNewConnection());
				if (connect)
					window.Command.ConnectSession(s);
			});
			return s;
		}

		// The window's display cycle draws the panes, which moves the session through its opening effect until it runs.
		public static void WaitUntilRunning(MainWindow window, TerminalSession session) {
			WaitFor(() => session.StatusInfo.currentStatus == SessionStatus.Running, "the session does not run");
		}
	}

	[Collection("Program")]
	public class StartTests {
		[Fact]
		public void StartsSavesAtQuitAndEndsForAnOfflineAnonymousUser() {
			ProgramRun run = new ProgramRun();

			// First start: the main window with its compartment; Quit writes the preferences.
			Assert.False(run.Run(window => {
				Assert.NotNull(window);
				Assert.NotNull(window.CompartmentList[0].TerminalControl);
				Assert.False(File.Exists(run.PreferenceFile));
			}));
			Assert.Contains("\"launchCount\":0", File.ReadAllText(run.PreferenceFile));

			// Second start loads them.
			Assert.False(run.Run(window => Assert.Equal(1, SelvotiaRoot.Preferences.launchCount)));

			// Third start, as its own process: anonymous and no internet here, so the warning, the licence dialog, and the program ends by itself.
			ProcessStartInfo info = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "Selvotia")) { RedirectStandardError = true };
			info.Environment["XDG_CONFIG_HOME"] = run.ConfigHome;
			using (Process program = Process.Start(info)) {
				var messages = program.StandardError.ReadToEndAsync();
				bool ended = program.WaitForExit(60000);
				if (!ended)
					program.Kill();
				Assert.True(ended);
				Assert.Contains("alert: ", messages.Result);
				Assert.Contains("License Registration", messages.Result);
			}
			Assert.Contains("\"launchCount\":2", File.ReadAllText(run.PreferenceFile));
		}
	}
}
