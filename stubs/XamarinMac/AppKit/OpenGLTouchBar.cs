// Stand-in for Xamarin.Mac's OpenGL views and Touch Bar classes: there is no GL device and no Touch Bar, so they only keep their values.
using System;
using Foundation;
using OpenGL;

namespace AppKit
{
	public class NSOpenGLPixelFormat : NSObject
	{
		public NSOpenGLPixelFormat(params object[] attribs) { Attributes = attribs; }

		public object[] Attributes { get; private set; }
	}

	public class NSOpenGLContext : NSObject
	{
		private NSView _view;

		public NSOpenGLContext(NSOpenGLPixelFormat format, NSOpenGLContext shareContext) { PixelFormat = format; }

		public NSOpenGLPixelFormat PixelFormat { get; private set; }
		public CGLContext CGLContext { get; } = new CGLContext();

		// Attaching the context to a view gives it a surface (see NSView.HasSurface).
		public NSView View {
			get { return _view; }
			set {
				_view = value;
				if(value != null && !value.HasSurface) {
					value.HasSurface = true;
					value.SurfaceNeedsUpdate();
				}
			}
		}

		public bool SwapInterval { get; set; }

		public void MakeCurrentContext() { }
		public void Update() { }
		public void FlushBuffer() { }
	}

	public class NSTouchBar : NSObject
	{
		public NSTouchBar() { }

		public INSTouchBarDelegate Delegate { get; set; }
		public string[] DefaultItemIdentifiers { get; set; }
	}

	public class NSTouchBarItem : NSObject
	{
		public NSTouchBarItem(string identifier) { Identifier = identifier; }

		public string Identifier { get; private set; }
	}

	public class NSCustomTouchBarItem : NSTouchBarItem
	{
		public NSCustomTouchBarItem(string identifier) : base(identifier) { }

		public NSView View { get; set; }
	}

	public abstract class NSTouchBarDelegate : NSObject, INSTouchBarDelegate
	{
		protected NSTouchBarDelegate() { }

		public virtual NSTouchBarItem MakeItem(NSTouchBar touchBar, string identifier) { return null; }
	}
}
