/*
 * Turns mouse events on the terminal view into character-cell text selection and, while the
 * session is running, also forwards each down, move and up event to an XTerm terminal so it can
 * report mouse activity. Mouse-down starts or restarts a selection at the clicked cell. Mouse-move
 * grows that selection, scrolling the view when the pointer leaves the visible rows. Mouse-up
 * fixes it. All three handlers first map window pixels to a column and row, and they share the
 * viewer's single TextSelection object, whose state (Empty, Pivot, Expansion, Fixed) decides what
 * each event does.
 */
using System;
using AppKit;
using Selvotia.TerminalEmulator;

using Selvotia.Document;
using CoreGraphics;

namespace Selvotia.OSX
{
    /// <summary>
    /// Implements text selection by left mouse button.
    /// </summary>
    internal class TextSelectionUIHandler : DefaultMouseHandler
    {
        /// <summary>
        /// Terminal control that gives access to the document viewer, the current session, the
        /// vertical scroll bar, the frame size and the mouse handler manager.
        /// </summary>
        private OSXTerminalControl _viewer;

        public TextSelectionUIHandler(OSXTerminalControl v)
            : base("textselection")
        {
            _viewer = v;
        }

        /// <summary>
        /// Forwards the press to the terminal before any selection check, so mouse reporting still
        /// works when selection is disabled or a non-left button is used. Only a left press then
        /// begins a selection.
        /// </summary>
        public override UIHandleResult OnMouseDown(MouseOrTouchEventBase args)
        {
            CharacterDocumentViewer viewer = _viewer.CommonPart.Viewer;
            if (!viewer.EnabledEx)
                return UIHandleResult.Pass;

            CGPoint pos = new CGPoint(args.X, args.Y);
            int textX, textY;
            MousePosToTextPos(pos.X, pos.Y, out textX, out textY);

            if (_viewer.CurrentSession.StatusInfo.currentStatus == SessionStatus.Running)
            {
                XTerm xterm = _viewer.CurrentSession.Terminal as XTerm;
                if (xterm != null)
                    xterm.ProcessMouse(TerminalMouseAction.ButtonDown, args.ToCommonMouseButton(), ModifierKeys.None, textY, textX);
            }

            if (!_viewer.GetRenderProfile().TextSelectionAllowd)
                return UIHandleResult.Pass;

            if (args.Device != MouseOrTouchEventDevice.ButtonLeft)
                return UIHandleResult.Pass;

            // Takes focus on a left press so that later keyboard and copy actions go to this
            // control.
            if (!_viewer.Selvotia_IsFocused)
                _viewer.ManualFocus();

            CharacterDocument doc = viewer.TerminalDocument;
            // The document is locked while the selection is anchored so that the line lookup and
            // the line number stay consistent with each other.
            lock (doc)
            {
                int lineno = viewer.TerminalDocument.TopLineNumber + textY;
                TextSelection selection = viewer.TextSelection;
                // A finished selection is discarded so the press starts a new one rather than
                // extending the old one.
                if (selection.State == SelectionState.Fixed)
                    selection.Clear();
                if (lineno <= doc.LastLineNumber)
                {
                    RangeType newrange;
                    // Repeated presses at the same pixel cycle the unit through Char, Word, Line
                    // and back to Char. A press at any other pixel starts at Char. For example, a
                    // third press on one spot after Char and then Word selects the whole line.
                    if (selection.StartX != pos.X || selection.StartY != pos.Y)
                        newrange = RangeType.Char;
                    else
                        newrange = selection.PivotType == RangeType.Char ? RangeType.Word : selection.PivotType == RangeType.Word ? RangeType.Line : RangeType.Char;
                    GLine pivot = doc.FindLine(lineno);
                    selection.StartSelection(pivot, textX, newrange, (int)pos.X, (int)pos.Y);
                }

                // Capture is returned even when the press lands below the last line and no
                // selection is started.
                return UIHandleResult.Capture;
            }
        }

