using System;
using System.IO;
using System.Linq;
using System.Threading;
using AppKit;
using CoreGraphics;
using Granados;
using Selvotia.Application;
using Selvotia.Core;
using Selvotia.OSX;
using Selvotia.Protocols;
using Selvotia.TerminalEmulator;
using Xunit;
using static Selvotia.Tests.ProgramTestUtil;

namespace Selvotia.Tests {
	// The main window's Start and Window menus, tab strip, session switching and panes, through the program as it runs
	// (ProgramRun) and the stand-in's controls. Sessions come in as the Start menu opens them (WindowCommand's
	// CreateDisconnectedSession, then ConnectSession to the loopback sshd of .ci/sshd.sh).
	[Collection("Program")]
	public class WindowTests {
		// Waits while the window's display cycle draws the panes, which moves the visible sessions through their opening
		// and closing effects.
		private static bool WaitFor(MainWindow window, Func<bool> done) {
			for(int i = 0; i < 300; i++) {
				bool r = false;
				OnMain(() => r = done());
				if(r)
					return true;
				Thread.Sleep(50);
			}
			return false;
		}

		// Each start of the program is a process of its own: what other tests' starts left in the static state (their
		// windows, also numbered 0, and popup menus) goes first. Then the start's idle work is let run.
		private static bool Run(ProgramRun run, Action<MainWindow> action) {
			ForgetWindows();
			return run.Run(window => {
				Idle();
				action(window);
			});
		}

		// Runs after the idle work queued so far (the start's splitting and the panes' re-attachment).
		private static void Idle() {
			ManualResetEventSlim done = new ManualResetEventSlim();
			OnMain(() => GEnv.Platform.OS.AtNextIdle(() => done.Set()));
			Assert.True(done.Wait(5000));
		}

		private static void Click(NSView v) {
			OnMain(() => v.MouseDown(new NSEvent()));
		}

		// Window button, then one of the Window menu's buttons; then the panes' idle work.
		private static void WindowMenuButton(MainWindow window, string button) {
			Click(window.WindowButton);
			Click(Private<SelvotiaButton>(WindowMenu.instance, button));
			Assert.True(WindowMenu.instance.Terminated);
			Idle();
		}

		// A click at x in the tab strip, on the tab laid out there.
		private static void ClickTabAt(MainWindow window, nfloat x) {
			CGPoint p = new CGPoint(x, 10);
			OnMain(() => Array.Find(window.TabList.Subviews, v => v.Frame.Contains(p)).MouseDown(new NSEvent { LocationInWindow = window.TabList.ConvertPointToView(p, null) }));
		}

		private static TerminalSession Shown(MainWindow window, int row, int column) {
			TerminalSession s = null;
			OnMain(() => s = window.FindCompartment(new CompartmentPointer(window.SelvotiaWindowNumber, row, column)).Terminal.CurrentSession);
			return s;
		}

		private static void Key(MainWindow window, ushort keycode, NSEventModifierMask modifiers) {
			OnMain(() => window.FindCompartment(window.FocusedCompartmentPointer).TerminalControl.KeyDown(new NSEvent { KeyCode = keycode, ModifierFlags = modifiers, Characters = "" }));
		}

		[Fact]
		public void StartAndWindowMenusOpenFromTheirButtonsAndClose() {
			ProgramRun run = new ProgramRun();
			Assert.False(Run(run, window => {
				OpenSession(window, false);
				Click(window.StartButton);
				StartMenu start = StartMenu.instance;
				Assert.True(start.IsVisible && !start.Terminated);
				Click(window.StartButton); // open already: brought to the front
				Assert.Same(start, StartMenu.instance);

				// Escape in the pane closes it, as does its own Escape.
				Key(window, (ushort)NSKey.Escape, 0);
				Assert.True(start.Terminated);
				Assert.False(start.IsVisible);
				Click(window.StartButton);
				Assert.NotSame(start, StartMenu.instance);
				OnMain(() => StartMenu.instance.KeyDown(new NSEvent { KeyCode = 53 }));
				Assert.True(StartMenu.instance.Terminated);

				// Each button closes the other's menu.
				Click(window.StartButton);
				Click(window.WindowButton);
				Assert.True(StartMenu.instance.Terminated);
				Assert.True(WindowMenu.instance.IsVisible && !WindowMenu.instance.Terminated);
				Click(window.StartButton);
				Assert.True(WindowMenu.instance.Terminated);
				OnMain(() => StartMenu.instance.KeyDown(new NSEvent { KeyCode = 53 }));
			}));
			Assert.DoesNotContain("Selvotia: ", run.Messages);
		}

