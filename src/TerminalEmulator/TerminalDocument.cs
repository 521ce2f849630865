/*
 * The document of one terminal: history above, the screen below. The screen is always the last
 * TerminalHeight lines, so its top line number (ScreenTopLineNumber) is LastLineNumber -
 * TerminalHeight + 1, while TopLineNumber is the first line the view shows and is moved by the
 * scroll bar. The caret is a line number and a column. Lines scrolled off a full-screen scrolling
 * region go into the history, which keeps at most SelvotiaRuntimeOpts.TerminalBufferSize lines;
 * dropping the oldest raises FirstLineNumber. The alternate screen takes the place of the screen
 * lines and gives them back on exit. Every change is made under lock(this), and the object is the
 * lock that the emulator and the views share.
 */
using System.Collections.Generic;
using Selvotia.Core;
using Selvotia.Document;

namespace Selvotia.TerminalEmulator {
	/// <summary>
	/// <para>端末のドキュメント。履歴と画面の行を持ち、キャレット、スクロール領域、代替画面を管理する。</para>
	/// </summary>
	public class TerminalDocument : CharacterDocument, ISelvotiaDocument {
		private ISession _owner;
		private int _width;
		private int _height;
		private int _topLineNumber; //ビューの先頭行
		private int _currentLineNumber;
		private int _caretColumn;
		private int _scrollingTop; //画面上の行、両端を含む
		private int _scrollingBottom;

		private List<GLine> _savedScreen; //代替画面に入っている間の通常画面

		/// <summary>
		/// A screen of width x height empty lines with the caret at its top left.
		/// </summary>
		public TerminalDocument(ISession owner, int width, int height) {
			_owner = owner;
			_width = width < 1 ? 1 : width;
			_height = height < 1 ? 1 : height;
			for (int i = 0; i < _height; i++)
				AddLine(new GLine(_width));
			_topLineNumber = FirstLineNumber;
			_currentLineNumber = FirstLineNumber;
			_scrollingTop = 0;
			_scrollingBottom = _height - 1;
		}

		public ISession OwnerSession {
			get { return _owner; }
		}

		public int TerminalWidth {
			get { return _width; }
		}
		public int TerminalHeight {
			get { return _height; }
		}

		/// <summary>
		/// The first line the view shows. The view sets it from the scroll bar; it follows the
		/// screen while it stands at the screen top.
		/// </summary>
		public int TopLineNumber {
			get { return _topLineNumber; }
			set { _topLineNumber = value; }
		}
		public GLine TopLine {
			get { return FindLine(_topLineNumber); }
		}

		/// <summary>
		/// The number of the first screen line.
		/// </summary>
		public int ScreenTopLineNumber {
			get { return LastLineNumber - _height + 1; }
		}

		/// <summary>
		/// The caret line. Setting a number after the last line adds lines up to it.
		/// </summary>
		public int CurrentLineNumber {
			get { return _currentLineNumber; }
			set {
				lock (this) {
					while (value > LastLineNumber)
						AppendLine();
					_currentLineNumber = value < FirstLineNumber ? FirstLineNumber : value;
				}
			}
		}
		public GLine CurrentLine {
			get { return FindLine(_currentLineNumber); }
		}
		public int CaretColumn {
			get { return _caretColumn; }
			set { _caretColumn = value < 0 ? 0 : value; }
		}

		/// <summary>
		/// The caret line as a screen row, 0 at the screen top; setting clamps it to the screen.
		/// </summary>
		public int CaretRow {
			get { return _currentLineNumber - ScreenTopLineNumber; }
			set {
				lock (this) {
					int row = value < 0 ? 0 : value >= _height ? _height - 1 : value;
					_currentLineNumber = ScreenTopLineNumber + row;
				}
			}
		}

		/// <summary>
		/// The line at a screen row, or null outside the screen.
		/// </summary>
		public GLine ScreenLine(int row) {
			if (row < 0 || row >= _height)
				return null;
			return FindLine(ScreenTopLineNumber + row);
		}

