using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using AppKit;
using Selvotia.OSX;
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
