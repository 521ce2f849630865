// Stand-in for Xamarin.Mac (CoreGraphics): a bitmap context over a caller's byte buffer.
// There is no renderer: drawing an image into it leaves the buffer as it is.
using System;

namespace CoreGraphics
{
	public enum CGImageAlphaInfo { None = 0, PremultipliedLast = 1, PremultipliedFirst = 2, Last = 3, First = 4 }

	public class CGColorSpace : IDisposable
	{
		public static CGColorSpace CreateDeviceRGB() { return new CGColorSpace(); }
		public void Dispose() { }
	}

	public class CGBitmapContext : CGContext, IDisposable
	{
		public CGBitmapContext(byte[] data, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace, CGImageAlphaInfo bitmapInfo) { }
		public void DrawImage(CGRect rect, CGImage image) { }
		public void Dispose() { }
	}
}