		public int ScrollingTop {
			get { return _scrollingTop; }
		}
		public int ScrollingBottom {
			get { return _scrollingBottom; }
		}
		public bool IsAlternateScreen {
			get { return _savedScreen != null; }
		}

		/// <summary>
		/// Sets the scrolling region in screen rows, both ends included. A region that does not fit
		/// or is less than two lines becomes the whole screen.
		/// </summary>
		public void SetScrollingRegion(int top, int bottom) {
			lock (this) {
				if (top < 0 || bottom >= _height || top >= bottom) {
					top = 0;
					bottom = _height - 1;
				}
				_scrollingTop = top;
				_scrollingBottom = bottom;
			}
		}

		/// <summary>
		/// Swaps the current line for another object, which takes its number and links.
		/// </summary>
		public void ReplaceCurrentLine(GLine line) {
			lock (this) {
				ReplaceLine(_currentLineNumber, line);
			}
		}

		#region 文字の書き込み
		/// <summary>
		/// Writes a character at the caret and moves the caret after it (two cells for a wide
		/// character). When it does not fit before TerminalWidth, with autoWrap the line is marked
		/// EOLType.Continue and the character goes to the start of the next line (scrolling as a
		/// line feed does); without it the character goes to the last cells.
		/// </summary>
		public void PutChar(char ch, TextDecoration dec, bool autoWrap) {
			lock (this) {
				int columns = CharGroupUtil.GetColumnsPerCharacter(Unicode.GetCharGroup(ch));
				if (_caretColumn + columns > _width) {
					if (autoWrap) {
						CurrentLine.EOLType = EOLType.Continue;
						LineFeed();
						_caretColumn = 0;
					}
					else
						_caretColumn = _width - columns < 0 ? 0 : _width - columns;
				}
				_caretColumn = CurrentLine.PutChar(_caretColumn, ch, dec, columns);
			}
		}
		#endregion

		#region 行の移動とスクロール
		/// <summary>
		/// Moves the caret one line down. At the bottom of the scrolling region the region scrolls
		/// up instead; at the bottom of the screen outside the region nothing happens.
		/// </summary>
		public void LineFeed() {
			lock (this) {
				int row = CaretRow;
				if (row == _scrollingBottom)
					ScrollUp(1);
				else if (row < _height - 1)
					_currentLineNumber++;
			}
		}

		/// <summary>
		/// Moves the caret one line up; at the top of the scrolling region the region scrolls
		/// down instead.
		/// </summary>
		public void ReverseLineFeed() {
			lock (this) {
				int row = CaretRow;
				if (row == _scrollingTop)
					ScrollDown(1);
				else if (row > 0)
					_currentLineNumber--;
			}
		}

		/// <summary>
		/// Moves the lines of the scrolling region up by count, with empty lines coming in at its
		/// bottom. When the region is the whole normal screen the top lines go into the history;
		/// the caret keeps its row either way.
		/// </summary>
		public void ScrollUp(int count) {
			lock (this) {
				int row = CaretRow;
				if (count > _scrollingBottom - _scrollingTop + 1)
					count = _scrollingBottom - _scrollingTop + 1;
				if (_scrollingTop == 0 && _scrollingBottom == _height - 1 && !IsAlternateScreen) {
					for (int i = 0; i < count; i++)
						AppendLine();
				}
				else {
					int top = ScreenTopLineNumber + _scrollingTop;
					int bottom = ScreenTopLineNumber + _scrollingBottom;
					for (int i = 0; i < count; i++) {
						RemoveLine(top);
						InsertLine(bottom, new GLine(_width));
					}
				}
				_currentLineNumber = ScreenTopLineNumber + row;
			}
		}

		/// <summary>
		/// Moves the lines of the scrolling region down by count, with empty lines coming in at its
		/// top. Lines pushed below the region are lost.
		/// </summary>
		public void ScrollDown(int count) {
			lock (this) {
				if (count > _scrollingBottom - _scrollingTop + 1)
					count = _scrollingBottom - _scrollingTop + 1;
				int top = ScreenTopLineNumber + _scrollingTop;
				int bottom = ScreenTopLineNumber + _scrollingBottom;
				for (int i = 0; i < count; i++) {
					RemoveLine(bottom);
					InsertLine(top, new GLine(_width));
				}
			}
		}

