using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using AppKit;
using CoreGraphics;
using Foundation;
using Granados;
using Selvotia.Core;
using Selvotia.OSX;
using Selvotia.Protocols;
using Selvotia.TerminalEmulator;
using Xunit;
using static Selvotia.Tests.ProgramTestUtil;

namespace Selvotia.Tests {
	// Working in a connected session (issue 11): output, typing, paste, IME window, selection, scrolling, resize,
	// keep-alive and sounds, through the terminal control's events as AppKit delivers them, against the loopback sshd of
	// .ci/sshd.sh. What the server echoes (cat -v, od -c) is read from the session's document.
	[Collection("Program")]
	public class TerminalUseTests {
		// Runs the program and hands the action its first pane; a failure inside still quits it, and is raised after.
		private static void Start(Action<MainWindow, OSXTerminalControl> action, ProgramRun run = null) {
			ForgetWindows();
			Exception error = null;
			run = run ?? new ProgramRun();
			Assert.False(run.Run(window => {
				try {
					action(window, window.CompartmentList[0].TerminalControl);
				}
				catch(Exception e) {
					error = e;
				}
			}));
			if(error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
			Assert.DoesNotContain("Selvotia: ", run.Messages); // no exception reported while drawing or typing
			Assert.DoesNotContain("exception in DrawRect", run.Messages);
		}

		// Waits while the window's display cycle draws the panes, until done.
		private static bool Draw(MainWindow window, Func<bool> done) {
			DateTime end = DateTime.Now.AddSeconds(10);
			while(true) {
				bool r = false;
				OnMain(() => r = done());
				if(r || DateTime.Now > end)
					return r;
				Thread.Sleep(40);
			}
		}

		private static TerminalSession Connect(MainWindow window, TerminalSettings ts = null) {
			TerminalSession s = OpenSession(window, true, ts);
			Assert.True(Draw(window, () => s.StatusInfo.currentStatus == SessionStatus.Running));
			WaitForScreen(window, s, "$ ");
			return s;
		}

		private static string Tail(string text) {
			return text.Substring(Math.Max(0, text.TrimEnd('\n').Length - 600));
		}

		private static void WaitForScreen(MainWindow window, TerminalSession session, string text) {
			Assert.True(Draw(window, () => Screen(session).Contains(text)), "\"" + text + "\" did not reach the session; it shows:\n" + Tail(Screen(session)));
		}

		// Runs a command that reads the terminal; the keys are typed once it runs.
		private static void Run(MainWindow window, TerminalSession s, OSXTerminalControl c, string command) {
			Type(c, "echo RE''ADY; " + command + "\r");
			WaitForScreen(window, s, "\nREADY\n");
			Thread.Sleep(300);
		}

		private static void Key(OSXTerminalControl c, ushort keycode, string chars, NSEventModifierMask modifiers = 0) {
			OnMain(() => c.KeyDown(new NSEvent { Type = NSEventType.KeyDown, KeyCode = keycode, Characters = chars, ModifierFlags = modifiers }));
		}

		private static void Type(OSXTerminalControl c, string text) {
			foreach(char ch in text)
				Key(c, ch == '\r' ? (ushort)NSKey.Return : (ushort)0, ch.ToString());
		}

		// The menu item's action on the application delegate, as the menu sends it; a control's action to its target.
		private static void Action(object target, string selector) {
			foreach(MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)) {
				ActionAttribute a = m.GetCustomAttribute<ActionAttribute>();
				ExportAttribute e = m.GetCustomAttribute<ExportAttribute>();
				if((a != null && a.Selector == selector) || (e != null && e.Selector == selector)) {
					m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { null });
					return;
				}
			}
			Assert.Fail("no action " + selector);
		}

		// The view point (origin lower left) in the middle of the cell at column col, row row of the pane.
		private static CGPoint Cell(OSXTerminalControl c, int col, int row) {
			Size pitch = c.GetRenderProfile().Pitch;
			return new CGPoint(2 + col * pitch.Width + pitch.Width / 2, c.Frame.Height - (2 + row * pitch.Height + pitch.Height / 2));
		}

		private static NSEvent Mouse(OSXTerminalControl c, NSEventType type, CGPoint p) {
			return new NSEvent { Type = type, LocationInWindow = c.ConvertPointToView(p, null) };
		}

