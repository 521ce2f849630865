/*
 * An editing buffer for one line: Load copies a GLine in, the edits work at the caret column, and
 * Export hands out a new GLine with its runs, which the document takes through ReplaceCurrentLine.
 * The line that was loaded is never changed.
 */
namespace Selvotia.TerminalEmulator {
	/// <summary>
	/// <para>GLineを編集するためのバッファ。Loadで読み込み、Exportで新しいGLineを作る。</para>
	/// </summary>
	public class GLineManipulator {
		private GLine _line;
		private int _caretColumn;

		public GLineManipulator() {
			_line = new GLine(0);
		}

		public int CaretColumn {
			get { return _caretColumn; }
		}

		/// <summary>
		/// Copies the line into the buffer; a null line gives an empty buffer.
		/// </summary>
		public void Load(GLine line, int caretColumn) {
			_line = line == null ? new GLine(0) : line.Clone();
			_caretColumn = caretColumn < 0 ? 0 : caretColumn;
		}

		public void ExpandBuffer(int length) {
			_line.ExpandBuffer(length);
		}

		/// <summary>
		/// Writes at the caret and moves it on, by two cells for a wide character (the right cell
		/// holds '\uFFFF').
		/// </summary>
		public void PutChar(char ch, TextDecoration dec) {
			int columns = CharGroupUtil.GetColumnsPerCharacter(Unicode.GetCharGroup(ch));
			_caretColumn = _line.PutChar(_caretColumn, ch, dec, columns);
		}

		/// <summary>
		/// Moves the caret one cell left, onto the left half when it lands on a wide character.
		/// </summary>
		public void BackCaret() {
			if (_caretColumn > 0)
				_caretColumn--;
			if (_caretColumn > 0 && _caretColumn < _line.Length && _line.Text[_caretColumn] == GLine.WIDECHAR_PAD)
				_caretColumn--;
		}

		/// <summary>
		/// Ends the content at the caret.
		/// </summary>
		public void RemoveAfterCaret() {
			_line.Erase(_caretColumn, _line.Length, null);
		}

		/// <summary>
		/// A new line with the buffer's cells and line end.
		/// </summary>
		public GLine Export() {
			return _line.Clone();
		}
	}
}
