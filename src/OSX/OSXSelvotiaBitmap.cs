/*
 * Wraps an NSImage as a platform bitmap that can report its size and upload itself as an OpenGL
 * texture.
 */
using System;

using Selvotia;

using AppKit;
using CoreGraphics;
using Foundation;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;

namespace Selvotia.OSX {
	public class OSXSelvotiaBitmap : SelvotiaBitmap {
		private NSImage _image;
		
		public OSXSelvotiaBitmap(string path)  {
	        _image=new NSImage(path);
	
		}
		
		
		public OSXSelvotiaBitmap(NSImage img) {
			_image=img;
		}
		
		/// <summary>
		/// Width and Height come from the image size in points, truncated to whole numbers.
		/// </summary>
		public override int Height {
			get {
				return (int)_image.Size.Height;
			}
		}
		public override int Width {
			get {
				return (int)_image.Size.Width;
			}
		}

		public override int ToGLTexture()
		{
		    return OpenTKWrapper.NSImageToTexture(_image);
		}

		public NSImage NSImage {
			get {
				return _image;
			}
		}

		public static OSXSelvotiaBitmap FromResource(string resourceName)
		{
		    // Resources are looked up in the main bundle with a jpg extension.
		    return new OSXSelvotiaBitmap(NSBundle.MainBundle.PathForResource(resourceName, "jpg"));
		}

		public static OSXSelvotiaBitmap FromFile(string path)
		{
			return new OSXSelvotiaBitmap (new NSImage (path));
		}

		/// <summary>
		/// A "builtin:" name has its eight-character prefix removed and maps to a bundled JPEG, so
		/// "builtin:sky" loads Rendering/bg/sky-min.jpg. Any other name is opened as a file path.
		/// </summary>
		public static OSXSelvotiaBitmap FromFileOrResource(string n) {
			if (n.StartsWith("builtin:")) {
                return FromResource("Rendering/bg/"+n.Substring(8)+"-min");
			}
			else
				return FromFile(n);
		}

	}
}