		private static void Click(OSXTerminalControl c, CGPoint p) {
			OnMain(() => {
				c.MouseDown(Mouse(c, NSEventType.LeftMouseDown, p));
				c.MouseUp(Mouse(c, NSEventType.LeftMouseUp, p));
			});
		}

		private static int RowOf(TerminalSession s, string text) {
			TerminalDocument doc = s.Terminal.GetDocument();
			lock(doc) {
				for(int i = doc.TopLineNumber; i <= doc.LastLineNumber; i++)
					if(doc.FindLine(i).ToNormalString().StartsWith(text))
						return i - doc.TopLineNumber;
			}
			return -1;
		}

		private static string Snapshot(TerminalSession s) {
			TransientDocument t = s.TransientDocumentList.LastDocument;
			StringBuilder b = new StringBuilder();
			for(int y = 0; y < s.Terminal.GetDocument().TerminalHeight; y++) {
				for(int x = 0; ; x++) {
					TransientDocument.CH ch = t.CharAtOrNull(x, y);
					if(ch == null || ch.value == '\0')
						break;
					b.Append(ch.value);
				}
				b.Append('\n');
			}
			return b.ToString();
		}

		// J25: output reaches the document and the frame the renderer draws, behind the opening effect; the caret follows;
		// once the session ends, the standby image answers the pointer.
		[Fact]
		public void OutputReachesTheSnapshotWithTheCaretAndTheStandbyImageAfterTheEnd() {
			Start((window, c) => {
				TerminalSession s = Connect(window);
				Type(c, "echo MARK$((6*7)); printf 'ab'\r");
				string prompt = "ab" + Setting("user") + "@";
				Assert.True(Draw(window, () => Snapshot(s).Contains("MARK42\n" + prompt)), Snapshot(s));
				TerminalDocument doc = s.Terminal.GetDocument();
				// the caret is taken when the frame is drawn, which may follow the snapshot
				Assert.True(Draw(window, () => c.CommonPart.Viewer.Caret.X == doc.CaretColumn && c.CommonPart.Viewer.Caret.Y == RowOf(s, prompt)));
				Assert.Equal(doc.FindLine(doc.CurrentLineNumber).ToNormalString().Length, c.CommonPart.Viewer.Caret.X);

				Type(c, "exit\r");
				Assert.True(Draw(window, () => s.StatusInfo.currentStatus == SessionStatus.Standby && s.TerminalConnection == null));
				Selvotia.Application.DisconnectedSessionRendering standby = c.CommonPart.DisconnectedSessionRendering;
				OnMain(() => c.MouseMoved(Mouse(c, NSEventType.MouseMoved, new CGPoint(c.Frame.Width / 2, c.Frame.Height / 2))));
				Assert.True(Draw(window, () => standby.LastRenderMouseHover));
				OnMain(() => c.MouseMoved(Mouse(c, NSEventType.MouseMoved, new CGPoint(1, 1))));
				Assert.True(Draw(window, () => !standby.LastRenderMouseHover));
			});
		}

		// J26: keys as AppKit delivers them; cat -v on the server shows the bytes.
		[Fact]
		public void KeysSendTheBytesTheSettingsSay() {
			Start((window, c) => {
				TerminalSession s = Connect(window);
				Run(window, s, c, "cat -v");
				Key(c, 0x7e, "\uF700"); // Up
				Key(c, 0x7b, "\uF702"); // Left
				Key(c, 0x7a, "\uF704"); // F1
				Key(c, 0x60, "\uF708"); // F5
				Key(c, 0x75, "\uF728"); // forward delete
				Key(c, 0x33, "\u007f"); // Backspace
				Key(c, 0x00, "\u0001", NSEventModifierMask.ControlKeyMask); // Ctrl+A
				Key(c, (ushort)NSKey.Return, "\r");
				WaitForScreen(window, s, "^[[A^[[D^[OP^[[15~^[[3~^H^A\n");

				Key(c, 0x08, "\u0003", NSEventModifierMask.ControlKeyMask);
				Assert.True(Draw(window, () => Screen(s).TrimEnd((char)10).EndsWith("$ "))); // the shell again
				Run(window, s, c, "printf '\\033[?1h'; cat -v"); // application cursor keys
				Key(c, 0x7d, "\uF701");
				s.TerminalSettings.LeftAltKey = AltKeyAction.ESC;
				Key(c, 0x07, "x", NSEventModifierMask.AlternateKeyMask);
				s.TerminalSettings.LeftAltKey = AltKeyAction.Meta;
				Key(c, 0x07, "x", NSEventModifierMask.AlternateKeyMask);
				Key(c, (ushort)NSKey.Return, "\r");
				WaitForScreen(window, s, "^[OB^[xM-CM-8\n");
			});
		}

