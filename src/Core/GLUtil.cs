/*
 * Builds four-point quads for texture rendering and converts between window pixels, normalized
 * texture coordinates and the OpenGL clip space of -1..1. Every quad uses the order top-left,
 * top-right, bottom-right, bottom-left, and MirrorX and ScaleRect depend on that order. Window and
 * texture coordinates grow downward from the top-left, while the GL results put +1 at the top.
 * CheckError passes through to the platform's GL object.
 */
using System;
using System.Drawing;

namespace Selvotia.Core
{
    public class GLUtil
    {

        /// <summary>
        /// Default of window mapping vertex array.
        /// </summary>
        public static PointF[] FullSurfaceRect()
        {
            // Covers the whole clip space: x runs from -1 to 1, and y runs from 1 at the top to -1
            // at the bottom.
            PointF[] result = new PointF[4];
            result[0] = new PointF(-1, 1); result[1] = new PointF(1, 1); result[2] = new PointF(1, -1); result[3] = new PointF(-1, -1);
            return result;
	    }

        /// <summary>
        /// Default of texture mapping.
        /// </summary>
        public static PointF[] FullTextureRect()
        {
            // Texture space has its origin at the top-left, so the same corner order runs from
            // (0,0) to (1,1).
            PointF[] result = new PointF[4];
            result[0] = new PointF(0, 0); result[1] = new PointF(1, 0); result[2] = new PointF(1, 1); result[3] = new PointF(0, 1);
            return result;
        }

        /// <summary>
        /// Create vertices map for texture. Relative to top left corner. 
        /// </summary>
        public static PointF[] TextureRect(int full_width, int full_height, float x, float y, float w, float h)
        {
            PointF[] result = new PointF[4];
            float left, right, top, bottom;
            // Divides pixel positions by the texture size. For a 512x256 texture and the region
            // x=128, y=64, w=64, h=32, this gives left 0.25, right 0.375, top 0.25 and bottom
            // 0.375.
            left = (x) / full_width;
            right = (x + w) / full_width;
            top = (y) / full_height;
            bottom = (y + h) / full_height;
            result[0] = new PointF(left, top);
            result[1] = new PointF(right, top);
            result[2] = new PointF(right, bottom);
            result[3] = new PointF(left, bottom);
            return result;
        }

        /// <summary>
        /// Convert window coordinate system to OpenGL's. Relative to top left corner.
        /// </summary>
        public static PointF[] WindowToGLRect(int surface_width, int surface_height, double x, double y, double w, double h)
        {
            // Pixels per unit of the 2-wide clip range. A zero surface size gives infinite
            // factors.
            double cx = 2.0 / surface_width;
            double cy = 2.0 / surface_height;
            PointF[] result = new PointF[4];
            float left, right, top, bottom;
            // Maps x from 0..width onto -1..1 and flips y so that the pixel top is +1. On an
            // 800x600 surface, the rect (0, 0, 400, 300) becomes left -1, right 0, top 1, bottom
            // 0.
            left = (float)(x * cx - 1.0);
            right = (float)((x + w) * cx - 1.0);
            top = (float)(1.0 - (y) * cy);
            bottom = (float)(1.0 - (y + h) * cy);
            result[0] = new PointF(left, top);
            result[1] = new PointF(right, top);
            result[2] = new PointF(right, bottom);
            result[3] = new PointF(left, bottom);
            return result;
        }

        /// <summary>
        /// Convert window coordinate system to OpenGL's. Relative to center.
        /// </summary>
        public static PointF[] WindowToGLPointFromCenterAndSize(int surface_width, int surface_height, double center_x, double center_y, double w, double h)
        {
            // Moves the centre to the top-left corner, then reuses WindowToGLRect; for example,
            // centre (400, 300) with size 200x100 starts at (300, 250).
            double width_half = w / 2.0;
            double height_half = h / 2.0;
            return WindowToGLRect(surface_width, surface_height, center_x - width_half, center_y - height_half, w, h);
        }

        /// <summary>
        /// Treats y as the top edge in an upward-growing space, so the bottom corners sit at y - h.
        /// </summary>
        public static PointF[] VertexArrayFromRect(float x, float y, float w, float h)
        {
            PointF[] s = new PointF[4];
            s[0] = new PointF(x, y); s[1] = new PointF(x + w, y); s[2] = new PointF(x + w, y - h); s[3] = new PointF(x, y - h);
            return s;
        }

        public static PointF[] MovePointFArray(PointF[] arr, float dx, float dy)
        {
            // PointF is a struct, so each s is a copy and the input array stays unchanged.
            PointF[] ret = new PointF[arr.Length];
            for (int i = 0; i < arr.Length; i++) {
                PointF s = arr[i];
                s.X += dx;
                s.Y += dy;
                ret[i] = s;
            }
            return ret;
        }
        /// <summary>
        /// Swaps left and right corners in each row, so a texture quad drawn with the result
        /// appears flipped horizontally. The input must have exactly the four-corner order.
        /// </summary>
        public static PointF[] MirrorX(PointF[] s)
        {
            PointF[] result = new PointF[4];
            result[0] = s[1];
            result[1] = s[0];
            result[2] = s[3];
            result[3] = s[2];
            return result;
        }

        public static PointF[] ScaleRect(PointF[] src, float scale)
        {
            //src index 0=top_left 1=top_right 2=bottome_right 3=bottom_left
            float x_ave = (src[0].X + src[1].X) * 0.5f;
            // The centre is taken from corner 0 and its neighbours, and the half-sizes keep their
            // sign. For the full clip quad at scale 0.5, y_half is (-1 - 1) * 0.5 * 0.5 = -0.5, so
            // corner 0 becomes (-0.5, 0.5) and the y direction is kept.
            float y_ave = (src[0].Y + src[3].Y) * 0.5f;
            float x_half = (src[1].X - src[0].X) * scale * 0.5f;
            float y_half = (src[3].Y - src[0].Y) * scale * 0.5f;
            PointF[] result = new PointF[4];
            result[0] = new PointF(x_ave - x_half, y_ave - y_half);
            result[1] = new PointF(x_ave + x_half, y_ave - y_half);
            result[2] = new PointF(x_ave + x_half, y_ave + y_half);
            result[3] = new PointF(x_ave - x_half, y_ave + y_half);
            return result;
        }

        //Doing this here removes dependency of platform dependent code from OpenGL renderers.
        public static void CheckError(string head)
        {
            // All renderer error checks go through this single call into GEnv.Platform.GL.
            GEnv.Platform.GL.CheckError(head);
        }
  
    }
}
