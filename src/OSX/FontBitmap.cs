/*
 * Builds one OpenGL texture for a font, laid out as a grid of 16 glyph cells per row that starts
 * at character code 32. Built-in fonts come from a PNG in the app bundle, and system fonts are
 * rendered into an NSImage. The bundled Inconsolata image is used when neither source yields an
 * image. The constructor derives the cell pitch from the image's pixel size, and TextureAt turns a
 * character into the UV rectangle of its cell. The texture id stays zero until Load has run, and
 * Dispose releases both the texture and the image.
 */
using System;

using Selvotia.Core;
using Selvotia;

using AppKit;
using CoreGraphics;
using Foundation;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;

namespace Selvotia.OSX {
	public class FontBitmap : AbstractFontBitmap
	{
		private NSImage _rawBitmap;
		
		private int _commonTexture=0;
		private int _pitchW;
		private int _pitchH;
		private int _charsPerCol;
		
		private const int CHARS_PER_ROW=16;
		private const int CHARS_PER_COL=6;
		
		public FontBitmap(FontKey key)
		{
			_key = key;
			string fontpath = key.ID;
			int charsPerCol = CHARS_PER_COL;
			// The first five characters of a built-in ID are left out of the resource name. If no
			// PNG matches, inconsolata_M is tried, and any exception is swallowed so that
			// _rawBitmap stays null for the fallback below.
			if (key.fontType == FontKey.FontType.BuiltIn) {//The image raster is in the app bundle
				try {
                    var fontFullPath = NSBundle.MainBundle.PathForResource("Rendering/"+"char/" + fontpath.Substring(5),"png");
                    if(fontFullPath==null)
                        fontFullPath = NSBundle.MainBundle.PathForResource("Rendering/"+"char/" + "inconsolata_M", "png");
					_rawBitmap = new NSImage(fontFullPath,false);
					}
					catch (Exception) {
				}
				// Font_Roman images carry seven rows of glyphs instead of six.
				if (fontpath.StartsWith("Font_Roman"))
					charsPerCol = 7;
			}
			else {//system-installed font
				_rawBitmap = CreateDynamicFontBitmap(key);
			}
			// The fallback resets the row count to six, because a Font_Roman row count would no
			// longer match the image.
			if (_rawBitmap == null) {
				_rawBitmap = new NSImage(NSBundle.MainBundle.PathForResource("Inconsolata_M","png"));
				charsPerCol = CHARS_PER_COL;
			}
			
			
			// The pitch is the first representation's pixel size divided by the grid, so a 256x96
			// image with 6 rows gives 16x16 cells.
			NSImageRep rep=_rawBitmap.Representations()[0];
			_pitchW = (int)rep.PixelsWide/CHARS_PER_ROW;
			_pitchH = (int)rep.PixelsHigh/charsPerCol;
			_charsPerCol = charsPerCol;
			
			
		}

		public override int TextureAt(char ch, out PointF[] uv)
		{
			// Cells are counted from space (32). For 'A' (65), pos0 is 33, which gives column 1
			// and row 2, so the cell starts at (pitchW, 2*pitchH).
			int pos0=ch - 32;
			
			uv=GLUtil.TextureRect(_pitchW * CHARS_PER_ROW,_pitchH*_charsPerCol , _pitchW * (pos0 % CHARS_PER_ROW), _pitchH * (pos0 / CHARS_PER_ROW), _pitchW, _pitchH);
			return _commonTexture;
		}


		public int PitchW
		{
			get
			{
				return _pitchW;
			}
		}

		public int PitchH
		{
			get
			{
				return _pitchH;
			}
		}

		public override Size Pitch
		{
			get
			{
				return new Size(_pitchW, _pitchH);
			}
		}



		public override void Load() { //making the textures
			// Zero means the texture has not been built yet, so repeated Load calls upload only
			// once.
			if (_commonTexture == 0)
				BuildTextures();
		}


		private void BuildTextures() {
            var cgImage=_rawBitmap.CGImage;
			// System fonts are drawn white on black, so black is turned transparent for them;
			// bundle PNGs are uploaded as they are.
			bool key_black = _key.fontType == FontKey.FontType.SystemInstalled;
			_commonTexture = OpenTK.Graphics.OpenGL.GL.GenTexture();
            if(key_black)
                _commonTexture=OpenTKWrapper.CGImageToTexture_BlackToTransparent(cgImage);
            else
                _commonTexture=OpenTKWrapper.CGImageToTexture(cgImage);
		}
		public void Dispose() {
		    OpenTK.Graphics.OpenGL.GL.DeleteTexture(_commonTexture);
			_rawBitmap.Dispose();
		}

#region creating FontBitmap
		NSImage CreateDynamicFontBitmap(FontKey k)
		{
			//1. obtain the pitch of monspace font
			NSDictionary drawTextAttr = NSDictionary.FromObjectsAndKeys(new NSObject[] {
	            NSFont.FromFontName(k.ID, k.size),
				NSColor.White,
				NSColor.Black
			},
		    new NSObject[] {
                NSStringAttributeKey.Font,
				NSStringAttributeKey.ForegroundColor,
				NSStringAttributeKey.BackgroundColor
			});

            // The measurement runs with focus locked on a small scratch image, which is then
            // thrown away.
            var measureImage=new NSImage(new CoreGraphics.CGSize(48, 32));
            measureImage.LockFocus();
            //Compute the size of ASCII character
            CGSize size_of_AA=NSStringDrawing.StringSize("AA",drawTextAttr);
            var size_of_A = NSStringDrawing.StringSize("A",drawTextAttr);
            // The cell width is taken as the difference between the widths of "AA" and "A", so any
            // extra width counted once per string cancels out.
            int pitch_w = (int)Math.Ceiling(size_of_AA.Width- size_of_A.Width);
			int pitch_h = (int)Math.Ceiling(size_of_AA.Height);
            measureImage.UnlockFocus();
            measureImage.Dispose();
			
            // Rendered fonts always use 16 columns and six rows.
            var size=new CoreGraphics.CGSize(pitch_w * CHARS_PER_ROW,pitch_h * CHARS_PER_COL);
            var image=new NSImage(size);
			image.LockFocus();

			bool do_antialias = true;
			bool lcd = true;
			bool pixel_pos = true;
			
			NSGraphicsContext.CurrentContext.ShouldAntialias = do_antialias;
            CGContext ctx=NSGraphicsContext.CurrentContext.CGContext;
            ctx.SetShouldSmoothFonts(lcd);
            ctx.SetShouldSubpixelPositionFonts(pixel_pos);
            ctx.SaveState();

			// Only codes 33 to 126 are drawn, so the space cell stays empty. i % 16 equals (i -
			// 32) % 16 because 32 is a multiple of 16, which keeps the columns in line with
			// TextureAt.
			for (int i = 33; i < 127; i++) {
				var x = pitch_w * (i % CHARS_PER_ROW);
				var y = pitch_h * ((i - 32) / CHARS_PER_ROW);
				string strChar = new string((char)i, 1);
				CGSize s = NSStringDrawing.StringSize(strChar,drawTextAttr);
			    // Each glyph is centred in its cell. The row offset is subtracted from the image
			    // height because AppKit places the origin at the bottom left, while rows are
			    // counted from the top.
			    NSStringDrawing.DrawAtPoint(strChar,new CoreGraphics.CGPoint((int)(x + (pitch_w - s.Width) / 2), (int)(size.Height - (y + (pitch_h + s.Height) / 2))),drawTextAttr);
				
			}
			image.UnlockFocus();
			return image;
			
		}

#endregion creating FontBitmap
	}
}
