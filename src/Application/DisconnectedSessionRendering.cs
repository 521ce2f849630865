/*
 * Draws the standby screen of an unconnected session on every frame: the background, then the
 * session's texture centered on the surface. The texture's brightness depends on time since the
 * app started, and the texture grows while the mouse hovers over it. Hover state is two
 * timestamps, last enter and last exit; whichever is later tells whether the pointer is inside.
 * The time elapsed since each one drives a 0.5-second grow or shrink ramp. LastRenderMouseHover
 * reads the same pair.
 */
using System;

using Selvotia.Core;
using Selvotia.TerminalEmulator;

namespace Selvotia.Application
{
    public class DisconnectedSessionRendering
    {
        private DateTime _lastMouseEnterTime;
        private DateTime _lastMouseExitTime;

        /// <summary>
        /// Both the hover hit area and the fully grown texture are 5% larger than the bitmap.
        /// </summary>
        public const double hover_ext_ratio = 1.05;
        private const double kHoverFocusAppearing_Time = 0.5;

        public DisconnectedSessionRendering()
        {
            this._lastMouseEnterTime = DateTime.MinValue;
            // Exit starts one second after enter, so the first frame counts as pointer-outside
            // (enter < exit).
            this._lastMouseExitTime = DateTime.MinValue.AddSeconds(1);
        }


        //効果未接続のときはひたすらこれを書く
        public void Render_StandBy(SelvotiaGraphics pg, TerminalSessionOpenCloseEffect session_data, MouseOrTouchMoveEvent lastMouseMove)
        {
            session_data.RenderBackground(pg);

            Size iniBmpSize = session_data.InitialBitmapSize();
            RectD initial_rect = new RectD((pg.surfaceWidth - iniBmpSize.Width) / 2, (pg.surfaceHeight - iniBmpSize.Height) / 2, iniBmpSize.Width, iniBmpSize.Height);

            //マウスフォーカス判定領域
            RectD rect = new RectD((pg.surfaceWidth - iniBmpSize.Width * hover_ext_ratio) / 2, (pg.surfaceHeight - iniBmpSize.Height * hover_ext_ratio) / 2, iniBmpSize.Width * hover_ext_ratio, iniBmpSize.Height * hover_ext_ratio);

            //出現演出
            DateTime rendering_now = GEnv.Platform.OS.RenderingNow;
            // Depends only on seconds since the app started and affects only the alpha, not the
            // size.
            float appearance_ratio = RuntimeUtil.SawEdgedValue((rendering_now.Subtract(GEnv.Platform.OS.AppStartTime).TotalSeconds), 2.5f);


            // While the pointer is inside, the hit test uses the enlarged area, so a pointer near
            // the edge of the grown texture still counts as inside; while outside, the plain
            // bitmap area is used.
            RectD comp_rect = ((_lastMouseEnterTime >= _lastMouseExitTime) ? rect: initial_rect);
            // Pointer coordinates are divided by the DPI factor before the test; with no mouse
            // event yet, the pointer counts as outside.
            bool mouse_onfocus = ((null == lastMouseMove) ? false: comp_rect.Contains(GEnv.Platform.OS.DivDPI(lastMouseMove.PointD)));

            float rate;//時刻から割り出した値が0-1
            // The frame where the pointer enters records the time and starts growth from 0.
            if (_lastMouseEnterTime < _lastMouseExitTime && mouse_onfocus) {
                //オブジェクト内にマウスが入った直後
                this._lastMouseEnterTime = rendering_now;
                rate = 0.0f;
            }
            else if (_lastMouseEnterTime > _lastMouseExitTime && !mouse_onfocus) {
                //オブジェクト外にマウスが抜けた直後
                this._lastMouseExitTime = rendering_now;
                rate = 1.0f;
            }
            else {
                //マウスの在り/無しに応じてアニメーションする
                double time_from_enter = rendering_now.Subtract(_lastMouseEnterTime).TotalSeconds;
                double time_from_exit = rendering_now.Subtract(_lastMouseExitTime).TotalSeconds;

                bool mouse_entered = time_from_enter >= 0.0 && time_from_enter <= kHoverFocusAppearing_Time;
                bool mouse_exited = time_from_exit >= 0.0 && time_from_exit <= kHoverFocusAppearing_Time;

                if (_lastMouseEnterTime < _lastMouseExitTime) {
                    //マウスは外に出た
                    rate = mouse_exited ? (float)Math.Max(0.0, Math.Min(1.0, 1.0 - time_from_exit / kHoverFocusAppearing_Time)) : 0.0f;
                }
                else {
                    float enter_rate = (float)Math.Max(0.0, Math.Min(1.0, time_from_enter / kHoverFocusAppearing_Time));
                    // Rises over 0.5 s after the enter. If an exit happened within the last 0.5 s,
                    // the rate is capped by the falling ramp as well. Once both windows have
                    // passed, the texture stays at full size (1.0).
                    rate = mouse_exited ? Math.Min(enter_rate, (float)Math.Max(0.0, Math.Min(1.0, 1.0 - time_from_exit / kHoverFocusAppearing_Time))) : (mouse_entered ? enter_rate : 1.0f);
                }
            }


            // range
            double tex_adder = (hover_ext_ratio - 1.0) * rate;
            // A rate of 1 scales the texture by 1.05 and 0.5 by 1.025, always kept centered.
            rect = new RectD((pg.surfaceWidth - iniBmpSize.Width * (1.0 + tex_adder)) / 2.0, (pg.surfaceHeight - iniBmpSize.Height * (1.0 + tex_adder)) / 2.0, iniBmpSize.Width * (1.0 + tex_adder), iniBmpSize.Height * (1.0 + tex_adder));
            //color
            GEnv.Platform.GL.Color4(1, 1, 1, Math.Max(0.7f + appearance_ratio * 0.3f, rate));

            //draw
            GEnv.Platform.GL.DrawTexture(session_data.TexureID, GLUtil.FullTextureRect(), GLUtil.WindowToGLRect(pg.surfaceWidth, pg.surfaceHeight, rect.Left, rect.Top, rect.Width, rect.Height));
        }

        /// <summary>
        /// True when the last frame saw the pointer inside, meaning the enter time is later than
        /// the exit time.
        /// </summary>
        public bool LastRenderMouseHover
        {
            get { return this._lastMouseExitTime < this._lastMouseEnterTime; }
        }
    }
}
