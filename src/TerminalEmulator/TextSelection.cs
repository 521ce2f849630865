/*
 * The text selection of one viewer, in document line numbers and columns. A mouse-down sets the
 * pivot: a point, the word under it or the whole line, by RangeType; dragging expands the selection
 * from the pivot to the point reached, widened to words or lines in the same way; mouse-up fixes
 * it. Clear empties the selection but keeps the pivot type and the pixel position of the last
 * mouse-down, which the handler compares to turn a second click at the same place into a word and
 * a third into a line selection. Words are runs of letters or symbols by ASCIIWordBreakTable;
 * characters outside ASCII form words of their own by character group.
 */
using System.Text;
using Selvotia.Document;

namespace Selvotia.TerminalEmulator {
	/// <summary>
	/// <para>テキストの選択範囲。行番号と桁で持つ。</para>
	/// </summary>
	public class TextSelection {
		/// <summary>
		/// A position in the document: a line number and a column.
		/// </summary>
		public class TextPoint {
			private int _line;
			private int _column;

			public TextPoint(int line, int column) {
				_line = line;
				_column = column;
			}
			public int Line {
				get { return _line; }
				set { _line = value; }
			}
			public int Column {
				get { return _column; }
				set { _column = value; }
			}

			/// <summary>
			/// Negative, zero or positive as this point comes before, at or after the other.
			/// </summary>
			public int CompareTo(TextPoint p) {
				if (_line != p._line)
					return _line < p._line ? -1 : 1;
				return _column == p._column ? 0 : _column < p._column ? -1 : 1;
			}
		}

		private CharacterDocumentViewer _owner;
		private SelectionState _state;
		private RangeType _pivotType;
		private int _startX; //最後にマウスボタンを押した位置(ピクセル)
		private int _startY;

		//ピボットの範囲。単語や行の選択では幅を持つ
		private TextPoint _pivotStart;
		private TextPoint _pivotEnd;
		//選択範囲。_startから_endの手前まで
		private TextPoint _start;
		private TextPoint _end;

		public TextSelection(CharacterDocumentViewer owner) {
			_owner = owner;
			_state = SelectionState.Empty;
			_pivotType = RangeType.Char;
		}

		public SelectionState State {
			get { return _state; }
		}
		public RangeType PivotType {
			get { return _pivotType; }
		}
		public int StartX {
			get { return _startX; }
		}
		public int StartY {
			get { return _startY; }
		}
		public bool IsEmpty {
			get { return _state == SelectionState.Empty || _start == null || _start.CompareTo(_end) >= 0; }
		}

		/// <summary>
		/// Empties the selection. The pivot type and the last mouse-down position stay, so that the
		/// next click at the same place selects a word or a line.
		/// </summary>
		public void Clear() {
			_state = SelectionState.Empty;
			_pivotStart = _pivotEnd = _start = _end = null;
		}

		/// <summary>
		/// Starts a selection at a column of a line: the point itself, the word under it or the
		/// whole line. x and y are the pixel position of the mouse-down.
		/// </summary>
		public void StartSelection(GLine line, int column, RangeType type, int x, int y) {
			_startX = x;
			_startY = y;
			_pivotType = type;
			if (line == null) {
				Clear();
				return;
			}
			if (column < 0)
				column = 0;
			_pivotStart = RangeStart(line, column, type);
			_pivotEnd = RangeEnd(line, column, type);
			_start = _pivotStart;
			_end = _pivotEnd;
			_state = SelectionState.Pivot;
		}

		/// <summary>
		/// The document position of a column of a line, for ExpandTo; the column is kept within the
		/// line.
		/// </summary>
		public TextPoint ConvertSelectionPosition(GLine line, int column) {
			if (line == null) {
				CharacterDocument doc = Document;
				return new TextPoint(doc == null ? 0 : doc.FirstLineNumber, 0);
			}
			if (column < 0)
				column = 0;
			int width = LineWidth(line);
			if (column > width)
				column = width;
			return new TextPoint(line.ID, column);
		}

		/// <summary>
		/// Extends the selection from the pivot to a column of a line, widened to the word or the
		/// line by type.
		/// </summary>
		public void ExpandTo(GLine line, int column, RangeType type) {
			if (line == null || _pivotStart == null)
				return;
			if (column < 0)
				column = 0;
			TextPoint p = new TextPoint(line.ID, column);
			if (p.CompareTo(_pivotStart) < 0) {
				_start = RangeStart(line, column, type);
				_end = _pivotEnd;
			}
			else {
				_start = _pivotStart;
				_end = p.CompareTo(_pivotEnd) <= 0 ? _pivotEnd : RangeEnd(line, column, type);
			}
			_state = SelectionState.Expansion;
		}

