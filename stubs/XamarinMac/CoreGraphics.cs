// Stand-in for Xamarin.Mac's CoreGraphics: the geometry structs hold their values, the drawing context does nothing.
using System;

namespace CoreGraphics
{
	public struct CGPoint
	{
		public static readonly CGPoint Empty;
		public nfloat X;
		public nfloat Y;

		public CGPoint(nfloat x, nfloat y) { X = x; Y = y; }
		public CGPoint(double x, double y) { X = (nfloat)x; Y = (nfloat)y; }
		public CGPoint(float x, float y) { X = x; Y = y; }

		public override string ToString() { return "{" + X + ", " + Y + "}"; }
	}

	public struct CGSize
	{
		public static readonly CGSize Empty;
		public nfloat Width;
		public nfloat Height;

		public CGSize(nfloat width, nfloat height) { Width = width; Height = height; }
		public CGSize(double width, double height) { Width = (nfloat)width; Height = (nfloat)height; }
		public CGSize(float width, float height) { Width = width; Height = height; }

		public override string ToString() { return "{" + Width + ", " + Height + "}"; }
	}

	public struct CGRect
	{
		public static readonly CGRect Empty;
		public CGPoint Location;
		public CGSize Size;

		public CGRect(CGPoint location, CGSize size) { Location = location; Size = size; }
		public CGRect(nfloat x, nfloat y, nfloat width, nfloat height) { Location = new CGPoint(x, y); Size = new CGSize(width, height); }
		public CGRect(double x, double y, double width, double height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }
		public CGRect(float x, float y, float width, float height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }

		public nfloat X { get { return Location.X; } set { Location.X = value; } }
		public nfloat Y { get { return Location.Y; } set { Location.Y = value; } }
		public nfloat Width { get { return Size.Width; } set { Size.Width = value; } }
		public nfloat Height { get { return Size.Height; } set { Size.Height = value; } }
		public nfloat Right { get { return X + Width; } }
		public bool IsEmpty { get { return Width <= 0 || Height <= 0; } }

		public bool Contains(CGPoint point) {
			return point.X >= X && point.X < X + Width && point.Y >= Y && point.Y < Y + Height;
		}

		public override string ToString() { return "{" + Location + ", " + Size + "}"; }
	}

	public class CGColor
	{
		/// <summary>
		/// The components sit in public fields here; Xamarin.Mac's CGColor keeps them in its color
		/// space and exposes them through Components.
		/// </summary>
		public nfloat Red, Green, Blue, Alpha;

		public CGColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) { Red = red; Green = green; Blue = blue; Alpha = alpha; }
	}

	public class CGImage
	{
		/// <summary>
		/// This stub image holds only its width and height and no pixels, unlike a CoreGraphics
		/// CGImage, which wraps bitmap data.
		/// </summary>
		public CGImage(nint width, nint height) { Width = width; Height = height; }

		public nint Width { get; private set; }
		public nint Height { get; private set; }
	}

	// There is no screen: every drawing call does nothing.
	public class CGContext
	{
		public void SaveState() { }
		public void SetFillColor(CGColor color) { }
		public void SetStrokeColor(CGColor color) { }
		public void SetLineWidth(nfloat width) { }
		public void SetShouldSmoothFonts(bool shouldSmoothFonts) { }
		public void SetShouldSubpixelPositionFonts(bool shouldSubpixelPositionFonts) { }
		public void FillRect(CGRect rect) { }
		public void FillEllipseInRect(CGRect rect) { }
		public void StrokeEllipseInRect(CGRect rect) { }
		public void StrokeRectWithWidth(CGRect rect, nfloat width) { }
	}
}
