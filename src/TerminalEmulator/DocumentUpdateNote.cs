/*
 * Accumulates a summary of one batch of document changes: a line-feed count, a scroll amount,
 * flags for entering or leaving application mode and for clearing the screen, and an escaped copy
 * of the inserted text. AppendChar feeds characters in, while callers set the other counters and
 * flags directly. MergeBefore folds an earlier note into a later one so that adjacent batches
 * become one note. Clear resets an instance so it can be reused.
 */
using System.Text;

namespace Selvotia.TerminalEmulator {
	/// <summary>
	/// <para>Information about a changes in a document.</para>
	/// 
	/// <para>This is a one of arguments of AfterCharInsertEvent;</para>
	/// </summary>
	public class DocumentUpdateNote {
		private int _lineFeedCount;
		private int _fullScrollAmount;
		private bool _containsEnterAppMode;
		private bool _containsExitAppMode;
		private bool _containsClearScreen;

		// for test "ConnectionLogTest"
		private StringBuilder _stringBuilder;

		/// <summary>
		/// The other counters and flags start at their default zero and false.
		/// </summary>
		public DocumentUpdateNote()
		{
			_lineFeedCount = 0;
			_stringBuilder = new StringBuilder();
		}

		/// <summary>Number of moved lines.</summary>
		public int LineFeedCount {
			get { return _lineFeedCount; }
			set { _lineFeedCount = value; }
		}

		/// <summary>
		/// Count of line feeds, doesn't count the ones that occur only because of word wrapping.
		/// </summary>
		public int FullScrollAmount {
			get { return _fullScrollAmount; }
			set { _fullScrollAmount = value; }
		}

		public bool ContainsEnterAppMode {
			get { return _containsEnterAppMode; }
			set { _containsEnterAppMode = value; }
		}

		public bool ContainsExitAppMode {
			get { return _containsExitAppMode; }
			set { _containsExitAppMode = value; }
		}

		public bool ContainsClearScreen {
			get { return _containsClearScreen; }
			set { _containsClearScreen = value; }
		}

		/// <summary>
		/// <para>Call this method on inserting of a char to document.</para>
		/// 
		/// <para>This method maintains StringBuilder for LogText.</para>
		/// </summary>
		public void AppendChar(char ch)
		{
			// A carriage return is logged as a backslash followed by r but is not counted; only
			// line feeds raise LineFeedCount, and FullScrollAmount is never changed here.
			if (ch == '\r')	// for monitoring test
				_stringBuilder.Append("\\r");
			else if (ch == '\n') {
				_stringBuilder.Append("\\n");
				_lineFeedCount++;
			}
			else
				_stringBuilder.Append(ch);
		}

		public DocumentUpdateNote Clone()
		{
			// The text is copied into the new note's own builder, so later appends to either note
			// do not affect the other.
			DocumentUpdateNote n = new DocumentUpdateNote();
			n._lineFeedCount = _lineFeedCount;
			n._stringBuilder.Append(_stringBuilder.ToString());
			n._fullScrollAmount = _fullScrollAmount;
			n._containsEnterAppMode = _containsEnterAppMode;
			n._containsExitAppMode = _containsExitAppMode;
			n._containsClearScreen = _containsClearScreen;
			return n;
		}

		/// <summary>
		/// <para>Merge the specified DocumentUpdateNote into this DocumentUpdateNote instance.</para>
		/// 
		/// <para>This method is used for combining the adjacent changes to one DocumentUpdateNote.</para>
		/// </summary>
		/// <param name="n">The DocumentUpdateNote to be merged before this.</param>
		public void MergeBefore(DocumentUpdateNote n)
		{
			// basically, we add values
			_lineFeedCount += n._lineFeedCount;
			// Counts add and flags are ORed, so a flag set in either note stays set; for example,
			// 2 line feeds merged before 3 give 5.
			_fullScrollAmount += n._fullScrollAmount;
			_containsEnterAppMode |= n._containsEnterAppMode;
			_containsExitAppMode |= n._containsExitAppMode;
			_containsClearScreen |= n._containsClearScreen;

			// for test
			// We have to put new StringBuilder here.
			StringBuilder b = new StringBuilder();
			// The earlier note's text goes first: merging a note whose text is x before this note
			// whose text is y leaves xy, and n itself is not modified.
			b.Append(n._stringBuilder.ToString());
			b.Append(_stringBuilder.ToString());
			_stringBuilder = b;
		}

		/// <summary>
		/// <para>Clear the stored data.</para>
		/// 
		/// <para>(for optimization)</para>
		/// </summary>
		public void Clear()
		{
			// Empties the existing builder instead of allocating a new one, so the instance can be
			// reused.
			_stringBuilder.Remove(0, _stringBuilder.Length);
			_lineFeedCount = 0;
			_fullScrollAmount = 0;
			_containsEnterAppMode = false;
			_containsExitAppMode = false;
			_containsClearScreen = false;
		}

		/// <summary>
		/// <para>The text that is inserted to the document.</para>
		/// 
		/// <para>This text is used by the test for monitoring/logging.</para>
		/// 
		/// <para>'\r' and '\n' is replaced to "\r" and "\n".</para>
		/// </summary>
		public string LogText
		{
			get {
				return _stringBuilder.ToString();
			}
		}
	}
}
