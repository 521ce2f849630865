/*
 * Maps character groups to screen cells: full-width CJK takes two columns and every other group
 * one, while IsCJK accepts both CJK widths.
 */
using Selvotia.Document;

namespace Selvotia {
    #region 文字群
    public static class CharGroupUtil {
        public static int GetColumnsPerCharacter(CharGroup cg) {
            return cg == CharGroup.CJKZenkaku ? 2 : 1;
        }

        public static bool IsCJK(CharGroup cg) {
            return cg == CharGroup.CJKHankaku || cg == CharGroup.CJKZenkaku;
        }
    }
    #endregion
}
