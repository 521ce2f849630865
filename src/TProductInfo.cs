/*
 * Gives the version text shown to users, taken from GConst.VersionString.
 */
namespace Selvotia {
	public static class TProductInfo {
		public static string VersionForDisplay {
			get {
				return GConst.VersionString;
			}
		}
	}
}
