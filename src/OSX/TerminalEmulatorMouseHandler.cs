/*
 * Terminal-level mouse handler, registered ahead of text selection in the control's
 * MouseHandlerManager. A left click while a disconnected session shows its standby hover starts a
 * connection. Mouse moves push or pop the pointing-hand cursor as that hover state changes. A
 * right-button release returns Stop; every other path returns Pass. _hovering_standby records
 * whether this handler has a pushed cursor outstanding, so each Push is matched by one Pop.
 */
using AppKit;
using CoreGraphics;

namespace Selvotia.OSX {
    class TerminalEmulatorMouseHandler : DefaultMouseHandler {

        private OSXTerminalControl _osx;
        Application.CommonTerminalControl _control;

        /// <summary>
        /// True exactly while this handler has pushed the pointing-hand cursor and not yet popped
        /// it.
        /// </summary>
        bool _hovering_standby;

        public TerminalEmulatorMouseHandler(OSXTerminalControl osx, Application.CommonTerminalControl control)
            : base("terminal") {
            _osx = osx;
            _control = control;
        }

        #region IMouseHandler

        public override Selvotia.TerminalEmulator.UIHandleResult OnMouseDown(MouseOrTouchEventBase args) {
            // When the viewer is not enabled, clicks pass through untouched.
            if (!_control.Viewer.EnabledEx)
                return TerminalEmulator.UIHandleResult.Pass;

            TerminalEmulator.TerminalSession current = _control.CurrentSession;
            // The hover flag comes from the last render of the disconnected session, so the click
            // counts only if that frame showed the standby area under the mouse.
            if (current != null && current.StatusInfo.currentStatus == TerminalEmulator.SessionStatus.NoConnection && _control.DisconnectedSessionRendering.LastRenderMouseHover && //standby状態
                    args.LeftButtonPressing) {
                //導入直したウィンドウをつかったクリックを探す
                if (!_control.StartConnect())
                    _osx.ManualFocus();
            }
            return TerminalEmulator.UIHandleResult.Pass;
        }

        public override Selvotia.TerminalEmulator.UIHandleResult OnMouseMove(MouseOrTouchEventBase args) {
            TerminalEmulator.TerminalSession current = _control.CurrentSession;
            if (current != null) {
                if (current.StatusInfo.currentStatus == TerminalEmulator.SessionStatus.NoConnection) {
                    // Pushes or pops only when the hover flag differs from the recorded state, so
                    // repeated moves over the same area change nothing.
                    bool sb = _control.DisconnectedSessionRendering.LastRenderMouseHover;
                    if (sb != _hovering_standby) {
                        //形状を戻す
                        if (sb)
                            NSCursor.PointingHandCursor.Push();
                        else
                            NSCursor.PointingHandCursor.Pop();
                    }
                    _hovering_standby = sb;
                }
                else if (_hovering_standby) { //接続したら形状を戻す
                    // The session has left NoConnection while the cursor was pushed, so it is
                    // popped once here. With no session at all, the state is left unchanged.
                    NSCursor.PointingHandCursor.Pop();
                    _hovering_standby = false;
                }
            }
            return TerminalEmulator.UIHandleResult.Pass;
        }

        public override Selvotia.TerminalEmulator.UIHandleResult OnMouseUp(MouseOrTouchEventBase args) {
            if (!_control.Viewer.EnabledEx)
                return TerminalEmulator.UIHandleResult.Pass;

            if (args.Device == MouseOrTouchEventDevice.ButtonRight) {
                // With mba set to ContextMenu, a right-button release calls ShowContextMenu at the
                // event position and returns Stop.
                TerminalEmulator.MouseButtonAction mba = TerminalEmulator.MouseButtonAction.ContextMenu;
                if (mba != TerminalEmulator.MouseButtonAction.Nothing) {
                    CGPoint pt = new CGPoint(args.X, args.Y);
                    if (mba == TerminalEmulator.MouseButtonAction.ContextMenu)
                        ShowContextMenu(pt);
                    else {
                        if (!_osx.AcceptsFirstResponder())
                            _osx.ManualFocus();
                    }
                    return TerminalEmulator.UIHandleResult.Stop;
                }
            }
            return TerminalEmulator.UIHandleResult.Pass;
        }
        #endregion

        public void ShowContextMenu(CGPoint pt) {
            TerminalEmulator.TerminalSession s = _control.CurrentSession;
            // Acts only when the session has a connection that is not closed; otherwise nothing
            // happens.
            if (s != null && s.TerminalConnection != null && !s.TerminalConnection.IsClosed) {
                if (!_osx.AcceptsFirstResponder())
                    _osx.ManualFocus();
            }
        }

    }
}
