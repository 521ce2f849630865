using CoreGraphics;
using OpenTK.Graphics.OpenGL;

namespace Selvotia.OSX
{
    //OpenTKWrapperのうち描画とCGImageからのテクスチャ作成
    internal partial class OpenTKWrapper
    {
        public void DrawTexture(int textureID, PointF[] src, PointF[] dest)
        {
            GL.BindTexture(TextureTarget.Texture2D, textureID);
            GL.Begin(BeginMode.Quads);
            GL.TexCoord2(src[0].X, src[0].Y);
            GL.Vertex2(dest[0].X, dest[0].Y);
            GL.TexCoord2(src[0].X, src[1].Y);
            GL.Vertex2(dest[1].X, dest[1].Y);
            GL.TexCoord2(src[1].X, src[1].Y);
            GL.Vertex2(dest[2].X, dest[2].Y);
            GL.TexCoord2(src[1].X, src[0].Y);
            GL.Vertex2(dest[3].X, dest[3].Y);
            GL.End();
        }

        public void DrawQuads(PointF[] dest)
        {
            DrawVertices(BeginMode.Quads, dest);
        }

        public void DrawLineLoop(PointF[] dest)
        {
            DrawVertices(BeginMode.LineLoop, dest);
        }

        private static void DrawVertices(BeginMode mode, PointF[] dest)
        {
            GL.Begin(mode);
            for(int i=0; i<4; i++)
                GL.Vertex2(dest[i].X, dest[i].Y);
            GL.End();
        }

        //CGImageをRGBAのバイト列に描いてテクスチャにする。black_to_transparentなら黒の画素を透明にする
        public static int CGImageToTexture(CGImage image, bool black_to_transparent)
        {
            int width=(int)image.Width;
            int height=(int)image.Height;
            byte[] data=new byte[width*height*4];
            using(CGColorSpace cs=CGColorSpace.CreateDeviceRGB())
            using(CGBitmapContext ctx=new CGBitmapContext(data, width, height, 8, width*4, cs, CGImageAlphaInfo.PremultipliedLast)) {
                ctx.DrawImage(new CGRect(0, 0, width, height), image);
            }
            if(black_to_transparent) {
                for(int i=0; i<data.Length; i+=4) {
                    if(data[i]==0 && data[i+1]==0 && data[i+2]==0)
                        data[i+3]=0;
                }
            }
            return MemoryBitmapToTexture(data, width, height);
        }
    }
}