		// Focus reports (?1004): the pane losing and taking the keyboard focus sends ESC [ O and ESC [ I.
		[Fact]
		public void FocusChangesReachTheServerWhenItAsks() {
			Start((window, c) => {
				TerminalSession s = Connect(window);
				OnMain(() => c.ManualFocus());
				Run(window, s, c, "printf '\\033[?1004h'; cat -v");
				OnMain(() => window.MakeFirstResponder(null));
				OnMain(() => c.ManualFocus());
				Key(c, (ushort)NSKey.Return, "\r");
				WaitForScreen(window, s, "^[[O^[[I\n");
			});
		}

		// J27: Edit > Paste sends the clipboard's text without its CRs.
		[Fact]
		public void PasteSendsTheClipboardWithoutCarriageReturns() {
			Start((window, c) => {
				TerminalSession s = Connect(window);
				Run(window, s, c, "od -c");
				OnMain(() => {
					NSPasteboard.GeneralPasteboard.ClearContents();
					NSPasteboard.GeneralPasteboard.SetStringForType("one\r\ntwo\n", NSPasteboard.NSStringType);
				});
				OnMain(() => Action(NSApplication.SharedApplication.Delegate, "_pasteCommand:"));
				Key(c, 0x02, "\u0004", NSEventModifierMask.ControlKeyMask);
				WaitForScreen(window, s, "o   n   e  \\n   t   w   o  \\n\n0000010");
			});
		}

