/*
 * Drives TerminalDocument directly, writing characters through PutChar and moving the caret by
 * hand, then compares the visible rows joined by '|'. The tests cover selection by character, word
 * and line through a viewer's TextSelection, wrapping, resizing, scrolling regions, the history
 * limit, wide characters, the alternate screen, and erasing.
 */
using Selvotia.Core;
using Selvotia.TerminalEmulator;
using Xunit;

namespace Selvotia.Tests {
	public class TerminalDocumentTests {
		private static TerminalDocument NewDocument(int width, int height) {
			return new TerminalDocument(null, width, height);
		}

		private static void Write(TerminalDocument doc, string text) {
			foreach (char ch in text)
				doc.PutChar(ch, TextDecoration.ClonedDefault(), true);
		}

		// 各行に文字列を書き、最後の行にキャレットを残す
		private static void WriteLines(TerminalDocument doc, params string[] lines) {
			// LineFeed only moves down, so the column is reset before each following line.
			for (int i = 0; i < lines.Length; i++) {
				if (i > 0) {
					doc.LineFeed();
					doc.CaretColumn = 0;
				}
				Write(doc, lines[i]);
			}
		}

		/// <summary>
		/// Empty rows come out as empty strings, so "A|B|" means the third row is blank.
		/// </summary>
		private static string Screen(TerminalDocument doc) {
			string[] rows = new string[doc.TerminalHeight];
			for (int r = 0; r < doc.TerminalHeight; r++)
				rows[r] = doc.ScreenLine(r).ToNormalString();
			return string.Join("|", rows);
		}

		/// <summary>
		/// The selection is taken from a viewer showing the document rather than built on its own.
		/// </summary>
		private static TextSelection NewSelection(TerminalDocument doc) {
			CharacterDocumentViewer viewer = new CharacterDocumentViewer(null);
			viewer.SetContent(doc);
			return viewer.TextSelection;
		}

		[Fact]
		public void WordAndLineSelectionGiveTheirText() {
			TerminalDocument doc = NewDocument(20, 3);
			WriteLines(doc, "ls -l my_dir", "日本語 abc");
			TextSelection sel = NewSelection(doc);
			GLine line = doc.FindLine(doc.FirstLineNumber);

			// A second click at the same pixel comes after Clear, which must keep the pivot.
			sel.StartSelection(line, 7, RangeType.Char, 30, 40);
			// A character selection without a drag stays empty.
			sel.FixSelection();
			Assert.True(sel.IsEmpty);
			sel.Clear();
			Assert.Equal(30, sel.StartX);
			Assert.Equal(RangeType.Char, sel.PivotType);

			sel.StartSelection(line, 7, RangeType.Word, 30, 40);
			sel.FixSelection();
			Assert.Equal(SelectionState.Fixed, sel.State);
			// Column 7 falls in "my_dir", which covers columns 6 to 11. Column 5 is the space and
			// column 12 lies past the word.
			Assert.Equal("my_dir", sel.GetSelectedText(TextFormatOption.Default));
			Assert.True(sel.Contains(line.ID, 6));
			Assert.False(sel.Contains(line.ID, 5));
			Assert.False(sel.Contains(line.ID, 12));

			sel.Clear();
			sel.StartSelection(line, 4, RangeType.Line, 30, 40);
			sel.FixSelection();
			// A line selection ends with the newline.
			Assert.Equal("ls -l my_dir\n", sel.GetSelectedText(TextFormatOption.Default));

			// Non-ASCII characters form a word of their own, the right halves included.
			GLine second = line.NextLine;
			sel.Clear();
			sel.StartSelection(second, 3, RangeType.Word, 0, 0);
			sel.FixSelection();
			// Column 3 is the right half of 本. The word still covers columns 0 to 5.
			Assert.Equal("日本語", sel.GetSelectedText(TextFormatOption.Default));

			// Dragging from a word upward widens to the start of the word reached.
			sel.Clear();
			sel.StartSelection(second, 8, RangeType.Word, 0, 0);
			// The selection starts in "abc" (column 8) and is dragged to column 3, which is in
			// "-l". It widens from the start of "-l" to the end of "abc".
			sel.ExpandTo(line, 3, RangeType.Word);
			sel.FixSelection();
			Assert.Equal("-l my_dir\n日本語 abc", sel.GetSelectedText(TextFormatOption.Default));
		}

