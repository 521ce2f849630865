using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using AppKit;
using Foundation;
using Selvotia.Core;
using Selvotia.OSX;
using Selvotia.Protocols;
using Selvotia.ShellAssist;
using Selvotia.TerminalEmulator;
using Xunit;
using static Selvotia.Tests.ProgramTestUtil;

namespace Selvotia.Tests {
	// Shell assist (issue 14) in an SSH session to the loopback sshd of .ci/sshd.sh: commands typed at the prompt and sent
	// with Return are learned; typing at the prompt offers the matching ones, inline and on the Touch Bar, where a tap sends one.
	[Collection("Program")]
	public class AssistTests {
		private static string CaretLine(TerminalSession session) {
			TerminalDocument doc = session.Terminal.GetDocument();
			lock (doc)
				return doc.CurrentLine.ToNormalString();
		}

		// The user's keys in the focused pane, as the terminal control gets them: characters, then Return.
		private static void Keys(MainWindow window, string text) {
			OnMain(() => window.CompartmentList[0].TerminalControl.KeyDown(new NSEvent { KeyCode = 0, Characters = text }));
		}

		private static void Return(MainWindow window) {
			OnMain(() => window.CompartmentList[0].TerminalControl.KeyDown(new NSEvent { KeyCode = (ushort)NSKey.Return, Characters = "\r" }));
		}

		// Runs the program with an SSH session that has reached its prompt; a failure inside still quits it, and is raised after.
		private static void WithSession(Action<MainWindow, TerminalSession> action) {
			Exception error = null;
			ProgramRun run = new ProgramRun();
			run.Run(window => {
				try {
					TerminalSession session = OpenSession(window, true);
					WaitUntilRunning(window, session);
					WaitFor(() => Screen(session).Contains("$ "), "no prompt:\n" + Screen(session));
					action(window, session);
				}
				catch (Exception e) {
					error = e;
				}
			});
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
			Assert.DoesNotContain("Selvotia: ", run.Messages);
		}

		// The command typed at the prompt, echoed by the shell, and sent with Return; then the next prompt.
		private static void RunCommand(MainWindow window, TerminalSession session, string command, string output) {
			string prompt = CaretLine(session);
			Keys(window, command);
			WaitFor(() => CaretLine(session) == prompt + command, "the command is not echoed:\n" + Screen(session));
			Return(window);
			WaitFor(() => Screen(session).Contains("\n" + output + "\n") && CaretLine(session) == prompt, "the command did not run:\n" + Screen(session));
		}

		private static string Texts(List<AssistCandidate> candidates) {
			return String.Join("|", candidates.ConvertAll(c => c.text + "/" + c.inputLen));
		}

		// J47: Return learns the commands; the first letters typed at the prompt offer the matching ones, most recent first, under
		// the caret (there is no Touch Bar); a bare prompt clears them.
		[Fact]
		public void CommandsAreLearnedOnReturnAndOfferedAtThePrompt() {
			WithSession((window, session) => {
				RunCommand(window, session, "echo first", "first");
				RunCommand(window, session, "echo second", "second");
				RunCommand(window, session, "expr 6 \\* 7", "42");
				Assert.NotNull(session.CommandWordTree.Find(new string[] { "echo", "first" }) as WordTreeTerminator);
				Assert.Equal(3, session.CommandWordTree.TimeTagCount);

				string prompt = CaretLine(session);
				Keys(window, "echo ");
				WaitFor(() => Texts(session.TouchBarCandidates) == "second/0|first/0", "offered: " + Texts(session.TouchBarCandidates));
				TransientDocument shown = session.TransientDocumentList.LastDocument;
				Assert.Equal(PromptRecogState.CommandInput, shown.PromptRecognition.State);
				Assert.NotNull(shown.CommandCandidates);
				Assert.True(session.ShellAssistSpaceRequired(window.CompartmentList[0].TerminalControl.Bounds.Height));
				OnMain(() => window.CompartmentList[0].TerminalControl.DrawRect(window.CompartmentList[0].TerminalControl.Bounds));

				Keys(window, "\u0015"); // ^U: the line is erased
				WaitFor(() => CaretLine(session) == prompt && session.TouchBarCandidates.Count == 0, "still offered: " + Texts(session.TouchBarCandidates));
			});
		}