		/// <summary>
		/// Fixes the selection at mouse-up; a selection with nothing in it becomes empty.
		/// </summary>
		public void FixSelection() {
			if (_state == SelectionState.Pivot || _state == SelectionState.Expansion) {
				if (IsEmpty)
					Clear();
				else
					_state = SelectionState.Fixed;
			}
		}

		/// <summary>
		/// Whether the cell at a line number and column is selected.
		/// </summary>
		public bool Contains(int lineNumber, int column) {
			TextPoint start = _start;
			TextPoint end = _end;
			if (_state == SelectionState.Empty || start == null || end == null)
				return false;
			if (lineNumber < start.Line || lineNumber > end.Line)
				return false;
			if (lineNumber == start.Line && column < start.Column)
				return false;
			if (lineNumber == end.Line && column >= end.Column)
				return false;
			return true;
		}

		/// <summary>
		/// The selected text. Lines end with a new line, except lines wrapped at the terminal width
		/// (EOLType.Continue), which go on in the next line unless opt is AsLook; trailing blanks of
		/// a line are left out unless opt is AsLook.
		/// </summary>
		public string GetSelectedText(TextFormatOption opt) {
			CharacterDocument doc = Document;
			if (IsEmpty || doc == null)
				return string.Empty;
			lock (doc) {
				StringBuilder b = new StringBuilder();
				for (int n = _start.Line; n <= _end.Line; n++) {
					GLine line = doc.FindLine(n);
					if (line == null)
						continue;
					int from = n == _start.Line ? _start.Column : 0;
					int to = n == _end.Line ? _end.Column : line.Length;
					int length = line.DisplayLength;
					if (to > length)
						to = length;
					StringBuilder lb = new StringBuilder();
					for (int i = from; i < to; i++) {
						char ch = line.Text[i];
						if (ch != GLine.WIDECHAR_PAD)
							lb.Append(ch);
					}
					bool wrapped = line.EOLType == EOLType.Continue && opt != TextFormatOption.AsLook;
					string s = lb.ToString();
					if (!wrapped && opt != TextFormatOption.AsLook)
						s = s.TrimEnd(' ');
					b.Append(s);
					//最後の行は行末まで選んだときだけ改行をつける
					if (!wrapped && (n < _end.Line || _end.Column >= LineWidth(line)))
						b.Append('\n');
				}
				return b.ToString();
			}
		}

		private CharacterDocument Document {
			get { return _owner == null ? null : _owner.TerminalDocument; }
		}

		// 行の幅。ドキュメントの幅と行のバッファの長い方
		private int LineWidth(GLine line) {
			TerminalDocument doc = _owner == null ? null : _owner.TerminalDocument;
			int width = doc == null ? 0 : doc.TerminalWidth;
			return line.Length > width ? line.Length : width;
		}

		private TextPoint RangeStart(GLine line, int column, RangeType type) {
			switch (type) {
				case RangeType.Word:
					return new TextPoint(line.ID, WordStart(line, column));
				case RangeType.Line:
					return new TextPoint(line.ID, 0);
				default:
					return new TextPoint(line.ID, column);
			}
		}
		private TextPoint RangeEnd(GLine line, int column, RangeType type) {
			switch (type) {
				case RangeType.Word:
					return new TextPoint(line.ID, WordEnd(line, column));
				case RangeType.Line:
					return new TextPoint(line.ID, LineWidth(line));
				default:
					return new TextPoint(line.ID, column);
			}
		}

		// 文字種別。ASCIIはASCIIWordBreakTable、それ以外は文字群ごとにひとまとまり
		private static int CharType(char ch) {
			if (ch == '\0')
				return ASCIIWordBreakTable.SPACE;
			if (ch < 128)
				return ASCIIWordBreakTable.Default.GetAt(ch);
			return ASCIIWordBreakTable.NOT_ASCII + (int)Unicode.GetCharGroup(ch);
		}

		// 全角の右半分は左半分の文字として扱う
		private static char CharAt(GLine line, int index) {
			char ch = index < line.Length ? line.Text[index] : '\0';
			if (ch == GLine.WIDECHAR_PAD && index > 0)
				ch = line.Text[index - 1];
			return ch;
		}

		private static int WordStart(GLine line, int column) {
			if (column >= line.DisplayLength)
				return column;
			int type = CharType(CharAt(line, column));
			int i = column;
			while (i > 0 && CharType(CharAt(line, i - 1)) == type)
				i--;
			return i;
		}

		private static int WordEnd(GLine line, int column) {
			int length = line.DisplayLength;
			if (column >= length)
				return column;
			int type = CharType(CharAt(line, column));
			int i = column + 1;
			while (i < length && CharType(CharAt(line, i)) == type)
				i++;
			return i;
		}
	}
}
