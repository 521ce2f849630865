// Stand-in for OpenTK's OpenGL binding (OpenTK.Graphics.OpenGL.GL): there is no GL context, so every call does nothing;
// texture names are still handed out distinct. The enums carry the GL constant values.
using System;
using System.Threading;

namespace OpenTK.Graphics.OpenGL
{
	public enum All { Linear = 0x2601, Repeat = 0x2901 }
	public enum ArrayCap { VertexArray = 0x8074, TextureCoordArray = 0x8078 }
	public enum BeginMode { LineLoop = 0x0002, Quads = 0x0007 }
	public enum BlendingFactorSrc { SrcAlpha = 0x0302, OneMinusDstColor = 0x0307 }
	public enum BlendingFactorDest { Zero = 0, OneMinusSrcColor = 0x0301, OneMinusSrcAlpha = 0x0303 }
	[Flags] public enum ClearBufferMask { DepthBufferBit = 0x0100, ColorBufferBit = 0x4000 }
	public enum EnableCap { Blend = 0x0BE2, Texture2D = 0x0DE1, VertexArray = 0x8074, TextureCoordArray = 0x8078 }
	public enum ErrorCode { NoError = 0 }
	public enum PixelFormat { Rgba = 0x1908, Bgra = 0x80E1 }
	public enum PixelInternalFormat { Rgba = 0x1908 }
	public enum PixelType { UnsignedByte = 0x1401 }
	public enum ShadingModel { Smooth = 0x1D01 }
	public enum TextureMinFilter { Linear = 0x2601 }
	public enum TextureParameterName { TextureMagFilter = 0x2800, TextureMinFilter = 0x2801, TextureWrapS = 0x2802, TextureWrapT = 0x2803 }
	public enum TextureTarget { Texture2D = 0x0DE1 }

	public struct Color4
	{
		public float R, G, B, A;

		public Color4(float r, float g, float b, float a) { R = r; G = g; B = b; A = a; }
	}

	public static class GL
	{
		private static int _lastTexture;

		/// <summary>
		/// Names come from one shared counter, 1, 2, 3 and so on. DeleteTexture frees nothing, so
		/// no name is given twice, where GL may hand a deleted name out again.
		/// </summary>
		public static int GenTexture() { return Interlocked.Increment(ref _lastTexture); }
		/// <summary>
		/// n is ignored and one name is written; OpenTK writes n names.
		/// </summary>
		public static void GenTextures(int n, out int textures) { textures = GenTexture(); }
		public static void DeleteTexture(int texture) { }
		public static void BindTexture(TextureTarget target, int texture) { }
		/// <summary>
		/// Always NoError, as nothing here records a GL error.
		/// </summary>
		public static ErrorCode GetError() { return ErrorCode.NoError; }

		public static void ShadeModel(ShadingModel mode) { }
		public static void ClearColor(System.Drawing.Color color) { }
		public static void ClearColor(Color4 color) { }
		public static void ClearDepth(double depth) { }
		public static void Clear(ClearBufferMask mask) { }
		public static void Enable(EnableCap cap) { }
		public static void EnableClientState(ArrayCap array) { }
		public static void BlendFunc(BlendingFactorSrc sfactor, BlendingFactorDest dfactor) { }
		public static void Viewport(int x, int y, int width, int height) { }
		public static void LoadIdentity() { }
		public static void Color4(float red, float green, float blue, float alpha) { }

		public static void TexParameter(TextureTarget target, TextureParameterName pname, int param) { }
		public static void TexParameter(TextureTarget target, TextureParameterName pname, float param) { }
		public static void TexImage2D(TextureTarget target, int level, PixelInternalFormat internalformat, int width, int height, int border, PixelFormat format, PixelType type, IntPtr pixels) { }
		public static void TexImage2D<T>(TextureTarget target, int level, PixelInternalFormat internalformat, int width, int height, int border, PixelFormat format, PixelType type, T[] pixels) where T : struct { }

		public static void Begin(BeginMode mode) { }
		public static void End() { }
		public static void TexCoord2(float s, float t) { }
		public static void Vertex2(float x, float y) { }
	}
}

namespace OpenTK.Input
{
	// Only here so that the program's `using OpenTK.Input;` resolves; it uses nothing from it.
	public static class InputNamespace { }
}