		// J28: Cmd+J opens the IME window near the caret; Send transmits its text in the session's encoding (UTF-8 for a new
		// session), or in the one chosen.
		[Fact]
		public void IMEWindowSendsItsTextInTheChosenEncoding() {
			Start((window, c) => {
				TerminalSession s = Connect(window);
				Run(window, s, c, "od -An -tx1");
				foreach(var (text, encoding) in new[] { ("héllo", -1), ("日本", Array.IndexOf(EncodingUtil.ENCODNG_TYPES, EncodingType.EUC_JP)) }) {
					Key(c, (ushort)NSKey.J, "j", NSEventModifierMask.CommandKeyMask);
					IMEAlternative ime = null;
					OnMain(() => {
						// the windows on the screen (AppKit's NSApplication.Windows)
						var shown = (System.Collections.Generic.List<NSWindow>)typeof(NSWindow).GetField("_onScreen", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
						lock(shown) ime = (IMEAlternative)shown.Find(w => w is IMEAlternative);
					});
					Assert.NotNull(ime);
					Assert.True(ime.IsVisible);
					OnMain(() => {
						Private<NSTextField>(ime, "_textbox").StringValue = text;
						if(encoding >= 0)
							Private<NSComboBox>(ime, "_encodingBox").ChooseItem(encoding);
						Private<NSButton>(ime, "_sendButton").PerformClick(null);
					});
					Assert.False(ime.IsVisible);
				}
				Key(c, 0x02, "\u0004", NSEventModifierMask.ControlKeyMask);
				Key(c, 0x02, "\u0004", NSEventModifierMask.ControlKeyMask);
				WaitForScreen(window, s, " 68 c3 a9 6c 6c 6f c6 fc cb dc\n");
			});
		}

		// J29: in the upper of two panes, click-drag selects characters, a second click a word, a third the line, and output
		// drops the selection; with xterm mouse reporting on, the server gets the clicks.
		[Fact]
		public void MouseSelectsCharactersWordsAndLinesOrReportsToTheServer() {
			Start((window, c) => {
				TerminalSession s = Connect(window);
				OnMain(() => window.WindowButton.MouseDown(new NSEvent()));
				OnMain(() => Private<SelvotiaButton>(WindowMenu.instance, "_layoutButton_21").MouseDown(new NSEvent()));
				Assert.True(Draw(window, () => window.CompartmentList.Count == 2 && (c = window.CompartmentList[0].TerminalControl).CurrentSession == s
					&& s.Terminal.GetDocument().TerminalHeight == c.CalcTerminalSize(c.GetRenderProfile()).Height));
				Assert.True(c.ConvertPointToView(new CGPoint(0, 0), null).Y > 0);
				Type(c, "seq 1 40; echo 'alpha beta gamma'\r");
				WaitForScreen(window, s, "alpha beta gamma\n");
				int row = RowOf(s, "alpha");
				TerminalDocument doc = s.Terminal.GetDocument();
				Assert.InRange(row, 1, doc.TerminalHeight - 1);
				TextSelection sel = c.CommonPart.Viewer.TextSelection;
				OnMain(() => {
					c.MouseDown(Mouse(c, NSEventType.LeftMouseDown, Cell(c, 1, row)));
					c.MouseDragged(Mouse(c, NSEventType.LeftMouseDragged, Cell(c, 4, row)));
					c.MouseUp(Mouse(c, NSEventType.LeftMouseUp, Cell(c, 4, row)));
				});
				Assert.Equal("lph", sel.GetSelectedText(TextFormatOption.Default));
				Click(c, Cell(c, 7, row));
				Click(c, Cell(c, 7, row));
				Assert.Equal("beta", sel.GetSelectedText(TextFormatOption.Default));
				Click(c, Cell(c, 7, row));
				Assert.StartsWith("alpha beta gamma", sel.GetSelectedText(TextFormatOption.Default));
				// dragged above the pane, the view scrolls back with the selection
				int top = doc.TopLineNumber;
				CGPoint above = new CGPoint(5, c.Frame.Height + 3 * c.GetRenderProfile().Pitch.Height);
				OnMain(() => {
					c.MouseDown(Mouse(c, NSEventType.LeftMouseDown, Cell(c, 5, row)));
					c.MouseDragged(Mouse(c, NSEventType.LeftMouseDragged, above));
					c.MouseUp(Mouse(c, NSEventType.LeftMouseUp, above));
				});
				Assert.True(doc.TopLineNumber < top);
				Assert.Equal(doc.FindLine(doc.TopLineNumber).ToNormalString(), Snapshot(s).Split('\n')[0]);
				Assert.EndsWith("alpha", sel.GetSelectedText(TextFormatOption.Default));
				Type(c, "x");
				Assert.True(Draw(window, () => sel.IsEmpty));

				Key(c, 0x33, "\u007f"); // Backspace
				Run(window, s, c, "printf '\\033[?1000h'; od -An -tx1");
				Click(c, Cell(c, 2, 3));
				Key(c, 0x02, "\u0004", NSEventModifierMask.ControlKeyMask);
				Key(c, 0x02, "\u0004", NSEventModifierMask.ControlKeyMask);
				WaitForScreen(window, s, " 1b 5b 4d 20 23 24 1b 5b 4d 23 23 24\n");
			});
		}

		// J31: the wheel and the scroll bar move the view back; in application mode the wheel sends arrow keys.
		[Fact]
		public void WheelAndScrollBarScrollBackAndTheWheelSendsArrowsInApplicationMode() {
			Start((window, c) => {
				TerminalSession s = Connect(window);
				Type(c, "seq 1 300\r");
				WaitForScreen(window, s, "300\n");
				Assert.True(Draw(window, () => c.VScrollBar.Enabled));
				TerminalDocument doc = s.Terminal.GetDocument();
				int bottom = doc.TopLineNumber;
				OnMain(() => c.ScrollWheel(new NSEvent { Type = NSEventType.ScrollWheel, DeltaY = 1 }));
				Assert.Equal(bottom - 10 * GEnv.Platform.Preferences.Terminal.WheelAmount, doc.TopLineNumber); // DeltaY 1: 10 steps of the wheel amount
				Assert.Equal(doc.TopLineNumber - doc.FirstLineNumber, s.Terminal.ScrollBarValues.Value);
				Assert.Equal(doc.FindLine(doc.TopLineNumber).ToNormalString(), Snapshot(s).Split('\n')[0]);

				OnMain(() => {
					c.VScrollBar.DoubleValue = 0; // the knob dragged to the top
					Action(c.VScrollBar.Target, c.VScrollBar.Action.Name);
				});
				Assert.Equal(doc.FirstLineNumber, doc.TopLineNumber);
				Assert.Equal(doc.FindLine(doc.FirstLineNumber).ToNormalString(), Snapshot(s).Split('\n')[0]);
				// a selection dragged 3 rows below the pane scrolls the view on just until its end is the last row
				int rows = (int)Math.Floor(c.Frame.Height / c.GetRenderProfile().Pitch.Height);
				CGPoint below = new CGPoint(c.Frame.Width - 3, -3 * c.GetRenderProfile().Pitch.Height);
				OnMain(() => {
					c.MouseDown(Mouse(c, NSEventType.LeftMouseDown, Cell(c, 0, 0)));
					c.MouseDragged(Mouse(c, NSEventType.LeftMouseDragged, below));
					c.MouseUp(Mouse(c, NSEventType.LeftMouseUp, below));
				});
				string[] selected = c.CommonPart.Viewer.TextSelection.GetSelectedText(TextFormatOption.Default).TrimEnd('\n').Split('\n');
				Assert.Equal(selected[selected.Length - 1], doc.FindLine(doc.TopLineNumber + rows - 1).ToNormalString().TrimEnd());

				Type(c, "printf '\\033[?1049h'; cat -v\r");
				Assert.True(Draw(window, () => s.Terminal.TerminalMode == TerminalMode.Application));
				Thread.Sleep(300);
				OnMain(() => c.ScrollWheel(new NSEvent { Type = NSEventType.ScrollWheel, DeltaY = -1 }));
				Key(c, (ushort)NSKey.Return, "\r");
				string down = "";
				for(int i = 0; i < GEnv.Platform.Preferences.Terminal.WheelAmount; i++)
					down += "^[[B";
				WaitForScreen(window, s, down + "\n");
			});
		}

		// J33: a larger window gives the pane more rows and columns, and the server learns them.
		[Fact]
		public void ResizingTheWindowSendsTheNewSize() {
			Start((window, c) => {
				TerminalSession s = Connect(window);
				TerminalDocument doc = s.Terminal.GetDocument();
				int w = doc.TerminalWidth, h = doc.TerminalHeight;
				OnMain(() => {
					window.SetFrame(new CGRect(window.Frame.X, window.Frame.Y, window.Frame.Width + 200, window.Frame.Height + 150), true);
					window.CompartmentList[0].Layout(); // the window's layout pass
					NSNotificationCenter.DefaultCenter.PostNotification(NSNotification.FromName(NSView.GlobalFrameChangedNotification, c));
				});
				Assert.True(doc.TerminalWidth > w && doc.TerminalHeight > h);
				Assert.Equal(c.VScrollBar.Frame.X, c.Frame.Right); // the pane ends where its scroll bar begins
				Type(c, "stty size\r");
				WaitForScreen(window, s, doc.TerminalHeight + " " + doc.TerminalWidth + "\n");
			});
		}

		// J34: with the SSH preference's keep-alive interval at 1 s, the idle session sends keep-alive data each second, and
		// the connection stays up.
		[Fact]
		public void IdleSessionSendsKeepAlive() {
			ProgramRun run = new ProgramRun();
			Start((window, c) => { }, run);
			File.WriteAllText(run.PreferenceFile, File.ReadAllText(run.PreferenceFile).Replace("\"KeepAliveInterval\":120", "\"KeepAliveInterval\":1"));
			Start((window, c) => {
				TerminalSession s = Connect(window);
				DateTime before = s.TerminalUserInput.LastUserInputTime;
				Thread.Sleep(2500);
				Assert.True(s.TerminalUserInput.LastUserInputTime > before.AddSeconds(1));
				Type(c, "echo ALIVE$((1+1))\r");
				WaitForScreen(window, s, "ALIVE2");
			}, run);
		}

		// J49: the connect sound plays when the connection completes, the bell sound on BEL, through the sound service.
		[Fact]
		public void ConnectAndBellSoundsPlay() {
			Start((window, c) => {
				TerminalSettings ts = new TerminalSettings();
				ts.ConnectSound = "res:bell1";
				ts.BellSound = "res:bell2";
				object os = GEnv.Platform.OS;
				TerminalSession s = Connect(window, ts);
				NSObject connect = Private<NSObject>(os, "_player");
				Assert.NotNull(connect);
				Type(c, "printf '\\a'\r");
				Assert.True(Draw(window, () => Private<NSObject>(os, "_player") != connect));
			});
		}

	}
}
