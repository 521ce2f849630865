/*
 * Base for caret styles. Subclasses read and write their own parameter objects as JSON, reload
 * settings and draw the caret from elapsed time. The shared fields describe an optional animation
 * texture whose frames are laid side by side.
 */
using Selvotia.TerminalEmulator;
using System.Drawing;
using Travis.IO;

namespace Selvotia {
    public abstract class AbstractCaretProfile {
        public string ID;
        
        public bool useTexture;
        public int frameCount;
        public int invisibleFrameCount;
        public int textureID;

        public Size basicPitch; 

        /// <summary>
        /// Splits the texture width into frameCount equal strips and returns the UV corners of
        /// strip frame, clockwise from top-left; with frameCount 4 and frame 1, X runs 0.25 to 0.5
        /// while Y spans 0 to 1.
        /// </summary>
        public PointF[] SourceUVRectAt(int frame) {
            float pitch = 1f / frameCount;
            PointF [] rect = new PointF[4];
            rect[0].X = frame * pitch;
            rect[0].Y = 0;
            rect[1].X = (frame + 1) * pitch;
            rect[1].Y = 0;
            rect[2].X = (frame + 1) * pitch;
            rect[2].Y = 1;
            rect[3].X = frame * pitch;
            rect[3].Y = 1;
            return rect;
        }
        public abstract object ParseParameter(JSONObject jo);
        public abstract JSONObject SerializeParameter(object pa);

        public abstract void ReloadPreference();
        public abstract void DrawCaret(SelvotiaGraphics g, RenderProfile rp, CaretPos caret, double elapsed_time,RenderingEffectInfo rei);

    }
}
