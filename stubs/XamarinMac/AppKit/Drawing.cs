// Stand-in for Xamarin.Mac's AppKit drawing classes: colors, fonts and images keep their values, text is measured from
// the font size, and every drawing call does nothing (there is no screen).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSColor : NSObject
	{
		private NSColor(nfloat r, nfloat g, nfloat b, nfloat a) { CGColor = new CGColor(r, g, b, a); }

		public CGColor CGColor { get; private set; }

		public static NSColor FromRgb(int red, int green, int blue) { return FromRgba(red, green, blue, 255); }
		public static NSColor FromRgba(int red, int green, int blue, int alpha) {
			return new NSColor(red / 255f, green / 255f, blue / 255f, alpha / 255f);
		}
		public static NSColor FromWhite(nfloat white, nfloat alpha) { return new NSColor(white, white, white, alpha); }

		public static NSColor Black { get { return FromWhite(0, 1); } }
		public static NSColor White { get { return FromWhite(1, 1); } }
		public static NSColor DarkGray { get { return FromWhite(1 / 3f, 1); } }
		public static NSColor LightGray { get { return FromWhite(2 / 3f, 1); } }
		public static NSColor Red { get { return new NSColor(1, 0, 0, 1); } }
		public static NSColor Blue { get { return new NSColor(0, 0, 1, 1); } }
		public static NSColor Orange { get { return new NSColor(1, 0.5f, 0, 1); } }
		public static NSColor Control { get { return FromWhite(0.93f, 1); } }
		public static NSColor ControlHighlight { get { return FromWhite(0.85f, 1); } }
		public static NSColor ControlLightHighlight { get { return FromWhite(1, 1); } }

		/// <summary>
		/// Both do nothing here; in AppKit, Set makes the color the current context's fill and
		/// stroke color, and SetFill makes it the fill color.
		/// </summary>
		public void Set() { }
		public void SetFill() { }
	}

	public class NSFont : NSObject
	{
		private NSFont(string name, nfloat size) {
			FontName = name;
			PointSize = size;
		}

		public string FontName { get; private set; }
		public nfloat PointSize { get; private set; }

		/// <summary>
		/// Always gives a font here, even for a name the machine lacks; AppKit gives null then.
		/// </summary>
		public static NSFont FromFontName(string fontName, nfloat fontSize) { return new NSFont(fontName, fontSize); }
		public static NSFont SystemFontOfSize(nfloat fontSize) { return new NSFont(".AppleSystemUIFont", fontSize); }

		internal static NSFont Create(string name, nfloat size) { return new NSFont(name, size); }
	}

	public class NSFontManager : NSObject
	{
		private static readonly NSFontManager _shared = new NSFontManager();

		private NSFontManager() { }

		public static NSFontManager SharedFontManager { get { return _shared; } }

		// The machine's font families as fontconfig lists them (fixed-pitch ones for FixedPitch); none without fontconfig.
		public string[] AvailableFontNamesWithTraits(NSFontTraitMask fontTraitMask) {
			try {
				ProcessStartInfo info = new ProcessStartInfo("fc-list", (fontTraitMask & NSFontTraitMask.FixedPitch) != 0 ? ":spacing=mono family" : ": family");
				info.RedirectStandardOutput = true;
				using(Process p = Process.Start(info)) {
					string text = p.StandardOutput.ReadToEnd();
					p.WaitForExit();
					SortedSet<string> names = new SortedSet<string>();
					foreach(string line in text.Split('\n'))
						if(line.Trim().Length > 0)
							names.Add(line.Split(',')[0].Trim());
					return new List<string>(names).ToArray();
				}
			}
			catch(Exception) {
				return new string[0];
			}
		}

		/// <summary>
		/// Traits and weight are ignored and the family is used as the font name; AppKit picks a
		/// member of the family with those traits, or gives null when none matches.
		/// </summary>
		public NSFont FontWithFamily(string family, NSFontTraitMask traits, nint weight, nfloat size) { return NSFont.Create(family, size); }
	}

	public class NSImageRep : NSObject
	{
		internal NSImageRep(nint pixelsWide, nint pixelsHigh) {
			PixelsWide = pixelsWide;
			PixelsHigh = pixelsHigh;
		}

		public nint PixelsWide { get; private set; }
		public nint PixelsHigh { get; private set; }
	}

	public class NSImage : NSObject
	{
		// The size of an image whose file is not a PNG.
		private static readonly CGSize UnknownSize = new CGSize(128, 96);

		public NSImage(CGSize size) { Size = size; }
		public NSImage(string fileName) : this(fileName, false) { }

		// As Xamarin.Mac, an image that cannot be made (here: its file does not exist) throws.
		public NSImage(string fileName, bool lazy) {
			if(fileName == null || !File.Exists(fileName))
				throw new Exception("NSImage: cannot load " + fileName);
			Size = ReadPngSize(fileName) ?? UnknownSize;
		}

		public CGSize Size { get; set; }
		public CGImage CGImage { get { return new CGImage((nint)Size.Width, (nint)Size.Height); } }

		public NSImageRep[] Representations() {
			return new[] { new NSImageRep((nint)Size.Width, (nint)Size.Height) };
		}

		public CGImage AsCGImage(ref CGRect proposedDestRect, NSGraphicsContext referenceContext, NSDictionary hints) { return CGImage; }

		/// <summary>
		/// No drawing happens: LockFocus makes no image context current, and Draw and DrawInRect
		/// paint nothing, where AppKit draws into the image or into the rectangle.
		/// </summary>
		public void LockFocus() { }
		public void UnlockFocus() { }
		public void Draw(CGRect rect) { }
		public void DrawInRect(CGRect dstSpacePortionRect, CGRect srcSpacePortionRect, NSCompositingOperation op, nfloat requestedAlpha) { }

		// Width and height from a PNG file's IHDR chunk; null when the file is no PNG.
		private static CGSize? ReadPngSize(string fileName) {
			byte[] h = new byte[24];
			using(FileStream s = File.OpenRead(fileName)) {
				if(s.Read(h, 0, 24) < 24)
					return null;
			}
			if(h[0] != 0x89 || h[1] != (byte)'P' || h[2] != (byte)'N' || h[3] != (byte)'G' || h[12] != (byte)'I' || h[13] != (byte)'H')
				return null;
			int w = (h[16] << 24) | (h[17] << 16) | (h[18] << 8) | h[19];
			int ht = (h[20] << 24) | (h[21] << 16) | (h[22] << 8) | h[23];
			return new CGSize(w, ht);
		}
	}

	public class NSGraphicsContext : NSObject
	{
		private static readonly NSGraphicsContext _current = new NSGraphicsContext();

		private NSGraphicsContext() { }

		/// <summary>
		/// Always the same context here; AppKit's CurrentContext is null while no drawing context
		/// is current.
		/// </summary>
		public static NSGraphicsContext CurrentContext { get { return _current; } }

		public CGContext CGContext { get; } = new CGContext();
		public bool ShouldAntialias { get; set; } = true;
	}

	public class NSBezierPath : NSObject
	{
		private NSBezierPath() { }

		public nfloat LineWidth { get; set; } = 1;

		public static NSBezierPath FromRoundedRect(CGRect rect, nfloat xRadius, nfloat yRadius) { return new NSBezierPath(); }
		public static void FillRect(CGRect rect) { }

		public void Fill() { }
		public void Stroke() { }
	}

	public static class NSStringAttributeKey
	{
		public static NSString Font { get; } = new NSString("NSFont");
		public static NSString ForegroundColor { get; } = new NSString("NSColor");
		public static NSString BackgroundColor { get; } = new NSString("NSBackgroundColor");
		public static NSString StrokeColor { get; } = new NSString("NSStrokeColor");
		public static NSString StrokeWidth { get; } = new NSString("NSStrokeWidth");
		public static NSString Link { get; } = new NSString("NSLink");
	}

	public static class NSStringDrawing
	{
		// The size the text takes in the attributes' font (12 points without one): narrow characters 0.6 em wide,
		// wide (East Asian) ones 1 em, each line 1.2 em high.
		public static CGSize StringSize(this string str, NSDictionary attributes) {
			NSFont font = attributes == null ? null : attributes[NSStringAttributeKey.Font] as NSFont;
			double em = font == null ? 12 : (double)font.PointSize;
			double widest = 0;
			foreach(string line in (str ?? String.Empty).Split('\n')) {
				double w = 0;
				foreach(char c in line)
					w += c < 0x1100 || (c >= 0xFF61 && c <= 0xFFDC) ? 0.6 : 1.0;
				widest = Math.Max(widest, w);
			}
			int lines = (str ?? String.Empty).Split('\n').Length;
			return new CGSize(widest * em, lines * em * 1.2);
		}

		public static void DrawAtPoint(this string str, CGPoint point, NSDictionary attributes) { }
		public static void DrawInRect(this string str, CGRect rect, NSDictionary attributes) { }
	}
}
