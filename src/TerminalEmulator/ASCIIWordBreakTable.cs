/*
 * Classifies each of the 128 ASCII codes as letter, symbol or space for trimming and word
 * selection, with one lazily created shared instance returned by Default.
 */
namespace Selvotia.TerminalEmulator
{
	/// <summary>
	/// <para>テキストの左右にあるスペースの切り落としと単語の選択のために、
	/// Ascii文字がどの文字タイプに該当するかを格納した表。</para>
	/// </summary>
	public class ASCIIWordBreakTable {
		public const int LETTER = 0;
		public const int SYMBOL = 1;
		public const int SPACE = 2;
		public const int NOT_ASCII = 3;
		
		private	int[] _data;

		public ASCIIWordBreakTable()
		{
			_data = new int[128];
			Reset();
		}

		/// <summary>
		/// <para>0x00-0x7F の Ascii 文字に対する文字種別を初期状態に返します。</para>
		/// <para>初期状態では、スペースと制御文字は SPACE、英数字とアンダースコア('_')は LETTER、それ以外は SYMBOL として
		/// 定義されています。</para>
		/// </summary>
		public void Reset() {
			for (int i=0; i<=32; i++)				// 0x00 - 0x20は制御文字
				_data[i] = SPACE;
			_data[127] = SPACE;						// 0x7fは制御文字
			// For example, '-' (45) becomes SYMBOL and '_' (95) becomes LETTER; NOT_ASCII is never
			// assigned by this table.
			for (int i=33; i<=126; i++) {
				char ch = (char) i;
				if (('0'<=ch && ch<='9') || ('a'<=ch && ch<='z') || ('A'<=ch && ch<='Z') || ch=='_')				// 英数字とアンダースコアはLETTER
					_data[i] = LETTER;
				else
					_data[i] = SYMBOL;				// あとは区切り文字
			}
			
		}
		
		/// <summary>
		/// <para>指定した Ascii文字の文字種別を取得します。</para>
		/// </summary>
		/// <param name="ch">文字</param>
		/// <returns>文字種別</returns>
		public int GetAt(char ch) {
			// Indexes the array directly, so a character at or above 128 throws
			// IndexOutOfRangeException and callers must check for non-ASCII first.
			return _data[ch];
		}
		
		/// <summary>
		/// <para>指定した Ascii文字の文字種別を指定します。</para>
		/// </summary>
		/// <param name="ch">文字</param>
		/// <param name="type">文字種別</param>
		public void Set(char ch, int type) {
			// Changes made through Default are seen by every user of the shared instance until
			// Reset is called.
			_data[ch] = type;
		}

		private static ASCIIWordBreakTable _instance;
		/// <summary>
		/// <para>Ascii文字の既定の単語区切り文字の定義を表す単一のインスタンスを取得します。</para>
		/// </summary>
		public static ASCIIWordBreakTable Default {
			get {
				if (_instance==null)
					_instance = new ASCIIWordBreakTable();
				
				return _instance;
			}
		}
		
	}
}
