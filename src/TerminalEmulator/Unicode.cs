/*
 * Character width by Unicode block: East Asian wide and fullwidth characters are CJKZenkaku and
 * take two cells, halfwidth katakana and hangul are CJKHankaku, everything else, box drawing
 * included, is LatinHankaku. Cells hold UTF-16 chars, so characters outside the BMP have no cell
 * of their own.
 */
namespace Selvotia.TerminalEmulator {
	public static class Unicode {
		public static CharGroup GetCharGroup(char ch) {
			if (ch < 0x1100)
				return CharGroup.LatinHankaku;
			if (ch <= 0x115F) //Hangul Jamo (初声)
				return CharGroup.CJKZenkaku;
			if (ch < 0x2E80)
				return ch == 0x2329 || ch == 0x232A ? CharGroup.CJKZenkaku : CharGroup.LatinHankaku;
			if (ch <= 0x303E) //CJK部首、記号と句読点
				return CharGroup.CJKZenkaku;
			if (ch < 0x3041)
				return CharGroup.LatinHankaku;
			if (ch <= 0x33FF) //ひらがな、カタカナ、CJK互換
				return CharGroup.CJKZenkaku;
			if (ch <= 0x4DBF) //CJK統合漢字拡張A
				return CharGroup.CJKZenkaku;
			if (ch <= 0x9FFF) //CJK統合漢字
				return CharGroup.CJKZenkaku;
			if (ch <= 0xA4CF) //彝文字
				return CharGroup.CJKZenkaku;
			if (ch >= 0xA960 && ch <= 0xA97F) //Hangul Jamo 拡張A
				return CharGroup.CJKZenkaku;
			if (ch >= 0xAC00 && ch <= 0xD7A3) //ハングル音節
				return CharGroup.CJKZenkaku;
			if (ch >= 0xF900 && ch <= 0xFAFF) //CJK互換漢字
				return CharGroup.CJKZenkaku;
			if (ch >= 0xFE10 && ch <= 0xFE19) //縦書き形
				return CharGroup.CJKZenkaku;
			if (ch >= 0xFE30 && ch <= 0xFE6F) //CJK互換形、小字形
				return CharGroup.CJKZenkaku;
			if (ch >= 0xFF01 && ch <= 0xFF60) //全角英数
				return CharGroup.CJKZenkaku;
			if (ch >= 0xFF61 && ch <= 0xFFDC) //半角カナ、半角ハングル
				return CharGroup.CJKHankaku;
			if (ch >= 0xFFE0 && ch <= 0xFFE6) //全角記号
				return CharGroup.CJKZenkaku;
			return CharGroup.LatinHankaku;
		}
	}
}
