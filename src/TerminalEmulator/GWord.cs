/*
 * Represents one run of consecutive characters in a line that share a decoration and a character
 * group, starting at a column offset. Runs link into a singly linked chain through Next.
 * Reassigning Next clears both cached values, because they depend on the run that follows.
 */
using Selvotia.Core;

namespace Selvotia.TerminalEmulator {
	/// <summary>
	/// GWord
	/// </summary>
	/// <remarks>
	/// <para>ひとまとまりの文字に対する情報。装飾、文字種別など。一文字ずつ持つと無駄に大きいので連続する文字をまとめる。</para>
	/// <para>また、1行に連続する文字数を計算するのに必要な情報を保持する。</para>
	/// <para>GWordの追加については LineStatus.GWordChain#AddGWord(char c,TextDecoration d) を参照。</para>
	/// </remarks>
	public sealed class GWord {

		private TextDecoration _decoration;
		private int _offset;
		private CharGroup _charGroup;

		private GWord _next;

		//以下はLineStatus.GWordChain内でのみ使われる
		internal int nextOffsetCache;//nextがnullでない場合にnextのoffsetを返す。1行あたりの表示文字数を求めるもので用いられる
		internal int displayLengthCache;//表示長を返す。

		/// <summary>
		/// <c>nextOffsetCache</c>, <c>displayLengthCache</c> でキャッシュを利用しないことを指示する値。
		/// </summary>
		public const int NOT_CACHED = - 1;

		/// <summary>
		/// A new word always starts unlinked, with both caches marked NOT_CACHED.
		/// </summary>
		public GWord(TextDecoration d,int o,CharGroup chargroup) {
			_offset = o;
			_decoration = d;
			_next = null;
			_charGroup = chargroup;
			nextOffsetCache = NOT_CACHED;
			displayLengthCache = NOT_CACHED;
		}

		/// <summary>
		/// <para>Gets or sets the decoration of this word.</para>
		/// <para>Decoration(装飾)とは、fore color, back color, bold などを表す。</para>
		/// </summary>
		internal TextDecoration Decoration {
			get { return _decoration; }
			set { _decoration = value; }
		}

		/// <summary>
		/// <para>Gets the initial offset of this word.</para>
		/// <para>Offsetとは、行の先頭からのインデックス・位置を表す数値で、0起算で数える。</para>
		/// </summary>
		public int Offset {
			get { return _offset; }
		}

		/// <summary>
		/// <para>Linked list.</para>
		/// <para>LineStatus.GWordChain内でのみ用いられる。</para>
		/// <para>GWordをLineStatus.GWordChainに追加する方法は LineStatus.GWordChain#AddGWord(char c,TextDecoration d) 参照。</para>
		/// </summary>
		public GWord Next {
			get { return _next; }
			set {
				_next = value;
				nextOffsetCache = NOT_CACHED;
				displayLengthCache = NOT_CACHED;
			}
		}

		public CharGroup CharGroup {
			get { return _charGroup; }
			set { _charGroup = value; }
		}

		/// <summary>
		/// Copies only this run's own fields, with no link and fresh caches, unlike DeepClone.
		/// </summary>
		internal GWord StandAloneClone() {
			return new GWord(_decoration, _offset, _charGroup);
		}

		internal GWord DeepClone() {
			// Recursively copies the rest of the chain and clones each decoration, so the
			// recursion depth equals the chain length. Setting _next directly skips the setter,
			// which is harmless because the new word's caches are already NOT_CACHED.
			GWord w = new GWord(_decoration.Clone(), _offset, _charGroup);
			if (_next != null)
				w._next = _next.DeepClone();
			return w;
		}

	}
}