		// J48: the Touch Bar the system asks the window for holds the offered commands; a tap sends the rest of one, and Return
		// runs it.
		[Fact]
		public void TouchBarShowsTheCandidatesAndATapSendsOne() {
			WithSession((window, session) => {
				MainWindowController controller = (MainWindowController)window.WindowController;
				try {
					// the system asks the window for its bar when it needs one, and again after the window drops it
					OnMain(() => controller.SetTouchBar(controller.MakeTouchBar()));
					Assert.Empty(controller.TouchBar.DefaultItemIdentifiers);
					RunCommand(window, session, "echo touched", "touched");
					Keys(window, "ec");
					WaitFor(() => Texts(session.TouchBarCandidates) == "echo/2|echo touched/2", "offered: " + Texts(session.TouchBarCandidates));
					WaitFor(() => controller.TouchBar == null, "the bar was not dropped for the new candidates");
					NSTouchBar bar = null;
					OnMain(() => bar = controller.MakeTouchBar());
					Assert.Equal(2, bar.DefaultItemIdentifiers.Length);
					NSButton tapped = null;
					OnMain(() => {
						NSCustomTouchBarItem item = (NSCustomTouchBarItem)((ShellAssistTouchBar)bar.Delegate).MakeItem(bar, bar.DefaultItemIdentifiers[1]);
						tapped = (NSButton)item.View;
						tapped.PerformClick(null);
					});
					Assert.Equal("echo touched", tapped.Title);
					WaitFor(() => CaretLine(session).EndsWith("$ echo touched "), "the tap did not send the command:\n" + Screen(session));
					Return(window);
					WaitFor(() => Screen(session).Contains("touched\n") && Screen(session).Split("\ntouched\n").Length == 3, "the command did not run:\n" + Screen(session));
				}
				finally {
					SelvotiaRuntimeOpts.TouchBarAvailable = false;
				}
			});
		}

		private static DateTime At(int minute) {
			return new DateTime(2026, 12, 18, 10, minute, 0);
		}

		// The word tree of the learned commands: a saved tree reads back with its terminators and their times, in both forms;
		// a command that begins a longer one is learned too; the time order is searched newest first.
		[Fact]
		public void WordTreeKeepsCommandsAndTheirTimes() {
			WordTree tree = new WordTree();
			((WordTreeTerminator)tree.FindOrUpdate(new string[] { "ls" })).MarkTime(At(1));
			((WordTreeTerminator)tree.FindOrUpdate(new string[] { "ls", "-l" })).MarkTime(At(2));
			((WordTreeTerminator)tree.FindOrUpdate(new string[] { "ls" })).MarkTime(At(3));
			foreach (SerializeMode mode in new SerializeMode[] { SerializeMode.Compact, SerializeMode.Text }) {
				System.IO.StringWriter saved = new System.IO.StringWriter();
				tree.Serialize(saved, mode);
				WordTree loaded = WordTree.Deserialize(new System.IO.StringReader(saved.ToString()), mode);
				Assert.Equal(new DateTime[] { At(1), At(3) }, ((WordTreeTerminator)loaded.Find(new string[] { "ls" })).TimeList);
				Assert.Equal(new DateTime[] { At(2) }, ((WordTreeTerminator)loaded.Find(new string[] { "ls", "-l" })).TimeList);
				Assert.Equal(new List<string> { "ls" }, loaded.Root.ChildWords());
				Assert.Equal(3, loaded.TimeTagCount);
				System.IO.StringWriter again = new System.IO.StringWriter();
				loaded.Serialize(again, mode);
				Assert.Equal(saved.ToString(), again.ToString());
			}

			// "git" after "git status": both are learned, each with its time
			((WordTreeTerminator)tree.FindOrUpdate(new string[] { "git", "status" })).MarkTime(At(4));
			WordTreeTerminator git = tree.FindOrUpdate(new string[] { "git" }) as WordTreeTerminator;
			Assert.NotNull(git);
			git.MarkTime(At(5));
			Assert.Equal(new DateTime[] { At(4) }, ((WordTreeTerminator)tree.Find(new string[] { "git", "status" })).TimeList);
			tree.ConstructTimeTagArray();
			Assert.Equal(5, tree.TimeTagCount);
			for (int i = 0; i < 5; i++)
				Assert.Equal(i, tree.SearchByTime(At(5 - i)));
		}

		// Offered commands: the most recently used first, a command counting the uses of the longer ones it begins; a tree
		// built of plain words (no times) offers its words.
		[Fact]
		public void WordTreeOffersTheLatestUsedFirst() {
			WordTree tree = new WordTree();
			((WordTreeTerminator)tree.FindOrUpdate(new string[] { "ls" })).MarkTime(At(1));
			((WordTreeTerminator)tree.FindOrUpdate(new string[] { "lsof" })).MarkTime(At(2));
			((WordTreeTerminator)tree.FindOrUpdate(new string[] { "ls", "-l" })).MarkTime(At(3));
			Assert.Equal("ls/1|lsof/1", Texts(tree.SelectWordTreeList(80, new string[] { "l" })));

			WordTree plain = new WordTree();
			new WordTreeNode("-l", new WordTreeNode("ls", plain.Root));
			Assert.Equal("ls/1", Texts(plain.SelectWordTreeList(80, new string[] { "l" })));
		}
	}
}
