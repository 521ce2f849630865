/*
 * Gives the renderer a thin OpenGL layer over OpenTK on macOS. It sets colour and blend mode,
 * creates and deletes textures, and converts AppKit images, Core Graphics images or raw RGBA byte
 * arrays into texture ids. NSImage uploads become a CGImage first and then go to the two-argument
 * CGImageToTexture, whose flag is false for plain uploads and true for the BlackToTransparent
 * variant. The font and character texture code calls these static helpers directly.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;

namespace Selvotia.OSX
{
    internal partial class OpenTKWrapper : IOpenTK
    {
        public OpenTKWrapper ()
        {
        }
         
        public void CheckError(string head)
        {
            // Reading the GL error also clears the error flag, so a later check reports only newer
            // errors.
            var err=OpenTK.Graphics.OpenGL.GL.GetError();
            if (err!=OpenTK.Graphics.OpenGL.ErrorCode.NoError) {
            }
        }
        public void Color4(float r,float g,float b,float a)
        {
            OpenTK.Graphics.OpenGL.GL.Color4( r, g, b, a);
        }

        /// <summary>
        /// With reverse_color, the result is source times (1 - destination), so a white source
        /// inverts what lies beneath it. Otherwise normal alpha blending is used.
        /// </summary>
        public void BlendFunc(bool reverse_color)
        {
            if(reverse_color)
                OpenTK.Graphics.OpenGL.GL.BlendFunc(BlendingFactorSrc.OneMinusDstColor,BlendingFactorDest.Zero);
            else
                OpenTK.Graphics.OpenGL.GL.BlendFunc(BlendingFactorSrc.SrcAlpha,BlendingFactorDest.OneMinusSrcAlpha);
        }

        public int CreateTexture(SelvotiaBitmap bmp)
        {
            // The bitmap must be an OSXSelvotiaBitmap, because the cast would fail on any other
            // type.
            NSImage img=((OSXSelvotiaBitmap)bmp).NSImage;
            return NSImageToTexture(img);
        }

        public void DeleteTexture(int tid)
        {
            OpenTK.Graphics.OpenGL.GL.DeleteTexture(tid);
        }

        
        /// <summary>
        /// The filter and wrap settings apply to whichever texture is currently bound, so a texture
        /// must be bound before this is called.
        /// </summary>
        public static void AdjustTextureAttributes()
        {
            uint int_param=(uint)OpenTK.Graphics.OpenGL.All.Linear;
            OpenTK.Graphics.OpenGL.GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, int_param);
            OpenTK.Graphics.OpenGL.GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, int_param);
            //テクスチャの外側は繰り返す設定
            int_param=(uint)OpenTK.Graphics.OpenGL.All.Repeat;
            OpenTK.Graphics.OpenGL.GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, int_param);
            OpenTK.Graphics.OpenGL.GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, int_param);            
            
        }
        
        
        public static int NSImageToTexture(AppKit.NSImage image)
        {
            CGRect sz=CGRect.Empty;
            
            CGImage img=image.AsCGImage(ref sz,null,null);
            

            return CGImageToTexture(img);
           
        }

        public static int CGImageToTexture(CGImage image)
        {
            return CGImageToTexture(image,false);
        }
        public static int CGImageToTexture_BlackToTransparent(CGImage image)
        {
            return CGImageToTexture(image,true);
        }
        
        
        /// <summary>
        /// data must hold width * height * 4 bytes in RGBA order, starting with the first row in
        /// memory.
        /// </summary>
        public static int MemoryBitmapToTexture(byte[] data, int width, int height)
        {
            //テクスチャオブジェクトIDを取得
            int tid =OpenTK.Graphics.OpenGL.GL.GenTexture();
            var err=OpenTK.Graphics.OpenGL.GL.GetError();
            if (err!=OpenTK.Graphics.OpenGL.ErrorCode.NoError) {
            }
            
            //テクスチャをVideoMemoryに読み込む
            OpenTK.Graphics.OpenGL.GL.BindTexture(TextureTarget.Texture2D, tid);
            
            OpenTK.Graphics.OpenGL.GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
            OpenTK.Graphics.OpenGL.GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMinFilter.Linear);
            
            OpenTK.Graphics.OpenGL.GL.TexImage2D<byte>(TextureTarget.Texture2D, 0,
                PixelInternalFormat.Rgba, width, height, 0,
                PixelFormat.Rgba, PixelType.UnsignedByte, data);
            data=null;
            
            // Unbinding keeps later texture calls from changing this texture by accident.
            OpenTK.Graphics.OpenGL.GL.BindTexture(TextureTarget.Texture2D, 0);//unbinded
            
            return tid;
        }
    }
}
