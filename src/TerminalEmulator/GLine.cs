/*
 * One line of the terminal buffer: a character per cell, a decoration per cell, the line number
 * (ID), the links to the lines above and below, and how the line ends. A '\0' cell ends the
 * content, so '\0' only ever stands at the tail; the right half of a wide character holds
 * '\uFFFF'. The runs of equal decoration and character group (GWord) are built from the cells when
 * first asked for, and built again after an edit.
 */
using System.Text;

namespace Selvotia.TerminalEmulator {
	/// <summary>
	/// <para>端末の1行。セルごとの文字と装飾、行番号、前後の行へのリンクを持つ。</para>
	/// </summary>
	public class GLine {
		/// <summary>The right half of a wide character</summary>
		public const char WIDECHAR_PAD = '\uFFFF';

		private char[] _text;
		private TextDecoration[] _decorations; //nullは既定の装飾
		private GWord _firstWord; //キャッシュ。nullなら作り直す
		private int _version;
		private int _id;
		private GLine _prevLine;
		private GLine _nextLine;
		private EOLType _eolType;

		/// <summary>
		/// An empty line with room for length cells, ending with CRLF.
		/// </summary>
		public GLine(int length) {
			_text = new char[length];
			_decorations = new TextDecoration[length];
			_eolType = EOLType.CRLF;
		}

		/// <summary>
		/// Number of cells in the buffer; the content may end earlier at a '\0'.
		/// </summary>
		public int Length {
			get { return _text.Length; }
		}

		public char[] Text {
			get { return _text; }
		}

		/// <summary>
		/// Number of cells before the first '\0'.
		/// </summary>
		public int DisplayLength {
			get {
				int i = 0;
				while (i < _text.Length && _text[i] != '\0')
					i++;
				return i;
			}
		}

		public int ID {
			get { return _id; }
			internal set { _id = value; }
		}
		public GLine PrevLine {
			get { return _prevLine; }
			internal set { _prevLine = value; }
		}
		public GLine NextLine {
			get { return _nextLine; }
			internal set { _nextLine = value; }
		}
		/// <summary>
		/// Continue marks a line that was wrapped at the terminal width, so that its text goes on
		/// in the next line.
		/// </summary>
		public EOLType EOLType {
			get { return _eolType; }
			set { _eolType = value; }
		}

		/// <summary>
		/// The decoration of a cell; null stands for the default.
		/// </summary>
		public TextDecoration DecorationAt(int index) {
			return index < 0 || index >= _decorations.Length ? null : _decorations[index];
		}

		/// <summary>
		/// The first run of the line. Never null, and its decoration is never null, even for an
		/// empty line.
		/// </summary>
		public GWord FirstWord {
			get {
				GWord w = _firstWord;
				if (w == null) {
					int version = _version;
					w = BuildWords();
					if (version == _version)
						_firstWord = w;
				}
				return w;
			}
		}

		/// <summary>
		/// The offset where the run after the given one starts; for the last run, and for null, the
		/// end of the content.
		/// </summary>
		public int WordNextOffset(GWord word) {
			if (word == null || word.Next == null)
				return DisplayLength;
			return word.Next.Offset;
		}

		private GWord BuildWords() {
			int length = DisplayLength;
			GWord first = null;
			GWord last = null;
			TextDecoration current = null;
			CharGroup group = CharGroup.LatinHankaku;
			for (int i = 0; i < length; i++) {
				char ch = _text[i];
				if (ch == WIDECHAR_PAD && i > 0)
					continue; //右半分は左の文字と同じ語に属する
				TextDecoration d = _decorations[i] == null ? TextDecoration.Default : _decorations[i];
				CharGroup cg = Unicode.GetCharGroup(ch);
				if (last == null || cg != group || !d.IsSameLook(current)) {
					GWord w = new GWord(d, i, cg);
					if (last == null)
						first = w;
					else
						last.Next = w;
					last = w;
					current = d;
					group = cg;
				}
			}
			if (first == null)
				first = new GWord(TextDecoration.Default, 0, CharGroup.LatinHankaku);
			return first;
		}

		private void Changed() {
			_version++;
			_firstWord = null;
		}

		/// <summary>
		/// A copy of the cells and the line end, with no ID and no links.
		/// </summary>
		public GLine Clone() {
			GLine l = new GLine(0);
			l._text = (char[])_text.Clone();
			l._decorations = (TextDecoration[])_decorations.Clone();
			l._eolType = _eolType;
			return l;
		}

		/// <summary>
		/// The content as a string, with the right halves of wide characters left out.
		/// </summary>
		public string ToNormalString() {
			StringBuilder b = new StringBuilder();
			int length = DisplayLength;
			for (int i = 0; i < length; i++) {
				if (_text[i] != WIDECHAR_PAD)
					b.Append(_text[i]);
			}
			return b.ToString();
		}

