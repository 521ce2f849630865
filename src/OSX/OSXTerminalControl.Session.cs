/*
 * Draws the current session of the macOS terminal control through OpenGL, attaches and detaches
 * sessions, fits the character grid to the control bounds, and handles window shortcuts and wheel
 * scrolling. RenderRoot chooses one of four renderers from the session's open/close effect state
 * and whether it still has a connection. Each renderer sets a clear colour and swallows
 * AccessViolationException from the GL layer. AttachSession applies the session's render profile,
 * which computes the grid for the control size and resizes the document, terminal and transmission
 * only when the grid actually changes. Command or Option plus a digit activates a session by tab
 * position, and Option+Tab cycles through the sessions.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using OpenTK.Graphics.OpenGL;

using Selvotia.TerminalEmulator;

namespace Selvotia.OSX {
    public partial class OSXTerminalControl {
        #region RenderEngine
        void RenderRoot(SelvotiaGraphics pg) {
            // Performance sampling runs on every frame, even when only the empty background is
            // drawn.
            _impl.RenderingPerformance.Check(pg.now);
            TerminalSession session = _impl.CurrentSession;
            // A session without an open/close effect object is drawn as if there were no session,
            // since the disconnected and effect renderers read that effect.
            if (session == null || session.OpenCloseEffect == null) {
                RenderNoSession(pg);
                return;
            }
            SessionStatus effect;
            // While an open or close effect is under way, ClosingStage1, OpeningStage2 and Running
            // still show the live terminal; every other stage draws the animation instead.
            if (session.OpenCloseEffect.CheckUnderSessionEffect(out effect)) {
                //terminal stream effect
                if (effect == SessionStatus.ClosingStage1 || effect == SessionStatus.OpeningStage2 || effect == SessionStatus.Running)
                    RenderMain(pg);
                else
                    RenderOpenOrCloseEffectSession(pg, effect);
            }
            else {
                // Outside any effect, a session whose connection is gone shows the stand-by screen
                // instead of the terminal.
                if (session.TerminalConnection == null)
                    RenderDisconnectedSession(pg);
                else
                    RenderMain(pg);
            }
        }
        void RenderMain(SelvotiaGraphics pg) {
            TerminalEmulator.TerminalSession session = _impl.CurrentSession;
            TerminalEmulator.TerminalDocument document = session.Terminal.GetDocument();
            // The graphics context is given the document's current grid size before the viewer
            // renders with it.
            pg.terminalWidth = document.TerminalWidth;
            pg.terminalHeight = document.TerminalHeight;
            try {
                GL.ClearColor(new OpenTK.Graphics.OpenGL.Color4(0, 0, 0, 1));        // 黒くクリア
                _impl.Viewer.Render(pg);
            }
            catch (System.AccessViolationException) {
            }
        }
        void RenderNoSession(SelvotiaGraphics pg) {
            // A light grey background, 0.8 in each colour channel, marks the state with no
            // session.
            const float G = 0.8f;
            try {
                GL.ClearColor(new OpenTK.Graphics.OpenGL.Color4(G, G, G, 1f));
            }
            catch (System.AccessViolationException) {
            }
        }
        void RenderDisconnectedSession(SelvotiaGraphics pg) {
            try {
                TerminalEmulator.TerminalSession session = _impl.CurrentSession;
                GL.ClearColor(new OpenTK.Graphics.OpenGL.Color4(0, 0, 0, 1));        // 黒くクリア
                Application.TerminalSessionOpenCloseEffect effect = session.OpenCloseEffect;
                _impl.DisconnectedSessionRendering.Render_StandBy(pg, effect, _mouseHandlerManager.LastMouseMoveEvent);
            }
            catch (System.AccessViolationException) {
            }
        }
        void RenderOpenOrCloseEffectSession(SelvotiaGraphics pg, SessionStatus effect) {
            try {
                TerminalEmulator.TerminalSession session = _impl.CurrentSession;
                GL.ClearColor(new OpenTK.Graphics.OpenGL.Color4(0, 0, 0, 1));        // 黒くクリア
                Application.TerminalSessionOpenCloseEffect open_close_effect = session.OpenCloseEffect;
                // Only OpeningStage1 draws the opening animation; any other effect stage that
                // reaches here draws the closing one.
                if (effect == SessionStatus.OpeningStage1)
                    open_close_effect.Render_OpeningEffect(pg);
                else
                    open_close_effect.Render_ClosingEffect(pg);
            }
            catch (System.AccessViolationException) {
            }
        }
        #endregion
        #region SessionManager
        public void AttachSession(TerminalEmulator.TerminalSession session) {
            _impl.AttachSession(session);
            // The profile is applied after attaching because GetRenderProfile reads the newly
            // current session; the grid is then recomputed for this control's bounds.
            ApplyRenderProfile(GetRenderProfile());
        }
        public TerminalSession DetachSession() {
            return _impl.DetachSession();
        }
        public void StopRendering() {
            _impl.SetRenderingFlag(false);
        }
        public void DataArrived() {
            _impl.InternalDataArrived();
        }
        #endregion

        #region Interaction
        //return : whether session status is warm
        bool IsAcceptableUserInput() {
            // Input is refused while the viewer is disabled or once the connection has closed.
            if (!_impl.Viewer.EnabledEx || _impl.IsConnectionClosed()) {
                return false;
            }
            return true;
        }
        //FrameTerminalControl

        #region GUI Miscellaneous
        public RenderProfile GetRenderProfile() {
            TerminalSession session = _impl.CurrentSession;
            RenderProfile rp = session == null ? null : session.RenderProfile;
            // The global default is used when there is no session, or when the session has no
            // profile of its own.
            return rp == null ? GEnv.DefaultRenderProfile : rp;
        }

        public SizeI CalcTerminalSize(RenderProfile rp) {
            return CalcTerminalSize(rp, this.Bounds.Size);
        }
        private SizeI CalcTerminalSize(RenderProfile rp, CGSize sz) {
            // The vertical scrollbar width is counted as zero, so the full control width is
            // available for columns.
            double vscrollbarWidth = 0;
            double width = (double)sz.Width - vscrollbarWidth;
            double height = (double)sz.Height;
            //ターミナルの端に余白を残さないように切り捨てる
            int iw = (int)width;
            int ih = (int)height;
            // When the session needs shell-assist space at this height, one character row plus 6
            // pixels is taken from the bottom. For example, 400 px of height with a 16 px pitch
            // leaves 378 px for the grid.
            if (_impl.CurrentSession != null && _impl.CurrentSession.ShellAssistSpaceRequired(ih)) //下にEdit space分だけ隙間
                ih -= rp.Pitch.Height + 6;

            SizeI sizeI = rp.CalcTerminalSize(iw, ih);
            // The size is clamped to at least 1×1, so a tiny or collapsed view never yields an
            // empty or negative terminal.
            if (sizeI.Width <= 0)
                sizeI.Width = 1;
            if (sizeI.Height <= 0)
                sizeI.Height = 1;
            return sizeI;
        }
        private void ResizeTerminal(int width, int height) {
            TerminalDocument document = _impl.GetDocument();
            TerminalSession current = _impl.CurrentSession;
            //どうせ次のデータが大量に飛んでくるので全消し
            current.TransientDocumentList.Clear();
            //リサイズ
            document.Resize(width, height);
            // In application mode the scrolling region is reset to span the whole new height, rows
            // 0 through height-1.
            if (_impl.GetTerminal().TerminalMode == TerminalMode.Application)
                document.SetScrollingRegion(0, height - 1);

            _impl.GetTerminal().Reset();

            if (_VScrollBar != null && _VScrollBar.Enabled) {
                // Auto-scroll is judged before the knob proportion changes, because
                // IsAutoScrollMode reads KnobProportion and would otherwise see the new value.
                bool auto = IsAutoScrollMode();
                // The knob size is the visible share of the document. For example, 24 rows of a
                // 240-line document gives 0.1.
                _VScrollBar.KnobProportion = (float)height / (float)document.Size;
                if (auto)
                    _impl.MakeCurrentLineVisible();
            }

            //docがリサイズされたのでconnectionに通知して、カーソルなどがオーバーフローしないようにしてもらう
            current.TerminalTransmission.Resize(width, height);
        }


        private bool IsAutoScrollMode() {
            TerminalDocument document = _impl.GetDocument();
            // Auto-scroll holds only in normal mode, with the cursor line on or below the bottom
            // screen row, and with the scrollbar either disabled or at its end. The end is reached
            // when DoubleValue plus half the knob proportion is at least 1, e.g. 0.95 + 0.1/2 =
            // 1.0.
            return _impl.GetTerminal().TerminalMode == TerminalMode.Normal &&
                document.CurrentLineNumber >= document.TopLineNumber + document.TerminalHeight - 1 && //現在画面の一番下の行に留まっている
                (!_VScrollBar.Enabled || _VScrollBar.DoubleValue + _VScrollBar.KnobProportion / (float)2 >= 1); //スクロールバーが下限」
        }


        public void ApplyRenderProfile(RenderProfile prof) {
            //レンダ設定が変更されたら最適なリサイズを行う
            SizeI sz = CalcTerminalSize(prof);
            // The viewer gets the new profile before the size check, so it changes even when the
            // grid stays the same or the connection is closed.
            _impl.Viewer.SetPrivateRenderProfile(prof);

            //ここPocketTerminalだったので分岐に本来必要のないDisconnect関連を組み込んでしまっていた
            if (!_impl.IsConnectionClosed()) {
                //サイズが変わらない場合でも明示的にRenderをReserveする必要があるのでこれを通っておくことが実は重要
                //Resize通知を受けてRenderをreserveしてもらう。PreferenceChange専用のRenderReserveは無い
                if (sz.Width != _impl.GetDocument().TerminalWidth || sz.Height != _impl.GetDocument().TerminalHeight)
                    ResizeTerminal(sz.Width, sz.Height);
            }
        }
        #endregion

        #region IKeyHook
        //return value : whether event was actually processed
        bool ProcessWindowShortcutKey(NSEvent ev, TerminalEmulator.TerminalSession current) {
            MainWindow frame = _compartment.SelvotiaWindow;
            // The Command key is treated as the ctrl modifier here.
            bool ctrl = (ev.ModifierFlags & NSEventModifierMask.CommandKeyMask) != 0;
            bool alt = (ev.ModifierFlags & NSEventModifierMask.AlternateKeyMask) != 0;
            bool shift = (ev.ModifierFlags & NSEventModifierMask.ShiftKeyMask) != 0;
            ushort keycode = ev.KeyCode;

            //数字　はAlt+数字で直接セッションの切り替えに使用
            //タブキー	:	alt+Tab / alt+Shift+Tab 
            if ((ctrl || alt)) {
                List<Core.ISession> sl = GEnv.SessionManager.GetSessionListByTabOrder(frame.SelvotiaWindowNumber);
                // Digit shortcuts are tried first. A non-digit key, or a number beyond the session
                // count, falls through to the Tab handling.
                if (ProcessActivateSessionByAltKeyShortcut(sl, keycode)) {
                    return true;
                }
            }
            if (keycode == (ushort)NSKey.Tab && alt) {
                List<Core.ISession> sl = GEnv.SessionManager.GetSessionListByTabOrder(frame.SelvotiaWindowNumber);
                // With no current session, cycling starts from the window's last focused session.
                if (current == null) current = frame.LastFocusedSession();
                if (sl.Count == 0)
                    return false;
                // If the current session is not in the list, IndexOf gives -1, so Tab goes to the
                // first session and Shift+Tab to the last.
                int index = sl.IndexOf(current);
                index = shift ? index - 1 : index + 1;
                // The index wraps at both ends. With 3 sessions, Shift+Tab from index 0 goes to 2,
                // and Tab from index 2 goes to 0.
                if (index < 0) index = sl.Count - 1;
                if (index >= sl.Count) index = 0;
                frame.Command.ActivateSession((TerminalSession)sl[index]);
                return true;
            }
            return false;
        }

        //return value : whether event was actually processed
        bool ProcessActivateSessionByAltKeyShortcut(List<Core.ISession> sl, ushort keycode) {
            MainWindow window = _compartment.SelvotiaWindow;
            int n;
            if (KeyboardSupport.IsNumericKey(keycode, out n)) {
                // Digits are 1-based positions in tab order; 0, or a digit past the end of the
                // list, is left unhandled.
                if (n > 0 && n <= sl.Count) {
                    window.Command.ActivateSession((TerminalEmulator.TerminalSession)sl[n - 1]);
                    return true;
                }
            }
            return false;
        }
        #endregion
        #endregion
        #region IPlatformTerminalControl members
        public void TerminalMouseWheel(int delta) {
            TerminalEmulator.TerminalSession session = _impl.CurrentSession;
            if (!_impl.Viewer.EnabledEx)
                return;
            int wheel_scroll_amount = GEnv.Platform.Preferences.Terminal.WheelAmount;
            TerminalEmulator.ScrollBarValues vals = session == null ? null : session.Terminal.ScrollBarValues;
            // In application mode the wheel reaches the host as arrow keys, one per configured
            // wheel step: Up for a negative delta, Down otherwise.
            if (session != null && _impl.GetTerminal().TerminalMode == TerminalMode.Application) { //通知するのはアプリケーションモードの場合で、スクロールバーの移動はAppモードでも通常モードでも行われる
                for (int i = 0; i < wheel_scroll_amount; i++)
                    _impl.GetTerminalUserInput().ProcessSequenceKey(ModifierKeys.None, delta < 0 ? Key.UpArrow : Key.DownArrow);
            }
            else if (vals != null && vals.Enabled) {
                // Otherwise the scrollbar moves by delta times the wheel amount, divided by the
                // scrollable range and clamped to 0..1. For example, delta -1, amount 3, Maximum
                // 240 and LargeChange 40 move the value by -3/200 = -0.015.
                double d_delta = (double)delta * wheel_scroll_amount;
                double step = _VScrollBar.DoubleValue + d_delta / (double)(vals.Maximum - vals.LargeChange);
                if (step < 0)
                    step = 0;
                if (step > 1)
                    step = 1;
                _VScrollBar.DoubleValue = step;
                VScrollBarValueChanged(); //IRemoteScrollControlの仕様上
            }
        }

        public void OnGotFocusFromGLControl() {
            _impl.OnGotFocusFromUI();
        }
        public void OnLostFocusFromGLControl() {
            _impl.OnLostFocusFromUI();
        }
        #endregion
    }
}
