/*
 * Drives a TerminalSession with a fake connection and view in place of a real link and window.
 * Connect runs the program's start once, builds the settings, attaches the view and starts the
 * session on a new TestConnection, which stores the session's receiver. Receive pushes bytes
 * through that receiver as single fragments, and each test then reads the screen, caret and
 * snapshots from the session's document. TakeSent collects what the terminal answered. Each
 * Connect call replaces all three fields, so a test can start several sessions one after another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Selvotia.Protocols;
using Selvotia.TerminalEmulator;
using Xunit;

namespace Selvotia.Tests {
	// The terminal engine as TerminalSession joins it: a connection hands received bytes to the terminal, the
	// document and the snapshot list take them, and what the terminal sends goes back through the connection.
	// They start the program's static state (SelvotiaRoot, GEnv), so they run with the other tests that do.
	[Collection("Program")]
	public class TerminalTests {
		// A connection that keeps the receiver RepeatAsyncRead was given and records what is sent.
		private class TestConnection : ITerminalConnection, ITerminalInput, ITerminalOutput {
			/// <summary>
			/// Set only when InternalStart calls RepeatAsyncRead; Receive before that would throw a
			/// NullReferenceException on this null field.
			/// </summary>
			public IByteDataFragmentHandler Receiver;
			/// <summary>
			/// Bytes from all Transmit calls pile up here until TakeSent empties the list.
			/// </summary>
			public readonly List<byte> Sent = new List<byte>();
			/// <summary>
			/// Hold the size from the last Resize call; the resize test checks Width after
			/// TerminalTransmission.Resize.
			/// </summary>
			public int Width, Height;

			public ConnectionParameter Destination { get { return null; } }
			public ITerminalOutput TerminalOutput { get { return this; } }
			public ITerminalInput TerminalInput { get { return this; } }
			public bool IsClosed { get { return false; } }
			public void Close() { }
			public void RepeatAsyncRead(IByteDataFragmentHandler receiver) { Receiver = receiver; }
			public bool Available { get { return false; } }
			public void Transmit(ByteDataFragment data) { Transmit(data.Buffer, data.Offset, data.Length); }
			/// <summary>
			/// Copies only the requested slice: offset 2 and length 3 of a ten-byte buffer adds
			/// bytes 2, 3 and 4.
			/// </summary>
			public void Transmit(byte[] data, int offset, int length) { Sent.AddRange(data.Skip(offset).Take(length)); }
			public void SendBreak() { }
			public void SendKeepAliveData() { }
			public void AreYouThere() { }
			public void Resize(int width, int height) { Width = width; Height = height; }

			/// <summary>
			/// Each call is one fragment, which is what lets a test split a multi-byte character
			/// across two calls.
			/// </summary>
			public void Receive(params byte[] data) { Receiver.OnReception(new ByteDataFragment(data, 0, data.Length)); }
			public void Receive(string text) { Receive(Encoding.UTF8.GetBytes(text)); }
			/// <summary>
			/// Decodes as UTF-8 and clears the list, so each assertion sees only the replies since
			/// the previous TakeSent.
			/// </summary>
			public string TakeSent() {
				string s = Encoding.UTF8.GetString(Sent.ToArray());
				Sent.Clear();
				return s;
			}
		}

		// The view the session pushes its scroll bar into.
		private class TestView : IPlatformTerminalControl {
			/// <summary>
			/// A test can set this to null before receiving, so that a non-null value proves the
			/// session pushed new scroll bar values.
			/// </summary>
			public ScrollBarValues LastScrollBar;
			public Size RenderSize { get { return new Size(800, 600); } }
			public bool Selvotia_IsFocused { get { return true; } }
			public void SetScrollBarStatus(ScrollBarValues values) { LastScrollBar = values; }
			public TerminalSession CurrentSession { get; private set; }
			public void AttachSession(TerminalSession session) { CurrentSession = session; }
			public TerminalSession DetachSession() { TerminalSession s = CurrentSession; CurrentSession = null; return s; }
			public void ApplyRenderProfile(RenderProfile rp) { }
			public double ActualWidth { get { return 800; } }
			public double ActualHeight { get { return 600; } }
			public void ManualFocus() { }
			public void DataArrived() { }
		}

		/// <summary>
		/// The lock and flag make Init run once per process, however many tests call StartProgram.
		/// </summary>
		private static readonly object _startLock = new object();
		private static bool _started;

		// The program's own start (platform and preferences), in a home of its own: a first launch.
		private static void StartProgram() {
			lock (_startLock) {
				if (_started)
					return;
				string home = Path.Combine(Path.GetTempPath(), "selvotia-terminal-" + Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(home);
				// Set before Init runs, pointing the program at a fresh, empty directory.
				Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
				Selvotia.OSX.SelvotiaRoot.Init();
				_started = true;
			}
		}

		private TestConnection _connection;
		private TestView _view;
		private TerminalSession _session;

		/// <summary>
		/// Looked up through the current session each time, so after another Connect it gives the
		/// new session's document.
		/// </summary>
		private TerminalDocument Document { get { return _session.Terminal.GetDocument(); } }

		private void Connect(int width, int height, Action<TerminalSettings> settings = null) {
			StartProgram();
			TerminalSettings ts = new TerminalSettings();
			ts.Encoding = EncodingType.UTF8_Latin;
			ts.EnableShellAssist = false;
			// The callback runs after the defaults, so it can override them, as the LocalEcho and
			// LogType tests do.
			if (settings != null)
				settings(ts);
			TelnetLoginParameter param = new TelnetLoginParameter("127.0.0.1", 23);
			param.SetTerminalSize(width, height);
			_session = new TerminalSession(param, ts);
			_view = new TestView();
			// The view is attached before any bytes arrive, so the scroll bar updates from the
			// first batch reach TestView.
			_session.InternalAttachView(_view);
			_connection = new TestConnection();
			// The session's connection is the TestConnection itself, so nothing is dialled at the
			// telnet address.
			_session.InternalStart(_connection, DateTime.Now);
		}

		private string Row(int row) {
			// Cleared rows come back as "" and erased tails are dropped, as the assertions below
			// expect.
			return Document.ScreenLine(row).ToNormalString();
		}

		[Fact]
		public void RemoteOutputReachesTheDocument() {
			Connect(20, 5);
			_view.LastScrollBar = null;
			_connection.Receive("hello\r\nworld");

			Assert.Equal("hello", Row(0));
			Assert.Equal("world", Row(1));
			Assert.Equal(1, Document.CaretRow);
			// After "\r\n" the caret is at row 1, column 0; the five letters of "world" move it to
			// column 5.
			Assert.Equal(5, Document.CaretColumn);
			// the batch reached the views as one snapshot, with its line feed counted, and the scroll bar was updated
			Assert.Equal(1, _session.TransientDocumentList.Count);
			Assert.Equal(1, _session.TransientDocumentList.LastDocument.UpdateNote.LineFeedCount);
			Assert.Same(_session.Terminal.ScrollBarValues, _view.LastScrollBar);
		}

		[Fact]
		public void CursorAddressingAndErase() {
			Connect(20, 5);
			_connection.Receive("abcdef\r\nghijkl\r\nmnopqr");
			// Traced: ESC[2;3H then X gives "ghXjkl"; ESC[1;4H and ESC[K cut row 0 to "abc";
			// ESC[3;3H and ESC[1K blank columns 0 to 2; ESC[C moves to column 3; ESC[2P deletes
			// "pq", pulling "r" to column 3, where Y overwrites it, giving "   Y".
			_connection.Receive("\u001b[2;3HX\u001b[1;4H\u001b[K\u001b[3;3H\u001b[1K\u001b[C\u001b[2PY");

			Assert.Equal("abc", Row(0));
			Assert.Equal("ghXjkl", Row(1));
			Assert.Equal("   Y", Row(2));
			Assert.False(_session.TransientDocumentList.LastDocument.UpdateNote.ContainsClearScreen);

			_connection.Receive("\u001b[2J");
			Assert.True(_session.TransientDocumentList.LastDocument.UpdateNote.ContainsClearScreen);
			Assert.All(Enumerable.Range(0, 5), r => Assert.Equal("", Row(r)));
			// ESC[2J clears without moving the caret, which stays where Y left it.
			Assert.Equal(2, Document.CaretRow);
			Assert.Equal(4, Document.CaretColumn);
		}

		[Fact]
		public void LineFeedScrollsOnlyTheScrollingRegion() {
			Connect(10, 6);
			_connection.Receive("1\r\n2\r\n3\r\n4\r\n5\r\n6");
			_connection.Receive("\u001b[2;4r");
			Assert.Equal(0, Document.CaretRow); // DECSTBM homes the caret
			// Row 3 is the region's bottom. Each line feed scrolls rows 1 to 3 only: "2,3,4"
			// becomes "3,4," and then "4,,". Z lands on row 3, and rows 4 and 5 are untouched.
			_connection.Receive("\u001b[4;1H\n\nZ");

			Assert.Equal(new[] { "1", "4", "", "Z", "5", "6" }, Enumerable.Range(0, 6).Select(Row).ToArray());
			// outside the region a line feed at the bottom still moves the whole screen into the history
			_connection.Receive("\u001b[r\u001b[6;1H\r\n7");
			Assert.Equal(new[] { "4", "", "Z", "5", "6", "7" }, Enumerable.Range(0, 6).Select(Row).ToArray());
			Assert.Equal("1", Document.FindLine(Document.FirstLineNumber).ToNormalString());
		}

		[Fact]
		public void AlternateScreenKeepsTheMainScreen() {
			Connect(20, 4);
			_connection.Receive("$ vi\r\n");
			// ESC[?1049h switches to the alternate screen, and ESC[H with ESC[2J clears it before
			// "editor" is written.
			_connection.Receive("\u001b[?1049h\u001b[H\u001b[2Jeditor");
			Assert.Equal(TerminalMode.Application, _session.Terminal.TerminalMode);
			Assert.True(_session.TransientDocumentList.LastDocument.UpdateNote.ContainsEnterAppMode);
			Assert.Equal("editor", Row(0));

			_connection.Receive("\u001b[?1049l");
			Assert.Equal(TerminalMode.Normal, _session.Terminal.TerminalMode);
			Assert.True(_session.TransientDocumentList.LastDocument.UpdateNote.ContainsExitAppMode);
			// Leaving restores both the main screen's text and its caret, which was at row 1,
			// column 0 after "$ vi\r\n".
			Assert.Equal("$ vi", Row(0));
			Assert.Equal(1, Document.CaretRow);
			Assert.Equal(0, Document.CaretColumn);
		}

		[Fact]
		public void SGRColoursGoIntoTheDecoration() {
			Connect(20, 4);
			// Each group after a 0 starts from default attributes, so B is not bold and D carries
			// nothing.
			_connection.Receive("\u001b[1;4;38;5;196mA\u001b[0;48;2;10;20;30mB\u001b[0;38;5;244;7mC\u001b[0mD");
			GLine line = Document.ScreenLine(0);

			TextDecoration a = line.DecorationAt(0);
			Assert.True(a.Bold && a.Underline);
			Assert.Equal(ColorType.Custom, a.TextColorType);
			Assert.Equal(Color.FromIntRGB(255, 0, 0), a.TextColor);
			TextDecoration b = line.DecorationAt(1);
			Assert.Equal(Color.FromIntRGB(10, 20, 30), b.BackColor);
			Assert.Equal(ColorType.DefaultText, b.TextColorType);
			// reverse: the grey becomes the back colour, the text takes the default back colour
			TextDecoration c = line.DecorationAt(2);
			Assert.Equal(Color.FromIntRGB(128, 128, 128), c.BackColor);
			Assert.Equal(ColorType.DefaultBack, c.TextColorType);
			// A default cell may have no decoration at all or a default one; either passes.
			Assert.True(line.DecorationAt(3) == null || line.DecorationAt(3).IsDefault);
		}

		[Fact]
		public void MultiByteCharacterSplitAcrossFragments() {
			Connect(20, 4);
			byte[] a = Encoding.UTF8.GetBytes("\u3042b");
			_connection.Receive(a[0], a[1]);
			// U+3042 is three UTF-8 bytes, so the first fragment ends mid-character and the
			// terminal must keep the partial bytes for the next fragment.
			_connection.Receive(a[2], a[3]);

			GLine line = Document.ScreenLine(0);
			Assert.Equal("\u3042b", line.ToNormalString());
			Assert.Equal(GLine.WIDECHAR_PAD, line.Text[1]);
			// The wide character takes two cells, with a padding cell at index 1, so 'b' sits in
			// column 2 and the caret ends at column 3.
			Assert.Equal(3, Document.CaretColumn);
		}

		[Fact]
		public void QueriesAreAnsweredThroughTheConnection() {
			Connect(20, 5);
			_connection.Receive("\u001b[3;7H\u001b[6n");
			// The cursor position report uses the same one-based row;column that ESC[3;7H set.
			Assert.Equal("\u001b[3;7R", _connection.TakeSent());
			_connection.Receive("\u001b[5n\u001b[c");
			Assert.Equal("\u001b[0n\u001b[?1;2c", _connection.TakeSent());
		}

		[Fact]
		public void CursorKeysFollowApplicationCursorMode() {
			Connect(20, 5);
			TerminalUserInput input = _session.TerminalUserInput;
			input.ProcessSequenceKey(ModifierKeys.None, Key.Up);
			input.ProcessSequenceKey(ModifierKeys.Control, Key.Left);
			// In normal cursor mode Up is ESC[A, and Ctrl adds the modifier parameter 5, giving
			// ESC[1;5D.
			Assert.Equal("\u001b[A\u001b[1;5D", _connection.TakeSent());

			_connection.Receive("\u001b[?1h");
			input.ProcessSequenceKey(ModifierKeys.None, Key.Up);
			input.ProcessSequenceKey(ModifierKeys.None, Key.Back);
			input.ProcessSequenceKey(ModifierKeys.None, Key.F5);
			// After ESC[?1h only Up switches to the ESC O form; Back and F5 keep their CSI
			// sequences.
			Assert.Equal("\u001bOA\u001b[3~\u001b[15~", _connection.TakeSent());
		}

		[Fact]
		public void ResizeKeepsTheScreenAndTellsTheConnection() {
			Connect(20, 5);
			_connection.Receive("one\r\ntwo\r\nthree");
			// what the view does on a window resize
			Document.Resize(10, 3);
			// The three calls run in the view's resize order: document, terminal reset, then the
			// transmission, which reaches the connection's Resize.
			_session.Terminal.Reset();
			_session.TerminalTransmission.Resize(10, 3);

			Assert.Equal(new[] { "one", "two", "three" }, Enumerable.Range(0, 3).Select(Row).ToArray());
			Assert.Equal(10, _connection.Width);
			_connection.Receive("\r\n\u001b[Hx\tyz");
			// "\r\n" at the bottom of the 3-row screen scrolls "one" away. x overwrites the t of
			// "two", and the tab jumps from column 3 to column 8, where "yz" fills the last two
			// columns.
			Assert.Equal("xwo     yz", Row(0));
		}

		[Fact]
		public void LocalEchoShowsWhatIsTyped() {
			Connect(20, 5, ts => ts.LocalEcho = true);
			_session.TerminalUserInput.SendCharArray("ls");
			Assert.Equal("ls", _connection.TakeSent());
			// With LocalEcho the typed text is both sent and written to the document.
			Assert.Equal("ls", Row(0));
		}

		[Fact]
		public void TextAndXmlLogsHoldThePrintedTextAndAMissingLogFolderOnlyWarns() {
			string dir = Path.Combine(Path.GetTempPath(), "selvotia-terminal-log-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			StartProgram();
			// Preferences are the process-wide static ones, so this directory applies to every
			// session opened after it.
			GEnv.Platform.Preferences.Terminal.LogDirectory = dir;
			Connect(20, 5, ts => ts.LogType = LogType.Char);
			_connection.Receive("\u001b[1mbold\u001b[0m\r\nnext");
			_session.InternalDisconnect();

			string log = File.ReadAllText(Directory.GetFiles(dir, "*.log").Single());
			// The char log holds only printed text, without the SGR sequences. A leading byte
			// order mark is trimmed before comparing.
			Assert.Equal("bold\r\nnext", log.TrimStart('\uFEFF'));

			Connect(20, 5, ts => ts.LogType = LogType.XML);
			_connection.Receive("a<b & c>d");
			_session.InternalDisconnect();
			// The XML log writes <, & and > as hexadecimal character references.
			Assert.Contains("/>a&#x3C;b &#x26; c&#x3E;d</log>", File.ReadAllText(Directory.GetFiles(dir, "*.xml").Single()));

			// A directory that does not exist: the session still shows the text, which is all that
			// is checked.
			GEnv.Platform.Preferences.Terminal.LogDirectory = Path.Combine(dir, "gone");
			try {
				Connect(20, 5, ts => ts.LogType = LogType.XML);
				_connection.Receive("text");
				Assert.Equal("text", Row(0));
			}
			finally {
				// Restored in finally so later tests sharing the preferences get the working
				// directory back.
				GEnv.Platform.Preferences.Terminal.LogDirectory = dir;
			}
		}

		[Fact]
		public void DisconnectAndServerCloseResetTheSession() {
			Connect(20, 3);
			_connection.Receive("1\r\n2\r\n3\r\n4");
			// Four lines on a 3-row screen push one into the history, which enables the scroll
			// bar; disconnecting pushes disabled values to the view.
			Assert.True(_session.Terminal.ScrollBarValues.Enabled);
			_session.InternalDisconnect();
			Assert.False(_view.LastScrollBar.Enabled);

			// a session in a tab that is not shown
			Connect(20, 3);
			_session.InternalDetachView(_view);
			_session.InternalDisconnect();
			// Even with no view attached, disconnecting clears the connection.
			Assert.Null(_session.TerminalConnection);

			// the server closes a session that has no open/close effect
			Connect(20, 3);
			_session.SetRenderProfile(GEnv.DefaultRenderProfile);
			_session.Terminal.OnNormalTermination();
			Assert.Null(_session.TerminalConnection);
		}

		[Fact]
		public void ARowThatMovedUpAfterAClearScreenComesFromItsOldRow() {
			Connect(20, 5);
			_connection.Receive("a\r\nb\r\nc");
			System.Threading.Thread.Sleep(50);
			_connection.Receive("\u001b[2J\u001b[Hb\r\nc");

			TransientDocument doc = _session.TransientDocumentList.LastDocument;
			Assert.NotNull(doc.ComparedTarget);
			// After the clear, row 0's "b" is traced to its old row 1 and row 1's "c" to its old
			// row 2, as compared with the previous snapshot.
			Assert.Equal(1, doc.CharAtOrNull(0, 0).sourceY);
			Assert.Equal(2, doc.CharAtOrNull(0, 1).sourceY);
		}
	}
}