        /// <summary>
        /// Extends the active selection while the left button is held. It works only in the Pivot
        /// or Expansion state and keeps the same unit (char, word or line) that the press chose.
        /// </summary>
        public override UIHandleResult OnMouseMove(MouseOrTouchEventBase args)
        {
            CharacterDocumentViewer viewer = _viewer.CommonPart.Viewer;
            if (!viewer.EnabledEx)
                return UIHandleResult.Pass;

            CGPoint pos = new CGPoint(args.X, args.Y);
            int textX, textY;
            MousePosToTextPos(pos.X, pos.Y, out textX, out textY);

            if (_viewer.CurrentSession.StatusInfo.currentStatus == SessionStatus.Running)
            {
                XTerm xterm = _viewer.CurrentSession.Terminal as XTerm;
                if (xterm != null)
                    xterm.ProcessMouse(TerminalMouseAction.MouseMove, args.ToCommonMouseButton(), ModifierKeys.None, textY, textX);
            }

            if (!args.LeftButtonPressing)
                return UIHandleResult.Pass;

            TextSelection selection = viewer.TextSelection;
            if (selection.State == SelectionState.Fixed || selection.State == SelectionState.Empty)
                return UIHandleResult.Pass;

            CharacterDocument doc = viewer.TerminalDocument;
            int topLineNumber = viewer.TerminalDocument.TopLineNumber;
            Size fontSize = viewer.GetRenderProfile().Pitch;

            // An unmoved pointer leaves the selection as it is but keeps the capture.
            if (selection.StartX == pos.X && selection.StartY == pos.Y)
                return UIHandleResult.Capture;

            // Negative rows and columns are kept here, so a pointer dragged above the view gives a
            // line before TopLineNumber. That negative line drives the scroll-up branch below.
            MousePosToTextPos_AllowNegative(pos.X, pos.Y, out textX, out textY);
            // Number of whole rows that fit in the frame. For example, a frame 400 high with
            // 16-pixel rows gives 25. Zero rows leave nothing to select into.
            int bottomIndex = (int)Math.Floor(_viewer.Frame.Height / fontSize.Height);
            if (bottomIndex <= 0)
                return UIHandleResult.Pass;
            int renzokuLineNumber = topLineNumber + textY;

            GLine actline = doc.FindLineOrEdge(renzokuLineNumber);
            TextSelection.TextPoint newpos = selection.ConvertSelectionPosition(actline, textX);
            // The converted position is clamped to lines that exist in the document.
            newpos.Line = RuntimeUtil.AdjustIntRange(newpos.Line, doc.FirstLineNumber, doc.LastLineNumber);

            // Span of the document in lines, used with bottomIndex to turn a target line into a
            // scroll-bar fraction between 0 and 1.
            int scrpos = doc.LastLineNumber - doc.FirstLineNumber;
            if (this._viewer.VScrollBar.Enabled)
            {
                // scroll to newpos.Line
                var sb = _viewer.VScrollBar;
                // When dragging above the view, the bar moves so the target line becomes the top
                // row.
                if (renzokuLineNumber < topLineNumber)
                {
                    sb.DoubleValue = (newpos.Line - (double)doc.FirstLineNumber) / (scrpos - bottomIndex + 1);
                }
                else if (newpos.Line >= topLineNumber + bottomIndex)
                {
                    int i = newpos.Line - (doc.FirstLineNumber + bottomIndex - 1);
                    if (i < 0)
                        i = 0;
                    if (i > scrpos - bottomIndex)
                        i = scrpos - bottomIndex + 1;
                    sb.DoubleValue = i / (double)(scrpos - bottomIndex + 1);
                }
                _viewer.VScrollBarValueChanged(); //setting DoubleValue sends no action
            }
            else
            {
                // Without a scroll bar the selection cannot reach beyond the rows on screen.
                newpos.Line = RuntimeUtil.AdjustIntRange(newpos.Line, topLineNumber, topLineNumber + bottomIndex - 1);
            }

            RangeType pivottype = selection.PivotType;
            GLine gl = doc.FindLine(newpos.Line);
            selection.ExpandTo(gl, newpos.Column, pivottype);

            return UIHandleResult.Capture;
        }

