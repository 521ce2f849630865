/*
 * The scroll bar model of one terminal: the number of lines in the buffer (Maximum), the lines one
 * screen shows (LargeChange) and the view's offset from the first buffer line (Value). The view
 * turns them into a knob size and position, so Enabled is only true when there is more than one
 * screen of lines.
 */
namespace Selvotia.TerminalEmulator {
	public class ScrollBarValues {
		private bool _enabled;
		private int _value;
		private int _maximum;
		private int _largeChange;

		public bool Enabled {
			get { return _enabled; }
			set { _enabled = value; }
		}
		/// <summary>TopLineNumber - FirstLineNumber</summary>
		public int Value {
			get { return _value; }
			set { _value = value; }
		}
		/// <summary>Number of lines in the buffer</summary>
		public int Maximum {
			get { return _maximum; }
			set { _maximum = value; }
		}
		/// <summary>Height of the terminal</summary>
		public int LargeChange {
			get { return _largeChange; }
			set { _largeChange = value; }
		}

		public void Reset() {
			_enabled = false;
			_value = 0;
		}

		/// <summary>
		/// Takes the values from the document. The bar is off in application mode and while the
		/// buffer fits on one screen, because the view divides by Maximum - LargeChange.
		/// </summary>
		public void Adjust(TerminalDocument doc, TerminalMode mode) {
			lock (doc) {
				_maximum = doc.LastLineNumber - doc.FirstLineNumber + 1;
				_largeChange = doc.TerminalHeight;
				_enabled = mode == TerminalMode.Normal && _maximum > _largeChange;
				int v = doc.TopLineNumber - doc.FirstLineNumber;
				if (v > _maximum - _largeChange)
					v = _maximum - _largeChange;
				_value = v < 0 ? 0 : v;
			}
		}
	}
}
