/*
 * A plain value rectangle of doubles that can be built from a CGRect, with half-open containment,
 * field-wise equality and an invariant-culture text form.
 */
using System;
using System.Globalization;
using CoreGraphics;

namespace Selvotia {
	/// <summary>
	/// A rectangle of doubles beside PointD and SizeD. ToString() is stored in the preferences and read back by ParseUtil.ParseRect.
	/// </summary>
	public struct RectD {
		public double X, Y, Width, Height;

		public RectD(double x, double y, double w, double h) {
			X = x;
			Y = y;
			Width = w;
			Height = h;
		}
		public RectD(CGRect r) : this(r.X, r.Y, r.Width, r.Height) {
		}

		public double Left {
			get {
				return X;
			}
		}
		public double Top {
			get {
				return Y;
			}
		}

		public bool Contains(PointD p) {
			// The right and bottom edges are outside: with X = 0 and Width = 10, p.X = 10 is not
			// contained.
			return X <= p.X && p.X < X + Width && Y <= p.Y && p.Y < Y + Height;
		}

		public override bool Equals(object obj) {
			if (!(obj is RectD))
				return false;
			RectD r = (RectD)obj;
			return X == r.X && Y == r.Y && Width == r.Width && Height == r.Height;
		}
		public override int GetHashCode() {
			return X.GetHashCode() ^ Y.GetHashCode() ^ Width.GetHashCode() ^ Height.GetHashCode();
		}

		public override string ToString() {
			// The invariant culture keeps the dot as the decimal point, so (1.5, 2, 3, 4) gives
			// "1.5,2,3,4" in any locale.
			return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", X, Y, Width, Height);
		}
	}
}
