namespace Selvotia {
	/// <summary>
	/// A size in whole units, such as a terminal's columns and rows.
	/// </summary>
	public struct SizeI {
		public int Width, Height;
		public SizeI(int w, int h) {
			Width = w;
			Height = h;
		}
	}
}