        /// <summary>
        /// Forwards the release to the terminal. On a left release it fixes a selection in
        /// progress, or clears it when none was started.
        /// </summary>
        public override UIHandleResult OnMouseUp(MouseOrTouchEventBase args)
        {
            CharacterDocumentViewer viewer = _viewer.CommonPart.Viewer;
            if (!viewer.EnabledEx)
                return UIHandleResult.Pass;

            CGPoint pos = new CGPoint(args.X, args.Y);
            int textX, textY;
            MousePosToTextPos(pos.X, pos.Y, out textX, out textY);

            if (_viewer.CurrentSession.StatusInfo.currentStatus == SessionStatus.Running)
            {
                XTerm xterm = _viewer.CurrentSession.Terminal as XTerm;
                if (xterm != null)
                    xterm.ProcessMouse(TerminalMouseAction.ButtonUp, args.ToCommonMouseButton(), ModifierKeys.None, textY, textX);
            }

            TextSelection selection = viewer.TextSelection;
            if (args.Device == MouseOrTouchEventDevice.ButtonLeft)
            {
                if (selection.State == SelectionState.Expansion || selection.State == SelectionState.Pivot)
                    selection.FixSelection(); //マウスアップ時にコミット
                else
                    selection.Clear();
            }
            // Capture is reported only while this handler holds the capture, so another handler's
            // release passes through.
            return _viewer.MouseHandlerManager.CapturingHandler == this ? UIHandleResult.Capture : UIHandleResult.Pass;
        }

        /// <summary>
        /// Converts pixels to a zero-based column and row, clamped at 0. For example, with an 8x16
        /// pitch, a dpi ratio of 1, a frame height of 400 and a point at (42, 350): the y is
        /// flipped to 50, the column is (42-2)/8 = 5 and the row is (50-2)/16 = 3.
        /// </summary>
        private void MousePosToTextPos(double mouseX, double mouseY, out int textX, out int textY)
        {
            mouseX /= SelvotiaRoot.Preferences.Fixed.dpiXRatio;
            mouseY /= SelvotiaRoot.Preferences.Fixed.dpiYRatio;
            var pitch = _viewer.CommonPart.Viewer.GetRenderProfile().Pitch;
            // 前後各辺に2pxの隙間を作っているのでそれを踏まえた位置計算を行なう
            mouseY = _viewer.Frame.Height - mouseY;
            textX = RuntimeUtil.AdjustIntRange((int)Math.Floor((mouseX - 2) / pitch.Width), 0, int.MaxValue);
            textY = RuntimeUtil.AdjustIntRange((int)Math.Floor((mouseY - 2) / pitch.Height), 0, int.MaxValue);
        }

        /// <summary>
        /// Same mapping without the lower clamp, so points left of or above the text area give
        /// negative cells.
        /// </summary>
        private void MousePosToTextPos_AllowNegative(double mouseX, double mouseY, out int textX, out int textY)
        {
            mouseX /= SelvotiaRoot.Preferences.Fixed.dpiXRatio;
            mouseY /= SelvotiaRoot.Preferences.Fixed.dpiYRatio;
            var pitch = _viewer.CommonPart.Viewer.GetRenderProfile().Pitch;
            // 前後各辺に2pxの隙間を作っているのでそれを踏まえた位置計算を行なう
            mouseY = _viewer.Frame.Height - mouseY;
            textX = (int)Math.Floor((mouseX - 2) / pitch.Width);
            textY = (int)Math.Floor((mouseY - 2) / pitch.Height);
        }
    }
}