		// An open menu watches for clicks outside it; a closed one no longer does.
		[Fact]
		public void ClosedMenusStopWatchingForClicks() {
			System.Collections.IList monitors = (System.Collections.IList)typeof(NSEvent).GetField("_monitors", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
			Assert.False(Run(new ProgramRun(), window => {
				int before = monitors.Count;
				for(int i = 0; i < 2; i++) {
					WindowMenuButton(window, "_layoutButton_11");
					Click(window.WindowButton);
					Click(window.StartButton); // closes the Window menu
					OnMain(() => StartMenu.instance.KeyDown(new NSEvent { KeyCode = 53 }));
				}
				Assert.Equal(before, monitors.Count);
			}));
		}

		[Fact]
		public void TabsShowEverySessionAndAClickActivatesOrClosesIt() {
			ProgramRun run = new ProgramRun();
			Assert.False(Run(run, window => {
				TerminalSession a = OpenSession(window, true), b = OpenSession(window, false), c = OpenSession(window, false);
				Assert.True(WaitFor(window, () => a.TerminalConnection != null));
				TabButton[] tabs = null;
				OnMain(() => {
					tabs = Array.ConvertAll(window.TabList.Subviews, v => (TabButton)v);
					foreach(TabButton t in tabs)
						t.DrawRect(t.Bounds);
				});
				Assert.Equal(new[] { a, b, c }, Array.ConvertAll(tabs, t => t.Tag));
				Assert.Equal("1: 127.0.0.1", Private<string>(tabs[0], "_labelText"));
				Assert.Same(c, Shown(window, 0, 0));

				// The display cycle lays the tabs out from the left; a click on a tab where it lies shows its session and
				// reserves saving the preferences.
				Assert.True(WaitFor(window, () => tabs[0].Frame.X == 2 && tabs[1].Frame.X > tabs[0].Frame.Right && tabs[2].Frame.X > tabs[1].Frame.Right));
				ClickTabAt(window, tabs[0].DesiredSize.Width + 10);
				Assert.Same(b, Shown(window, 0, 0));
				ClickTabAt(window, 10);
				Assert.Same(a, Shown(window, 0, 0));
				Assert.True(WaitFor(window, () => a.StatusInfo.currentStatus == SessionStatus.Running));
				Assert.True(WaitFor(window, () => File.Exists(run.PreferenceFile)));

				// Its close button ends it and the pane shows the session that was shown before.
				ITerminalConnection connection = a.TerminalConnection;
				OnMain(() => {
					CGPoint p = tabs[0].ConvertPointToView(new CGPoint(tabs[0].DesiredSize.Width - 9, 11), null);
					tabs[0].MouseMoved(new NSEvent { LocationInWindow = p });
					tabs[0].MouseDown(new NSEvent { LocationInWindow = p });
				});
				Assert.True(connection.IsClosed);
				Assert.Same(b, Shown(window, 0, 0));
				Assert.Equal(new[] { b, c }, Array.ConvertAll(window.TabList.Subviews, v => ((TabButton)v).Tag));

				// A middle click ends one too; a right click does nothing.
				OnMain(() => window.TabList.Subviews[1].RightMouseDown(new NSEvent()));
				Assert.Equal(2, window.TabList.Subviews.Length);
				OnMain(() => window.TabList.Subviews[1].OtherMouseDown(new NSEvent()));
				Assert.Equal(new[] { b }, Array.ConvertAll(window.TabList.Subviews, v => ((TabButton)v).Tag));
				Assert.Same(b, Shown(window, 0, 0));
			}));
			Assert.DoesNotContain("Selvotia: ", run.Messages);
		}

		[Fact]
		public void DigitAndTabKeysSwitchSessions() {
			ProgramRun run = new ProgramRun();
			Assert.False(Run(run, window => {
				TerminalSession a = OpenSession(window, false), b = OpenSession(window, false), c = OpenSession(window, false);
				Key(window, 0x13, NSEventModifierMask.AlternateKeyMask); // Alt+2
				Assert.Same(b, Shown(window, 0, 0));
				Key(window, 0x12, NSEventModifierMask.CommandKeyMask); // Cmd+1
				Assert.Same(a, Shown(window, 0, 0));
				Key(window, 0x1D, NSEventModifierMask.AlternateKeyMask); // Alt+0: no tab
				Key(window, 0x15, NSEventModifierMask.AlternateKeyMask); // Alt+4: no tab
				Assert.Same(a, Shown(window, 0, 0));
				Key(window, (ushort)NSKey.Tab, NSEventModifierMask.AlternateKeyMask | NSEventModifierMask.ShiftKeyMask);
				Assert.Same(c, Shown(window, 0, 0));
				Key(window, (ushort)NSKey.Tab, NSEventModifierMask.AlternateKeyMask);
				Assert.Same(a, Shown(window, 0, 0));
			}));
			Assert.DoesNotContain("Selvotia: ", run.Messages);
		}

		[Fact]
		public void DraggingATabOntoAnotherPaneMovesTheSession() {
			ProgramRun run = new ProgramRun();
			Assert.False(Run(run, window => {
				TerminalSession a = OpenSession(window, false), b = OpenSession(window, false);
				Click(window.TabList.Subviews[0]);
				Click(window.TabList.Subviews[1]);
				WindowMenuButton(window, "_layoutButton_12");
				Assert.True(WaitFor(window, () => Shown(window, 0, 0) == b));
				Assert.Null(Shown(window, 0, 1));
				OnMain(() => {
					TabButton tab = (TabButton)window.TabList.Subviews[1];
					tab.MouseDown(new NSEvent { LocationInWindow = new CGPoint(250, 610) });
					tab.MouseDragged(new NSEvent { LocationInWindow = new CGPoint(253, 608) }); // under 6 px: no drag yet
					Assert.False(SessionDragging.IsDragging);
					tab.MouseDragged(new NSEvent { LocationInWindow = new CGPoint(260, 600) });
					tab.MouseDragged(new NSEvent { LocationInWindow = new CGPoint(700, 300) });
					tab.MouseUp(new NSEvent { LocationInWindow = new CGPoint(700, 300) });
				});
				Assert.False(SessionDragging.IsDragging);
				Assert.Same(b, Shown(window, 0, 1));
				Assert.Same(a, Shown(window, 0, 0));
				Assert.Equal(new CompartmentPointer(window.SelvotiaWindowNumber, 0, 1), b.UserCompartmentPtr);
			}));
			Assert.DoesNotContain("Selvotia: ", run.Messages);
		}

		[Fact]
		public void LayoutsSplitTheWindowAndAreRestoredWithTheirSessionsAtTheNextStart() {
			ProgramRun run = new ProgramRun();
			TerminalSession a = null;
			Assert.False(Run(run, window => {
				a = OpenSession(window, true);
				TerminalSession b = OpenSession(window, false);
				Assert.True(WaitFor(window, () => a.TerminalConnection != null)); // a connected session goes into the history
				for(int r = 1; r <= 3; r++) {
					for(int c = 1; c <= 3; c++) {
						WindowMenuButton(window, "_layoutButton_" + r + c);
						Assert.Equal(r * c, window.CompartmentList.Count);
						Assert.Equal(new CompartmentPointer(window.SelvotiaWindowNumber, r - 1, c - 1), window.CompartmentList[r * c - 1].CompartmentPointer);
						Assert.True(WaitFor(window, () => Shown(window, 0, 0) == b)); // the session that was shown stays on top
					}
				}
				// The T layouts: Top, Bottom, Right, then Left.
				string[] t = { "Ta 9 00 10 11", "Tb 10 10 00 01", "Td 12 01 00 10", "Tc 11 00 01 11" };
				foreach(string layout in t) {
					string[] v = layout.Split(' ');
					WindowMenuButton(window, "_layoutButton_" + v[0]);
					Assert.Equal(int.Parse(v[1]), window.LocalWindowInfo.currentSplit);
					Assert.Equal(layout.Substring(v[0].Length + v[1].Length + 2), string.Join(" ", window.CompartmentList.Select(c => "" + c.CompartmentPointer.row + c.CompartmentPointer.column)));
					Assert.True(WaitFor(window, () => Shown(window, 0, 0) == b));
				}

				// Session b goes to the lower right pane.
				OnMain(() => GEnv.GlobalCommands.MoveSession(b, window.CompartmentList[2].CompartmentPointer));
				Assert.Same(b, Shown(window, 1, 1));
			}));
			Assert.Contains("\"currentSplit\":11", File.ReadAllText(run.PreferenceFile));

			// Quit saved them: the next start splits the window so and resumes both sessions where they were.
			Assert.False(Run(run, window => {
				Assert.Equal(3, window.CompartmentList.Count);
				Assert.Equal(2, window.TabList.Subviews.Length);
				TerminalSession a2 = Shown(window, 0, 0), b2 = Shown(window, 1, 1);
				Assert.NotNull(a2);
				Assert.NotNull(b2);
				Assert.NotSame(a2, b2);
				Assert.Equal(a.ConnectionParameter.Destination, a2.ConnectionParameter.Destination);
				Assert.Equal(SessionStatus.Standby, a2.StatusInfo.currentStatus);
			}));
			Assert.DoesNotContain("Selvotia: ", run.Messages);
		}

		[Fact]
		public void AConnectedSessionRunsAsItsPaneIsDrawnAndA2x2LayoutTilesThePanes() {
			ProgramRun run = new ProgramRun();
			Assert.False(Run(run, window => {
				TerminalSession a = OpenSession(window, true);
				// The test draws nothing: the program's rendering timer has the pane drawn, which opens the session.
				bool running = false;
				for(int i = 0; i < 300 && !running; i++, Thread.Sleep(50))
					OnMain(() => running = a.StatusInfo.currentStatus == SessionStatus.Running);
				Assert.True(running);

				WindowMenuButton(window, "_layoutButton_22");
				CGRect[] frames = null;
				OnMain(() => frames = window.CompartmentList.Select(c => c.ConvertRectToView(c.Bounds, null)).ToArray());
				Assert.Equal(4, frames.Distinct().Count());
				Assert.All(frames, f => Assert.False(f.IsEmpty));
			}));
			Assert.DoesNotContain("Selvotia: ", run.Messages);
		}

		[Fact]
		public void DisconnectAllAndCloseAllActOnTheWindowsSessions() {
			ProgramRun run = new ProgramRun();
			Assert.False(Run(run, window => {
				WindowMenuButton(window, "_layoutButton_12");
				TerminalSession c = OpenSession(window, false), a = OpenSession(window, true), b = OpenSession(window, true); // a and b are shown
				Assert.True(WaitFor(window, () => a.StatusInfo.currentStatus == SessionStatus.Running && b.StatusInfo.currentStatus == SessionStatus.Running));
				ITerminalConnection ca = a.TerminalConnection, cb = b.TerminalConnection;

				WindowMenuButton(window, "_disconnectAllButton");
				Assert.True(ca.IsClosed && cb.IsClosed);
				Assert.Null(a.TerminalConnection);
				Assert.Equal(3, window.TabList.Subviews.Length);
				Assert.True(WaitFor(window, () => a.StatusInfo.currentStatus == SessionStatus.Standby && b.StatusInfo.currentStatus == SessionStatus.Standby));

				TerminalSession d = OpenSession(window, true);
				Assert.True(WaitFor(window, () => d.StatusInfo.currentStatus == SessionStatus.Running));
				ITerminalConnection cd = d.TerminalConnection;
				WindowMenuButton(window, "_closeAllButton");
				Assert.True(cd.IsClosed);
				Assert.Empty(window.TabList.Subviews);
				Assert.Empty(GEnv.SessionManager.GetSessionListByTabOrder(window.SelvotiaWindowNumber));
				Assert.Null(Shown(window, 0, 0));
				Assert.Null(Shown(window, 0, 1));
			}));
			Assert.DoesNotContain("Selvotia: ", run.Messages);
		}
	}
}
