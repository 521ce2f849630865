/*
 * Holds a window index plus a row and column position, with value equality, hashing, ordering by
 * window then row then column, and a "<w:r:c>" text form.
 */
namespace Selvotia.Core
{
	/// <summary>
	/// 圧縮されたセッション情報記憶用のクラス
	/// </summary>
	public class CompartmentPointer
	{
		public int windowIndex;
		public int row;
		public int column;

		public CompartmentPointer(int wi, int r, int c)
		{
			windowIndex = wi;
			row = r;
			column = c;
		}

		public override bool Equals(object obj)
		{
			CompartmentPointer t = obj as CompartmentPointer;
			return t!=null && t.windowIndex==windowIndex && t.row==row && t.column==column;
		}
		public override int GetHashCode()
		{
			// Folds the three numbers into one value; e.g. <1:2:3> hashes as 123.
			return (windowIndex*100+row*10+column).GetHashCode();
		}
		public int CompareTo(CompartmentPointer t)
		{
			int diff = windowIndex-t.windowIndex;
			if(diff!=0) return diff;
			diff = row-t.row;
			if(diff!=0) return diff;
			return column-t.column;
		}

		public override string ToString() {
			return string.Format("<{0}:{1}:{2}>", windowIndex, row, column);
		}
	}
}