		[Fact]
		public void WrappedLineIsSelectedAsOneLine() {
			// Width 10 and 15 characters: ten fill row 0, which is marked Continue, and five go to
			// row 1, leaving the caret at (1,5).
			TerminalDocument doc = NewDocument(10, 3);
			Write(doc, "0123456789abcde");
			Assert.Equal(EOLType.Continue, doc.FindLine(0).EOLType);
			Assert.Equal(1, doc.CaretRow);
			Assert.Equal(5, doc.CaretColumn);

			TextSelection sel = NewSelection(doc);
			sel.StartSelection(doc.FindLine(0), 0, RangeType.Char, 0, 0);
			sel.ExpandTo(doc.FindLine(1), 5, RangeType.Char);
			sel.FixSelection();
			// Across the wrap the text is joined with no newline.
			Assert.Equal("0123456789abcde", sel.GetSelectedText(TextFormatOption.Default));
		}

		[Fact]
		public void ResizeKeepsTheScreen() {
			TerminalDocument doc = NewDocument(10, 5);
			WriteLines(doc, "L0", "L1", "L2", "L3", "L4");
			// All five rows are full, so shrinking to 3 pushes L0 and L1 into history and keeps
			// the screen's top equal to the view's top.
			doc.Resize(10, 3);
			Assert.Equal("L2|L3|L4", Screen(doc));
			Assert.Equal("L4", doc.CurrentLine.ToNormalString());
			Assert.Equal(doc.ScreenTopLineNumber, doc.TopLineNumber);
			doc.Resize(10, 5);
			// Growing back pulls L0 and L1 from history, and the caret returns to row 4.
			Assert.Equal("L0|L1|L2|L3|L4", Screen(doc));
			Assert.Equal(4, doc.CaretRow);

			// Empty lines below the caret go first when the screen gets lower.
			TerminalDocument doc2 = NewDocument(10, 5);
			WriteLines(doc2, "A", "B");
			// Only two rows hold text, so the blank rows below the caret are dropped instead of
			// pushing A into history. The scrolling region is reset to the new rows 0 to 2.
			doc2.Resize(8, 3);
			Assert.Equal("A|B|", Screen(doc2));
			Assert.Equal(1, doc2.CaretRow);
			Assert.Equal(0, doc2.ScrollingTop);
			Assert.Equal(2, doc2.ScrollingBottom);
		}

		[Fact]
		public void LinesMoveOnlyInsideTheScrollingRegion() {
			TerminalDocument doc = NewDocument(10, 6);
			WriteLines(doc, "A", "B", "C", "D", "E", "F");
			int first = doc.FirstLineNumber;
			// Region rows 1 to 4. Rows 0 and 5 (A and F) must never move.
			doc.SetScrollingRegion(1, 4);
			doc.CaretRow = 2;
			doc.InsertLines(1);
			// The insert at row 2 pushes C and D down, and E falls off the region's bottom at row
			// 4.
			Assert.Equal("A|B||C|D|F", Screen(doc));
			doc.DeleteLines(2);
			// Deleting 2 lines at row 2 removes the blank and C, D moves up, and blanks fill rows
			// 3 and 4.
			Assert.Equal("A|B|D|||F", Screen(doc));

			// A line feed at the bottom of a partial region scrolls it without adding history.
			doc.CaretRow = 4;
			doc.CaretColumn = 0;
			Write(doc, "x");
			doc.LineFeed();
			// B scrolls out of the region and is lost. FirstLineNumber and Size stay the same, so
			// no history is added.
			Assert.Equal("A|D||x||F", Screen(doc));
			Assert.Equal(first, doc.FirstLineNumber);
			Assert.Equal(6, doc.Size);
			// The caret is at row 4, below the region top, so this only moves it to row 3.
			doc.ReverseLineFeed();
			doc.CaretRow = 1;
			// At the region top it scrolls rows 1 to 4 down, dropping the blank that was at row 4.
			doc.ReverseLineFeed();
			Assert.Equal("A||D||x|F", Screen(doc));
		}

		[Fact]
		public void BufferLimitRaisesFirstLineNumber() {
			TerminalDocument doc = NewDocument(10, 4);
			int limit = SelvotiaRuntimeOpts.TerminalBufferSize;
			doc.CaretRow = 3;
			// Rows 0 to 3 already exist with the caret on row 3, and each pass adds one line. The
			// last line is 3 + limit + 10, so keeping limit lines makes the first one 14.
			for (int i = 0; i < limit + 10; i++) {
				doc.CaretColumn = 0;
				Write(doc, i.ToString());
				doc.LineFeed();
			}
			Assert.Equal(limit, doc.Size);
			Assert.Equal(14, doc.FirstLineNumber);
			Assert.Null(doc.FindLine(13));
			Assert.Null(doc.FirstLine.PrevLine);
			Assert.Equal(doc.ScreenTopLineNumber, doc.TopLineNumber);
			// Row 2 holds the last number written. Row 3 is the empty line left by the final
			// LineFeed.
			Assert.Equal((limit + 9).ToString(), doc.ScreenLine(2).ToNormalString());

			// The view left in the history stays there, but not before the first line.
			doc.TopLineNumber = doc.FirstLineNumber;
			doc.LineFeed();
			Assert.Equal(doc.FirstLineNumber, doc.TopLineNumber);
			Assert.Equal(15, doc.FirstLineNumber);
		}

