/*
 * Draws the shell-assist candidates in the strip that the view keeps free under the terminal rows,
 * from the left edge, with three cells between two candidates, as SelectWordTreeList budgets them.
 * The part of a candidate that is already typed (inputLen) is drawn dimmed, as on the touch bar.
 * Glyphs come from the render profile's font bitmap and non-ASCII texture cache, as in the viewer.
 */
using System.Collections.Generic;
using Selvotia.Core;
using Selvotia.ShellAssist;

namespace Selvotia.TerminalEmulator {
	/// <summary>
	/// <para>コマンド候補をターミナルの下に描画する。</para>
	/// </summary>
	public class WordTreeRenderer {
		private const int SEPARATOR_WIDTH = 3;

		private List<AssistCandidate> _candidates;
		private RenderProfile _renderProfile;

		/// <summary>
		/// rp may be null; Render then uses the profile it is given.
		/// </summary>
		public WordTreeRenderer(List<AssistCandidate> candidates, RenderProfile rp) {
			_candidates = candidates == null ? new List<AssistCandidate>() : candidates;
			_renderProfile = rp;
		}

		public List<AssistCandidate> Candidates {
			get { return _candidates; }
		}

		/// <summary>
		/// Draws the candidates from the n-th on, in the row under the terminal, as far as the
		/// terminal width allows.
		/// </summary>
		public void Render(SelvotiaGraphics g, int n, CaretPos caret, RenderProfile rp) {
			if (rp == null)
				rp = _renderProfile;
			if (rp == null)
				return;
			IOpenTK GL = GEnv.Platform.GL;
			Color fore = rp.CalcTextColor(null);
			// 端末の下に取った隙間(文字の高さ+6px)の中ほど
			float y = g.terminalHeight + 3f / rp.Pitch.Height;
			int x = 0;
			for (int i = n < 0 ? 0 : n; i < _candidates.Count; i++) {
				AssistCandidate c = _candidates[i];
				for (int j = 0; j < c.text.Length; j++) {
					char ch = c.text[j];
					CharGroup cg = Unicode.GetCharGroup(ch);
					int cols = CharGroupUtil.GetColumnsPerCharacter(cg);
					if (x + cols > g.terminalWidth)
						return;
					if ((ch >= '!' && ch < 127) || ch >= 129) {
						CharacterRenderingDestination dest = rp.CharPositionToGLRect(g, x, y, cols, 1f, null);
						if (!dest.invalid) {
							PointF[] tex = GLUtil.FullTextureRect();
							int t = ch < 128 ? rp.FontBitmap.TextureAt(ch, out tex) : rp.NonAsciiCharacterTextureCache.Get(ch, cg, g.now);
							//入力済みの部分は薄く
							GL.Color4(fore.r, fore.g, fore.b, j < c.inputLen ? 0.5f : 1f);
							GL.DrawTexture(t, tex, dest.position);
						}
					}
					x += cols;
				}
				x += SEPARATOR_WIDTH;
			}
		}
	}
}
