/*
 * A document of numbered lines. The lines form one doubly linked chain from FirstLineNumber to
 * LastLineNumber, and a line's ID is its number. Line numbers only grow: dropping lines from the
 * front raises FirstLineNumber, while lines added, removed or replaced further down are numbered
 * again from there.
 */
using System.Collections.Generic;
using Selvotia.TerminalEmulator;

namespace Selvotia.Document {
	/// <summary>
	/// <para>行番号つきの行の並び。</para>
	/// </summary>
	public abstract class CharacterDocument {
		private List<GLine> _lines = new List<GLine>();
		private int _firstLineNumber;

		public int FirstLineNumber {
			get { return _firstLineNumber; }
		}
		/// <summary>
		/// FirstLineNumber - 1 while there is no line.
		/// </summary>
		public int LastLineNumber {
			get { return _firstLineNumber + _lines.Count - 1; }
		}
		/// <summary>
		/// Number of lines.
		/// </summary>
		public int Size {
			get { return _lines.Count; }
		}
		public GLine FirstLine {
			get { return _lines.Count == 0 ? null : _lines[0]; }
		}
		public GLine LastLine {
			get { return _lines.Count == 0 ? null : _lines[_lines.Count - 1]; }
		}

		/// <summary>
		/// The line with that number, or null outside the document.
		/// </summary>
		public GLine FindLine(int lineNumber) {
			int index = lineNumber - _firstLineNumber;
			if (index < 0 || index >= _lines.Count)
				return null;
			return _lines[index];
		}

		/// <summary>
		/// Like FindLine, but a number before the first line gives the first line and one after the
		/// last gives the last.
		/// </summary>
		public GLine FindLineOrEdge(int lineNumber) {
			if (_lines.Count == 0)
				return null;
			if (lineNumber < _firstLineNumber)
				return _lines[0];
			if (lineNumber > LastLineNumber)
				return _lines[_lines.Count - 1];
			return _lines[lineNumber - _firstLineNumber];
		}

		protected void AddLine(GLine line) {
			_lines.Add(line);
			Renumber(_lines.Count - 1);
		}

		protected void InsertLine(int lineNumber, GLine line) {
			int index = lineNumber - _firstLineNumber;
			_lines.Insert(index, line);
			Renumber(index);
		}

		protected void RemoveLine(int lineNumber) {
			int index = lineNumber - _firstLineNumber;
			_lines.RemoveAt(index);
			if (index < _lines.Count)
				Renumber(index);
			else if (_lines.Count > 0)
				_lines[_lines.Count - 1].NextLine = null;
		}

		protected void ReplaceLine(int lineNumber, GLine line) {
			int index = lineNumber - _firstLineNumber;
			GLine old = _lines[index];
			_lines[index] = line;
			Renumber(index);
			if (old != line) {
				old.PrevLine = null;
				old.NextLine = null;
			}
		}

		/// <summary>
		/// Drops count lines from the front; FirstLineNumber rises by count.
		/// </summary>
		protected void RemoveFirstLines(int count) {
			if (count <= 0)
				return;
			if (count > _lines.Count)
				count = _lines.Count;
			_lines.RemoveRange(0, count);
			_firstLineNumber += count;
			if (_lines.Count > 0)
				_lines[0].PrevLine = null;
		}

		// index以降の行番号とリンクを付け直す
		private void Renumber(int index) {
			for (int i = index; i < _lines.Count; i++) {
				GLine l = _lines[i];
				l.ID = _firstLineNumber + i;
				l.PrevLine = i == 0 ? null : _lines[i - 1];
				if (i > 0)
					_lines[i - 1].NextLine = l;
				l.NextLine = i + 1 < _lines.Count ? _lines[i + 1] : null;
			}
		}
	}
}
