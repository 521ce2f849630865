/*
 * Passes quad, textured-quad and line-loop drawing to an OpenTKImpl instance, and turns a CGImage
 * into an OpenGL texture.
 */
using CoreGraphics;
using Selvotia.ClientOSX;

namespace Selvotia.OSX
{
    //OpenTKWrapperのうち描画(OpenTKImplと同じもの)とCGImageからのテクスチャ作成
    internal partial class OpenTKWrapper
    {
        private readonly OpenTKImpl _drawing = new OpenTKImpl();

        public void DrawTexture(int textureID, PointF[] src, PointF[] dest)
        {
            _drawing.DrawTexture(textureID, src, dest);
        }

        public void DrawQuads(PointF[] dest)
        {
            _drawing.DrawQuads(dest);
        }

        public void DrawLineLoop(PointF[] dest)
        {
            _drawing.DrawLineLoop(dest);
        }

        //CGImageをRGBAのバイト列に描いてテクスチャにする。black_to_transparentなら黒の画素を透明にする
        public static int CGImageToTexture(CGImage image, bool black_to_transparent)
        {
            int width=(int)image.Width;
            int height=(int)image.Height;
            // The buffer has four bytes per pixel and rows packed at width*4 bytes, matching the
            // bitmap context's 8-bit RGBA layout with premultiplied alpha last.
            byte[] data=new byte[width*height*4];
            using(CGColorSpace cs=CGColorSpace.CreateDeviceRGB())
            using(CGBitmapContext ctx=new CGBitmapContext(data, width, height, 8, width*4, cs, CGImageAlphaInfo.PremultipliedLast)) {
                ctx.DrawImage(new CGRect(0, 0, width, height), image);
            }
            if(black_to_transparent) {
                for(int i=0; i<data.Length; i+=4) {
                    // Only pixels whose red, green and blue are all exactly zero lose their alpha.
                    // Because alpha is premultiplied, zeroing the alpha byte alone still leaves a
                    // valid transparent pixel.
                    if(data[i]==0 && data[i+1]==0 && data[i+2]==0)
                        data[i+3]=0;
                }
            }
            return MemoryBitmapToTexture(data, width, height);
        }
    }
}