		/// <summary>
		/// Inserts count empty lines at the caret row, pushing the lines below it down to the bottom
		/// of the scrolling region. Does nothing when the caret is outside the region, and does not
		/// move the caret.
		/// </summary>
		public void InsertLines(int count) {
			lock (this) {
				int row = CaretRow;
				if (row < _scrollingTop || row > _scrollingBottom)
					return;
				if (count > _scrollingBottom - row + 1)
					count = _scrollingBottom - row + 1;
				int bottom = ScreenTopLineNumber + _scrollingBottom;
				for (int i = 0; i < count; i++) {
					RemoveLine(bottom);
					InsertLine(_currentLineNumber, new GLine(_width));
				}
			}
		}

		/// <summary>
		/// Deletes count lines at the caret row, pulling the lines below it up; empty lines come in
		/// at the bottom of the scrolling region. Does nothing when the caret is outside the region,
		/// and does not move the caret.
		/// </summary>
		public void DeleteLines(int count) {
			lock (this) {
				int row = CaretRow;
				if (row < _scrollingTop || row > _scrollingBottom)
					return;
				if (count > _scrollingBottom - row + 1)
					count = _scrollingBottom - row + 1;
				int bottom = ScreenTopLineNumber + _scrollingBottom;
				for (int i = 0; i < count; i++) {
					RemoveLine(_currentLineNumber);
					InsertLine(bottom, new GLine(_width));
				}
			}
		}

		// 最後に空行を加える。ビューが画面の先頭にいたら追従し、履歴の上限を超えた分は捨てる
		private void AppendLine() {
			int screenTop = ScreenTopLineNumber;
			AddLine(new GLine(_width));
			if (_topLineNumber >= screenTop)
				_topLineNumber = ScreenTopLineNumber;
			int limit = SelvotiaRuntimeOpts.TerminalBufferSize;
			if (limit < _height)
				limit = _height;
			if (Size > limit)
				RemoveFirstLines(Size - limit);
			if (_topLineNumber < FirstLineNumber)
				_topLineNumber = FirstLineNumber;
		}
		#endregion

		#region 消去
		/// <summary>
		/// Erase in display: mode 0 from the caret to the end of the screen, 1 from the screen
		/// start to the caret, 2 the whole screen, 3 the history above the screen.
		/// </summary>
		public void EraseInDisplay(int mode, TextDecoration dec) {
			lock (this) {
				int row = CaretRow;
				switch (mode) {
					case 0:
						EraseInLine(0, dec);
						for (int r = row + 1; r < _height; r++)
							ScreenLine(r).Clear(_width, dec);
						break;
					case 1:
						for (int r = 0; r < row; r++)
							ScreenLine(r).Clear(_width, dec);
						EraseInLine(1, dec);
						break;
					case 2:
						for (int r = 0; r < _height; r++)
							ScreenLine(r).Clear(_width, dec);
						break;
					case 3:
						RemoveFirstLines(ScreenTopLineNumber - FirstLineNumber);
						if (_topLineNumber < FirstLineNumber)
							_topLineNumber = FirstLineNumber;
						break;
				}
			}
		}

		/// <summary>
		/// Erase in line: mode 0 from the caret to the end, 1 from the start to the caret
		/// (included), 2 the whole line.
		/// </summary>
		public void EraseInLine(int mode, TextDecoration dec) {
			lock (this) {
				GLine line = CurrentLine;
				switch (mode) {
					case 0:
						line.Erase(_caretColumn, _width, dec);
						line.EOLType = EOLType.CRLF;
						break;
					case 1:
						line.Erase(0, _caretColumn + 1, dec);
						break;
					case 2:
						line.Erase(0, _width, dec);
						line.EOLType = EOLType.CRLF;
						break;
				}
			}
		}

		/// <summary>
		/// Erases count cells from the caret on, without moving anything (ECH).
		/// </summary>
		public void EraseChars(int count, TextDecoration dec) {
			lock (this) {
				int to = _caretColumn + count > _width ? _width : _caretColumn + count;
				CurrentLine.Erase(_caretColumn, to, dec);
			}
		}

