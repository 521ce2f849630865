/*
 * Lightweight value types for points and sizes in double, float and integer forms, with
 * component-wise arithmetic, plus a tolerance check. Inside namespace Selvotia these names are
 * found before System.Drawing types brought in by using directives at file level.
 */
using System;

namespace Selvotia{
	/// <summary>
	/// GeometryRelated structures
	/// </summary>

	//----------------- ドキュメント指向の2Dベクタ(ポイント)
	public struct PointD {
		public double X, Y;
        public PointD(double x, double y) {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Compares the doubles exactly, so values that differ only by rounding error are unequal.
        /// </summary>
        public override bool Equals(object obj) {
            return (obj is PointD) && X == ((PointD)obj).X && Y == ((PointD)obj).Y;
        }

        public override int GetHashCode() {
            // XOR makes (1,2) and (2,1) hash alike, which is allowed because only equal points
            // must share a hash.
            return X.GetHashCode() ^ Y.GetHashCode();
        }

        /// <summary>
        /// Shifting a point by a size gives a point; subtracting two points also gives a point, not
        /// a size.
        /// </summary>
        public static PointD operator +(PointD p, SizeD s) {
            return new PointD(p.X + s.Width, p.Y + s.Height);
        }

        public static PointD operator -(PointD p, SizeD s) {
            return new PointD(p.X - s.Width, p.Y - s.Height);
        }
        public static PointD operator +(PointD p, PointD q) {
            return new PointD(p.X + q.X, p.Y + q.Y);
        }

        public static PointD operator -(PointD p, PointD q) {
            return new PointD(p.X - q.X, p.Y - q.Y);
        }

        public static PointD operator *(PointD p, double k) {
            return new PointD(p.X * k, p.Y * k);
        }

        public static PointD operator /(PointD p, double k) {
            return new PointD(p.X / k, p.Y / k);
        }


        /// <summary>
        /// The float offsets are widened to double before adding.
        /// </summary>
        public PointD Offset(float dx, float dy) {
            return new PointD(X + dx, Y + dy);
        }
	}

    public struct SizeD {
        public double Width, Height;
        public SizeD(double w, double h) {
            Width = w;
            Height = h;
        }
        public static SizeD operator +(SizeD s, SizeD t) {
            return new SizeD(s.Width + t.Width, s.Height + t.Height);
        }

        public static SizeD operator -(SizeD s, SizeD t) {
            return new SizeD(s.Width - t.Width, s.Height - t.Height);
        }
        public static SizeD operator *(SizeD s, double k) {
            return new SizeD(s.Width * k, s.Height * k);
        }

        public static SizeD operator /(SizeD s, double k) {
            return new SizeD(s.Width / k, s.Height / k);
        }
    }

    public struct PointF {
        public float X, Y;
        public PointF(float x, float y) {
            X = x;
            Y = y;
        }
    }

    public struct Point {
        public int X, Y;
        public Point(int x, int y) {
            X = x;
            Y = y;
        }
    }

    public struct Size {
        public int Width, Height;
        public Size(int w, int h) {
            Width = w;
            Height = h;
        }

        public static Size operator +(Size s, Size t) {
            return new Size(s.Width + t.Width, s.Height + t.Height);
        }

        public static Size operator -(Size s, Size t) {
            return new Size(s.Width - t.Width, s.Height - t.Height);
        }
        public static Size operator *(Size s, int k) {
            return new Size(s.Width * k, s.Height * k);
        }

        /// <summary>
        /// Integer division truncates toward zero, so Size(7,5)/2 is (3,2).
        /// </summary>
        public static Size operator /(Size s, int k) {
            return new Size(s.Width / k, s.Height / k);
        }

        public static explicit operator SizeD(Size s) {
            return new SizeD(s.Width, s.Height);
        }

        /// <summary>
        /// Math.Round defaults to banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4.
        /// </summary>
        public static Size Round(double w, double h) {
            return new Size((int)Math.Round(w), (int)Math.Round(h));
        }
    }

	public class GeometryUtil {
        /// <summary>
        /// Compares magnitudes only, so signs are ignored and 2 and -2 count as close; 1.0005 and 1
        /// pass, while 1.002 and 1 do not. Both bounds are strict.
        /// </summary>
        public static bool CloseEnough(double a, double b) {
            const double ESP = 0.001;
            double abs_a = Math.Abs(a), abs_b = Math.Abs(b);
            return (abs_a < (abs_b + ESP) && (abs_a + ESP) > abs_b);
        }

    }
}
