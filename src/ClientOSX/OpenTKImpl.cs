/*
 * Puts OpenTK's immediate-mode OpenGL calls behind IOpenTK, so shared rendering code can set
 * colour and blending, upload bitmaps as textures, and draw textured quads, filled quads and
 * outlines. Every call works on the GL context that is current on the calling thread.
 */
using System;
using Selvotia;
using OpenTK.Graphics.OpenGL;

namespace Selvotia.ClientOSX
{
	public class OpenTKImpl : IOpenTK {

		/// <summary>
		/// GL.GetError reports one pending error flag and clears it. Calling this after each
		/// suspect step therefore shows which step failed. Errors are only printed, never thrown.
		/// </summary>
		public void CheckError(string head) {
			ErrorCode ec = GL.GetError();
			if(ec!=ErrorCode.NoError)
				Console.WriteLine(head + ": " + ec);
		}

		public void Color4(float r, float g, float b, float a) {
			GL.Color4(r, g, b, a);
		}


		/// <summary>
		/// src gives two opposite texture corners and dest gives four screen corners in order
		/// around the quad. dest[0] gets (src0.X, src0.Y), dest[1] gets (src0.X, src1.Y), dest[2]
		/// gets (src1.X, src1.Y) and dest[3] gets (src1.X, src0.Y).
		/// </summary>
		public void DrawTexture(int textureID, PointF[] src, PointF[] dest) {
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
		public void DrawQuads(PointF[] dest) {
			GL.Begin(BeginMode.Quads);
			GL.Vertex2(dest[0].X, dest[0].Y);
			GL.Vertex2(dest[1].X, dest[1].Y);
			GL.Vertex2(dest[2].X, dest[2].Y);
			GL.Vertex2(dest[3].X, dest[3].Y);
			GL.End();
		}
		public void DrawLineLoop(PointF[] dest) {
			GL.Begin(BeginMode.LineLoop);
			GL.Vertex2(dest[0].X, dest[0].Y);
			GL.Vertex2(dest[1].X, dest[1].Y);
			GL.Vertex2(dest[2].X, dest[2].Y);
			GL.Vertex2(dest[3].X, dest[3].Y);
			GL.End();
		}

		/// <summary>
		/// The reverse mode gives src*(1-dst) + dst*(1-src), so drawing white over a colour yields
		/// its inverse. Otherwise the result is ordinary alpha blending.
		/// </summary>
		public void BlendFunc(bool reverse_color) {
			if(reverse_color)
				GL.BlendFunc(BlendingFactorSrc.OneMinusDstColor, BlendingFactorDest.OneMinusSrcColor);
			else
				GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
		}

		public int CreateTexture(SelvotiaBitmap bmp) {
			int texid;
			GL.GenTextures(1, out texid);
			GL.BindTexture(TextureTarget.Texture2D, texid);
			PixelInternalFormat pf = PixelInternalFormat.Rgba;
			// The buffer is read as BGRA bytes, four per pixel, so it must hold Width*Height*4
			// bytes. The texture stays bound when this returns.
			GL.TexImage2D(TextureTarget.Texture2D, 0, pf, bmp.Width, bmp.Height, 0, PixelFormat.Bgra, PixelType.UnsignedByte, bmp.PixelBuf);
			return texid;
		}
		public void DeleteTexture(int tid) {
			GL.DeleteTexture(tid);
		}
	}
}