		/// <summary>
		/// Inserts count blanks at the caret (ICH); cells pushed past the width are lost.
		/// </summary>
		public void InsertChars(int count, TextDecoration dec) {
			lock (this) {
				CurrentLine.InsertBlanks(_caretColumn, count, _width, dec);
			}
		}

		/// <summary>
		/// Deletes count cells at the caret (DCH); blanks come in at the right.
		/// </summary>
		public void DeleteChars(int count, TextDecoration dec) {
			lock (this) {
				CurrentLine.DeleteChars(_caretColumn, count, _width, dec);
			}
		}
		#endregion

		#region 代替画面
		/// <summary>
		/// Puts empty lines in place of the screen lines and keeps those until
		/// ExitAlternateScreen. The history stays, the scrolling region becomes the whole screen,
		/// the caret keeps its row and column.
		/// </summary>
		public void EnterAlternateScreen() {
			lock (this) {
				if (_savedScreen != null)
					return;
				int top = ScreenTopLineNumber;
				_savedScreen = new List<GLine>();
				for (int r = 0; r < _height; r++) {
					_savedScreen.Add(FindLine(top + r));
					ReplaceLine(top + r, new GLine(_width));
				}
				_scrollingTop = 0;
				_scrollingBottom = _height - 1;
				_topLineNumber = top;
			}
		}

		/// <summary>
		/// Gives the kept screen lines back. If the height changed meanwhile, lines are added at the
		/// bottom or the topmost go into the history. The caret keeps its row, clamped to the
		/// screen.
		/// </summary>
		public void ExitAlternateScreen() {
			lock (this) {
				if (_savedScreen == null)
					return;
				int row = CaretRow;
				int top = ScreenTopLineNumber;
				for (int r = 0; r < _height; r++)
					RemoveLine(top);
				foreach (GLine l in _savedScreen)
					AddLine(l);
				_savedScreen = null;
				while (Size < _height)
					AddLine(new GLine(_width));
				int limit = SelvotiaRuntimeOpts.TerminalBufferSize;
				if (limit < _height)
					limit = _height;
				if (Size > limit)
					RemoveFirstLines(Size - limit);
				_scrollingTop = 0;
				_scrollingBottom = _height - 1;
				_topLineNumber = ScreenTopLineNumber;
				CaretRow = row;
			}
		}
		#endregion

		/// <summary>
		/// Changes the screen size without reflowing lines. A lower screen first drops empty lines
		/// below the caret, then moves the top lines into the history; a higher one brings history
		/// lines back, or adds empty lines at the bottom (always so on the alternate screen). The
		/// caret stays on its line, the scrolling region becomes the whole screen and the view shows
		/// the screen.
		/// </summary>
		public void Resize(int width, int height) {
			lock (this) {
				if (width < 1)
					width = 1;
				if (height < 1)
					height = 1;
				_width = width;
				if (height < _height) {
					int oldTop = ScreenTopLineNumber;
					int remove = _height - height;
					while (remove > 0 && LastLineNumber > _currentLineNumber && LastLine.DisplayLength == 0) {
						RemoveLine(LastLineNumber);
						remove--;
					}
					if (IsAlternateScreen) {
						//代替画面の上の行は履歴にしない
						for (; remove > 0; remove--) {
							RemoveLine(oldTop);
							if (_currentLineNumber > oldTop)
								_currentLineNumber--;
						}
					}
				}
				else if (height > _height && IsAlternateScreen) {
					for (int i = _height; i < height; i++)
						AddLine(new GLine(_width));
				}
				_height = height;
				while (Size < _height)
					AddLine(new GLine(_width));
				_scrollingTop = 0;
				_scrollingBottom = _height - 1;
				if (_currentLineNumber < ScreenTopLineNumber)
					_currentLineNumber = ScreenTopLineNumber;
				if (_currentLineNumber > LastLineNumber)
					_currentLineNumber = LastLineNumber;
				if (_caretColumn >= _width)
					_caretColumn = _width - 1;
				_topLineNumber = ScreenTopLineNumber;
			}
		}
	}
}