		[Fact]
		public void WideCharactersTakeTwoCells() {
			TerminalDocument doc = NewDocument(5, 2);
			Write(doc, "a日本");
			GLine line = doc.FindLine(0);
			Assert.Equal(new char[] { 'a', '日', '\uFFFF', '本', '\uFFFF' }, line.Text);
			Assert.Equal(5, doc.CaretColumn);
			GWord w = line.FirstWord;
			Assert.Equal(CharGroup.LatinHankaku, w.CharGroup);
			Assert.Equal(1, line.WordNextOffset(w));
			Assert.Equal(CharGroup.CJKZenkaku, w.Next.CharGroup);
			// Word offsets count cells: "a" ends at 1 and the CJK word at 5.
			Assert.Equal(5, line.WordNextOffset(w.Next));

			// Writing over the right half of a wide character blanks its left half.
			doc.CaretColumn = 2;
			// Column 2 is the right half of 日, so writing there blanks column 1.
			Write(doc, "x");
			Assert.Equal("a x本", line.ToNormalString());

			// A wide character that does not fit in the last cell goes to the next line.
			doc.CaretColumn = 4;
			// Only one cell is left at column 4, so 語 wraps. The line is marked Continue and keeps
			// its 4 used cells, and the caret lands after 語 at column 2.
			Write(doc, "語");
			Assert.Equal(EOLType.Continue, line.EOLType);
			Assert.Equal("a x本", line.ToNormalString());
			Assert.Equal("語", doc.FindLine(1).ToNormalString());
			Assert.Equal(2, doc.CaretColumn);
		}

		[Fact]
		public void AlternateScreenGivesTheScreenBack() {
			TerminalDocument doc = NewDocument(10, 3);
			// Four lines on a height of 3 put "one" in history before switching screens.
			WriteLines(doc, "one", "two", "three", "four");
			int size = doc.Size;
			doc.EnterAlternateScreen();
			Assert.Equal("||", Screen(doc));
			Write(doc, "vim");
			doc.LineFeed();
			doc.LineFeed();
			// Line feeds on the alternate screen add no lines to the document.
			Assert.Equal(size, doc.Size);
			doc.ExitAlternateScreen();
			Assert.Equal("two|three|four", Screen(doc));
			Assert.Equal("one", doc.FindLine(doc.FirstLineNumber).ToNormalString());
		}

		[Fact]
		public void EraseKeepsContentEndingAtNul() {
			TerminalDocument doc = NewDocument(10, 2);
			Write(doc, "abcdef");
			doc.CaretColumn = 2;
			// Erasing at column 2 blanks c and d in place. Deleting at column 3 then shifts "ef"
			// left, and inserting at column 1 shifts the rest right.
			doc.EraseChars(2, null);
			Assert.Equal("ab  ef", doc.CurrentLine.ToNormalString());
			doc.CaretColumn = 3;
			doc.DeleteChars(1, null);
			Assert.Equal("ab ef", doc.CurrentLine.ToNormalString());
			doc.CaretColumn = 1;
			doc.InsertChars(2, null);
			Assert.Equal("a  b ef", doc.CurrentLine.ToNormalString());
			doc.CaretColumn = 4;
			doc.EraseInLine(0, null);
			Assert.Equal("a  b", doc.CurrentLine.ToNormalString());
			// With the default decoration, erased cells hold NUL, so the line's text ends at
			// column 4.
			Assert.Equal('\0', doc.CurrentLine.Text[4]);

			TextDecoration red = TextDecoration.ClonedDefault();
			red.BackColor = new Color(1, 0, 0);
			Assert.Equal(ColorType.Custom, red.BackColorType);
			doc.CaretColumn = 6;
			// With a custom background, the erased cells from column 6 to 9 become spaces that
			// carry it. The text now runs the full width of 10, and each of those cells holds this
			// same decoration object.
			doc.EraseInLine(0, red);
			Assert.Equal("a  b      ", doc.CurrentLine.ToNormalString());
			Assert.Same(red, doc.CurrentLine.DecorationAt(9));
		}
	}
}