		internal void ExpandBuffer(int length) {
			if (length <= _text.Length)
				return;
			char[] t = new char[length];
			TextDecoration[] d = new TextDecoration[length];
			System.Array.Copy(_text, t, _text.Length);
			System.Array.Copy(_decorations, d, _decorations.Length);
			_text = t;
			_decorations = d;
			Changed();
		}

		// 空のセル('\0')が内容の途中に残らないようにする
		private void FillGapBefore(int index) {
			for (int i = index - 1; i >= 0 && _text[i] == '\0'; i--)
				_text[i] = ' ';
		}

		// 全角文字の片割れを空白にする
		private void BreakWideCharAt(int index) {
			if (index <= 0 || index >= _text.Length)
				return;
			if (_text[index] == WIDECHAR_PAD && _text[index - 1] != WIDECHAR_PAD && _text[index - 1] != '\0')
				_text[index - 1] = ' ';
		}
		private void BreakPadAt(int index) {
			if (index >= 0 && index < _text.Length && _text[index] == WIDECHAR_PAD)
				_text[index] = ' ';
		}

		/// <summary>
		/// Writes one character at column, two cells for a wide one, and returns the column after
		/// it. The buffer grows when needed.
		/// </summary>
		internal int PutChar(int column, char ch, TextDecoration dec, int columns) {
			ExpandBuffer(column + columns);
			FillGapBefore(column);
			BreakWideCharAt(column);
			_text[column] = ch;
			_decorations[column] = dec;
			if (columns == 2) {
				_text[column + 1] = WIDECHAR_PAD;
				_decorations[column + 1] = dec;
			}
			BreakPadAt(column + columns);
			Changed();
			return column + columns;
		}

		private static bool IsPlain(TextDecoration dec) {
			return dec == null || dec.BackColorType == ColorType.DefaultBack;
		}

		/// <summary>
		/// Erases the cells from..to-1. Blanks on the default background that reach the end of the
		/// content become '\0', so the content ends there; other blanks are spaces with the given
		/// decoration.
		/// </summary>
		internal void Erase(int from, int to, TextDecoration dec) {
			if (from < 0)
				from = 0;
			bool plain = IsPlain(dec);
			if (!plain)
				ExpandBuffer(to);
			if (to > _text.Length)
				to = _text.Length;
			if (from >= to)
				return;
			BreakWideCharAt(from);
			BreakPadAt(to);
			bool tail = plain && to >= DisplayLength;
			for (int i = from; i < to; i++) {
				_text[i] = tail ? '\0' : ' ';
				_decorations[i] = plain ? null : dec;
			}
			if (!tail && _text[from] == ' ')
				FillGapBefore(from);
			Changed();
		}

		/// <summary>
		/// Inserts count blanks at column; the cells after it move right and those pushed past
		/// width are lost.
		/// </summary>
		internal void InsertBlanks(int column, int count, int width, TextDecoration dec) {
			if (column < 0 || column >= width || count <= 0)
				return;
			if (IsPlain(dec) && column >= DisplayLength)
				return;
			ExpandBuffer(width);
			if (count > width - column)
				count = width - column;
			BreakWideCharAt(column);
			for (int i = width - 1; i >= column + count; i--) {
				_text[i] = _text[i - count];
				_decorations[i] = _decorations[i - count];
			}
			for (int i = column; i < column + count; i++) {
				_text[i] = ' ';
				_decorations[i] = IsPlain(dec) ? null : dec;
			}
			FillGapBefore(column);
			for (int i = width; i < _text.Length; i++) {
				_text[i] = '\0';
				_decorations[i] = null;
			}
			if (_text[width - 1] != '\0' && _text[width - 1] != WIDECHAR_PAD && Unicode.GetCharGroup(_text[width - 1]) == CharGroup.CJKZenkaku)
				_text[width - 1] = ' '; //右半分が押し出された
			Changed();
		}

		/// <summary>
		/// Deletes count cells at column; the cells after it move left and blanks fill the end.
		/// </summary>
		internal void DeleteChars(int column, int count, int width, TextDecoration dec) {
			if (column < 0 || column >= width || count <= 0)
				return;
			ExpandBuffer(width);
			if (count > width - column)
				count = width - column;
			BreakWideCharAt(column);
			BreakPadAt(column + count);
			for (int i = column; i < width - count; i++) {
				_text[i] = _text[i + count];
				_decorations[i] = _decorations[i + count];
			}
			for (int i = width - count; i < width; i++) {
				_text[i] = '\0';
				_decorations[i] = null;
			}
			Changed();
			if (!IsPlain(dec))
				Erase(width - count, width, dec);
		}

		/// <summary>
		/// Empties the line, at least width cells of it, and makes it end with CRLF again.
		/// </summary>
		internal void Clear(int width, TextDecoration dec) {
			Erase(0, width > _text.Length ? width : _text.Length, dec);
			_eolType = EOLType.CRLF;
		}
	}
}
