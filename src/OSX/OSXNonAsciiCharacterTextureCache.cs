/*
 * Renders single characters on demand into their own OpenGL textures for the base terminal cache.
 * Each glyph is drawn in white, centred in a cell-sized NSImage, uploaded, and the image is then
 * freed. A Tag made of a font name and a cell pitch identifies the configuration, comparing equal
 * by value.
 */
using System;

using Selvotia.Document;
using Selvotia;

using AppKit;
using CoreGraphics;
using Foundation;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;

namespace Selvotia.OSX
{
	public class OSXNonAsciiCharacterTextureCache :Selvotia.TerminalEmulator.NonAsciiCharacterTextureCache
	{
	//member fields
		private OSXNonAsciiCharacterTextureCache.Tag _tag;
		private Size _pitch;
		private NSDictionary _drawTextAttr; //CreateCharacterTexture uses this
	
		
		public class Tag {
		public string fontName;
		public Size pitch;
		public Tag(string f, Size s) {
			fontName = f; pitch = s;
		}
		/// <summary>
		/// Tags compare by font name and pitch, which lets equal configurations match in hashed
		/// collections.
		/// </summary>
		public override bool Equals(object obj)
		{
			Tag o = (Tag)obj;
			return fontName == o.fontName && pitch.Equals(o.pitch);
		}
		public override int GetHashCode()
		{
			return fontName.GetHashCode() + pitch.GetHashCode();
		}
	}
	
	//public members
        public OSXNonAsciiCharacterTextureCache(OSXNonAsciiCharacterTextureCache.Tag tag)
		{
			_tag=tag;
			_pitch = tag.pitch;
			
			// The font size is 80% of the cell height, which leaves vertical margin around the
			// glyph.
			_drawTextAttr = NSDictionary.FromObjectsAndKeys(new NSObject[] {
            NSFont.FromFontName(_tag.fontName,_pitch.Height * 0.8f),
			NSColor.White
			           },new NSObject[] {
                NSStringAttributeKey.Font,
			NSStringAttributeKey.ForegroundColor
			});
	    }
	
#region implementation
	
	protected override int CreateCharacterTexture(char ch, CharGroup grp)
	{  
		// Full-width CJK characters take two cells, so a pitch of 8x16 gives a 16x16 image.
		int n = (grp == CharGroup.CJKZenkaku) ? 2 : 1;
		int w =_pitch.Width*n;
		int h = _pitch.Height;
		
		var image=new NSImage(new CoreGraphics.CGSize(w,h));
        image.LockFocus();
        string strChar = new string(ch, 1);
        
		CGSize sz=NSStringDrawing.StringSize(strChar,_drawTextAttr);
		NSStringDrawing.DrawAtPoint(strChar,new CoreGraphics.CGPoint((w - sz.Width)/2, (h - sz.Height)/2),_drawTextAttr);
		image.UnlockFocus();
		
		var tid=OpenTKWrapper.NSImageToTexture(image);
		image.Dispose(); //NSObject subclass
   
		return tid;
		
    }

    protected override int CreateBoldCharTexture(char ch, FontKey font)
    {
        // Bold textures are always a single cell wide, whatever the character's width.
        int w=_pitch.Width;
        int h=_pitch.Height;
        var image=new NSImage(new CoreGraphics.CGSize(w,h));
        image.LockFocus();
        string strChar = new string(ch, 1);

        // A bold variant of the family is requested first; if none is returned, the plain font
        // with that name is used instead.
        var theFont=NSFontManager.SharedFontManager.FontWithFamily(font.ID,NSFontTraitMask.Bold,0,font.size);
        if(theFont==null) theFont=NSFont.FromFontName(font.ID,font.size);
        var attr=NSDictionary.FromObjectsAndKeys(new NSObject[] {theFont,
            NSColor.White
        },new NSObject[] {      NSStringAttributeKey.Font,
            NSStringAttributeKey.ForegroundColor
        });
        
        CGSize sz=NSStringDrawing.StringSize(strChar,attr);
		NSStringDrawing.DrawAtPoint(strChar,new CoreGraphics.CGPoint((w - sz.Width)/2, (h - sz.Height)/2),attr);
		image.UnlockFocus();
		theFont.Dispose();
		var tid=OpenTKWrapper.NSImageToTexture(image);
		image.Dispose(); //NSObject subclass

        return tid;
    }
#endregion

	}
}
