/*
 * The look of one character cell: text and back colour with their kinds, bold, underline and low
 * intensity. Setting a colour makes its kind Custom, so the viewer draws it. Reverse video has no
 * flag of its own and is applied by whoever builds the decoration. Decorations handed to a line are
 * shared by its cells, so a decoration is not changed after it was put into a line: Clone it first.
 */
namespace Selvotia.TerminalEmulator {
	/// <summary>
	/// <para>文字の装飾。前景色・背景色とその種別、太字、下線、低輝度を持つ。</para>
	/// </summary>
	public class TextDecoration {
		private Color _textColor;
		private ColorType _textColorType;
		private Color _backColor;
		private ColorType _backColorType;
		private bool _bold;
		private bool _underline;
		private bool _lowIntensity;

		private static readonly TextDecoration _default = new TextDecoration();

		/// <summary>
		/// Default text on the default back colour, with no attribute set.
		/// </summary>
		public TextDecoration() {
			_textColorType = ColorType.DefaultText;
			_backColorType = ColorType.DefaultBack;
		}

		/// <summary>
		/// Setting a colour also makes its kind Custom.
		/// </summary>
		public Color TextColor {
			get { return _textColor; }
			set {
				_textColor = value;
				_textColorType = ColorType.Custom;
			}
		}
		public ColorType TextColorType {
			get { return _textColorType; }
			set { _textColorType = value; }
		}
		/// <summary>
		/// Setting a colour also makes its kind Custom; the viewer draws a background only for
		/// Custom or DefaultText.
		/// </summary>
		public Color BackColor {
			get { return _backColor; }
			set {
				_backColor = value;
				_backColorType = ColorType.Custom;
			}
		}
		public ColorType BackColorType {
			get { return _backColorType; }
			set { _backColorType = value; }
		}
		public bool Bold {
			get { return _bold; }
			set { _bold = value; }
		}
		public bool Underline {
			get { return _underline; }
			set { _underline = value; }
		}
		public bool LowIntensity {
			get { return _lowIntensity; }
			set { _lowIntensity = value; }
		}

		/// <summary>
		/// True for the look of an empty cell: default colours and no attribute.
		/// </summary>
		public bool IsDefault {
			get { return IsSameLook(_default); }
		}

		/// <summary>
		/// True when the other decoration draws the same; null stands for the default.
		/// </summary>
		public bool IsSameLook(TextDecoration d) {
			if (d == null)
				d = _default;
			if (ReferenceEquals(d, this))
				return true;
			return _textColorType == d._textColorType && _backColorType == d._backColorType &&
				(_textColorType != ColorType.Custom || object.Equals(_textColor, d._textColor)) &&
				(_backColorType != ColorType.Custom || object.Equals(_backColor, d._backColor)) &&
				_bold == d._bold && _underline == d._underline && _lowIntensity == d._lowIntensity;
		}

		public TextDecoration Clone() {
			return (TextDecoration)MemberwiseClone();
		}

		/// <summary>
		/// A fresh copy of the default decoration, which the caller may change.
		/// </summary>
		public static TextDecoration ClonedDefault() {
			return new TextDecoration();
		}

		/// <summary>
		/// The shared default; it must not be changed.
		/// </summary>
		internal static TextDecoration Default {
			get { return _default; }
		}
	}
}
