/*
 * Draws one tab of the window's tab strip and handles its mouse input, while SessionDragging holds
 * the static state for dragging a tab's session onto a pane. SetContent must run before drawing:
 * it builds and measures the label and computes the desired size used by layout, the tracking area
 * and the background. Presses go to the owning TabList as left, right or middle, and a left press
 * on the close box counts as middle. Moving 6 points after a press starts a drag, and release
 * moves the session to the compartment under the pointer. DrawRect also paints a miniature of the
 * current split.
 */
using System;
using System.Drawing;
using CoreGraphics;
using AppKit;
using Foundation;
using Selvotia.TerminalEmulator;
using Selvotia.Core;
using static Selvotia.Application.WindowLayout;

namespace Selvotia.OSX {
    public class TabButton : NSView {
        /// <summary>
        /// For indicator colors, the bright variants mark a session its compartment is showing and
        /// the dark ones a session hidden there. Orange is used while there is no connection and
        /// the status is not an error, terminated or closing state.
        /// </summary>
        private static NSColor _iconbrush_OtherCompartment = NSColor.DarkGray;
        private static NSColor _iconbrush_Disconnected_Visible = NSColor.FromRgba(192, 0, 0, 255);
        private static NSColor _iconbrush_Disconnected_Hidden = NSColor.FromRgba(96, 0, 0, 255);
        private static NSColor _iconbrush_Negotiating = NSColor.Orange;
        private static NSColor _iconbrush_Connected_Visible = NSColor.FromRgba(32, 255, 0, 255);
        private static NSColor _iconbrush_Connected_Hidden = NSColor.FromRgba(0, 96, 0, 255);
        private static NSColor _invisibleSessionBackBrush = NSColor.FromRgba(240, 240, 240, 255);
        private static NSColor _focusedSessionBorderBrush = NSColor.FromRgba(0, 128, 192, 255);
        private static NSColor _visibleSessionBorderBrush = NSColor.FromRgba(192, 192, 224, 255);
        /// <summary>
        /// Both attribute dictionaries share this font, and hover only switches the text from dark
        /// gray to black. The size measured with the normal dictionary therefore also fits the
        /// hovered text.
        /// </summary>
        private static NSFont _font = NSFont.FromFontName("Helvetica", 14);
        private static NSDictionary _normalDrawTextDic = NSDictionary.FromObjectsAndKeys(
            new NSObject[]{_font, NSColor.DarkGray},
            new NSObject[]{NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor}
        );
        private static NSDictionary _hoverDrawTextDic = NSDictionary.FromObjectsAndKeys(
            new NSObject[]{_font, NSColor.Black},
            new NSObject[]{NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor}
        );
        private static NSImage _closeButtonImage = new NSImage(NSBundle.MainBundle.PathForResource("closebutton_x", "png"));
        /// <summary>
        /// Fixed tab height; the label, the close box and the icon are each centered vertically
        /// against it.
        /// </summary>
        private static float _controlHeight = 22f;
        private bool _mouseHover = false;
        private CGRect _iconRect;
        private string _labelText;
        private CGSize _textSize;
        private bool _sessionVisible;
        private bool _sessionFocused;
        private CGSize _desiredSize;
        private MainWindow _window;
        private TabList _parent;
        private TerminalSession _tag;
        public TabButton(MainWindow window, TabList parent) {
            _window = window;
            _parent = parent;
        }
        public TerminalSession Tag {
            get {
                return _tag;
            }
            set {
                _tag = value;
            }
        }
        public MainWindow SelvotiaWindow {
            get {
                return _window;
            }
        }
        public CGSize DesiredSize {
            get {
                return _desiredSize;
            }
        }

        /// <summary>
        /// Horizontal layout: the icon sits in the first 20 points, the label starts at x=20, then
        /// come half the margin, the 12-point close box and the other half. A label 60 wide gives a
        /// desired width of 20+60+12+6=98, with the close box spanning 83 to 95.
        /// </summary>
        private const float labelAreaX = 20.0f;
        private const float closeButtonSize = 12.0f;
        private const float closeButtonMargin = 6.0f;
        private bool _on_close_button = false;
        private NSTrackingArea _trackingArea;
        private CGPoint _mouseDownPoint;
        private CGRect GetLabelRect() {
            // With a text height of 16, the label starts at y=(22-16)/2=3.
            return new CGRect(labelAreaX, (_controlHeight - _textSize.Height) / 2, _textSize.Width, _textSize.Height);
        }

        private CGRect GetCloseButtonRect() {
            // The close box starts 3 points after the label and is centered vertically at
            // y=(22-12)/2=5.
            return new CGRect(labelAreaX + _textSize.Width + closeButtonMargin / 2, (_controlHeight - closeButtonSize) / 2, closeButtonSize, closeButtonSize);
        }

        public override void DrawRect(CGRect dirtyRect) {
            try {
                NSGraphicsContext nsgctx = NSGraphicsContext.CurrentContext;
                // The background and border cover the desired size, not the bounds, so they match
                // the frame TabList assigns from DesiredSize.
                NSBezierPath round_rect = NSBezierPath.FromRoundedRect(new CGRect(CGPoint.Empty, _desiredSize), 6, 6);
                if(_mouseHover) {
                    NSColor.White.Set();
                } else {
                    NSColor.ControlLightHighlight.Set();
                }
                round_rect.Fill();
                round_rect.LineWidth = 1;
                _focusedSessionBorderBrush.Set();
                round_rect.Stroke();
                round_rect.Dispose();

                NSStringDrawing.DrawInRect(_labelText, GetLabelRect(), _mouseHover ? _hoverDrawTextDic : _normalDrawTextDic);

                // The close box fill turns red while MouseMoved reports the pointer over it, and
                // the image is then drawn on top in the same rectangle.
                round_rect = NSBezierPath.FromRoundedRect(GetCloseButtonRect(), 2, 2);
                (_on_close_button ? NSColor.Red : NSColor.DarkGray).Set();
                round_rect.Fill();
                NSColor.Red.Set();
                round_rect.Stroke();
                round_rect.Dispose();
                _closeButtonImage.Draw(GetCloseButtonRect());

                // The column count comes from the first row, so each row is taken to have that
                // many widths. A split with no rows throws here, and the catch below reports it.
                var current_sp = _window.LocalWindowInfo.splitInfo[_window.LocalWindowInfo.currentSplit];
                CompartmentPointer current_cptr = _tag.CurrentCompartmentPtr;
                int rows = current_sp.rows.Length;
                int columns = current_sp.rows[0].widths.Length;
                for(int r = 0; r < rows; r++)
                    for(int c = 0; c < columns; c++) {
                        // CreateRect returns an empty rect for the cell a T-split merges into its
                        // neighbor, so that cell is skipped.
                        CGRect rect = CreateRect(current_sp, r, c);
                        if(rect.IsEmpty)
                            continue;
                        NSColor brush;
                        // Only the cell at the session's own compartment gets a state color; every
                        // other cell is dark gray.
                        if(current_cptr.row == r && current_cptr.column == c)
                            brush = CompartmentIndicatorBrush(_tag, _window.FindCompartment(_tag.CurrentCompartmentPtr));
                        else
                            brush = _iconbrush_OtherCompartment;
                        nsgctx.CGContext.SetFillColor(brush.CGColor);
                        // Cell rects grow downward from the icon's top, while AppKit's y axis
                        // points up, so y is flipped inside the 14-point icon. A cell at y=0 with
                        // height 5 is drawn at iconY+14-0-5.
                        nsgctx.CGContext.FillRect(new CGRect(new CGPoint(_iconRect.X + rect.X, _iconRect.Y + _iconRect.Height - rect.Y - rect.Height), rect.Size));
                    }
            } catch(Exception ex) {
                // Any exception while drawing is reported instead of leaving DrawRect.
                RuntimeUtil.ReportException(ex);
            }
        }
        
        public override void MouseEntered(NSEvent theEvent) {
            base.MouseEntered(theEvent);
            _mouseHover = true;
            NeedsDisplay = true;
            // Hovering changes the tab's look, so the parent strip is asked to lay out again.
            _parent.NeedsLayout = true;
        }
        
        public override void MouseExited(NSEvent theEvent) {
            base.MouseExited(theEvent);
            _mouseHover = false;
            _parent.NeedsLayout = true;
            // Leaving also clears the close-box hover, so the red fill does not stay when the
            // pointer exits through the close box.
            _on_close_button = false;
            NeedsDisplay = true;
        }

        public override void MouseMoved(NSEvent theEvent) {
            base.MouseMoved(theEvent);
            // The window point is converted to view coordinates and tested against the close box.
            // Only a change of state redraws and swaps the cursor, so moving within either region
            // does nothing.
            bool on_close_button = GetCloseButtonRect().Contains(ConvertPointFromView(theEvent.LocationInWindow, null));
            if(_on_close_button != on_close_button) {
                _on_close_button = on_close_button;
                NeedsDisplay = true;
                if(_on_close_button) {
                    NSCursor.PointingHandCursor.Set();
                } else {
                    NSCursor.ArrowCursor.Set();
                }
            }
        }

        public override void ViewDidMoveToWindow() {
            base.ViewDidMoveToWindow();
            UpdateTrackingAreas();
        }

        public override void UpdateTrackingAreas() {
            // The previous area is removed first so that only one tracking area exists at a time.
            // The new area spans _desiredSize, so it covers the tab only once SetContent has set
            // that size and tracking areas are rebuilt.
            if(_trackingArea != null) {
                RemoveTrackingArea(_trackingArea);
            }
            _trackingArea = new NSTrackingArea(new CGRect(new CGPoint(0, 0), _desiredSize),
                                               NSTrackingAreaOptions.ActiveAlways
                                               | NSTrackingAreaOptions.MouseMoved
                                               | NSTrackingAreaOptions.MouseEnteredAndExited,
                                               this,
                                               null);
            AddTrackingArea(_trackingArea);
        }

        public override void MouseDown(NSEvent theEvent) {
            base.MouseDown(theEvent);
            // The press point is recorded for the drag threshold in MouseDragged; a press on the
            // close box is then reported as middle, which TabList handles by terminating the
            // session.
            _mouseDownPoint = theEvent.LocationInWindow;
            _parent.OnTabButtonMouseDown(this, _on_close_button ? Selvotia.TerminalEmulator.MouseButtons.Middle : Selvotia.TerminalEmulator.MouseButtons.Left);
        }
        public override void MouseDragged(NSEvent theEvent) {
            base.MouseDragged(theEvent);
            CGPoint p = theEvent.LocationInWindow;
            if(SessionDragging.IsDragging) {
                SessionDragging.Dragging(p);
            } else if(!SessionDragging.IsDragging && (Math.Abs(_mouseDownPoint.X - p.X) + Math.Abs(_mouseDownPoint.Y - p.Y) >= 6)) {
                SessionDragging.StartDrag(_tag, this);
            }
        }
        public override void RightMouseDown(NSEvent theEvent) {
            base.RightMouseDown(theEvent);
            _parent.OnTabButtonMouseDown(this, Selvotia.TerminalEmulator.MouseButtons.Right);
        }
        public override void OtherMouseDown(NSEvent theEvent) {
            base.OtherMouseDown(theEvent);
            _parent.OnTabButtonMouseDown(this, Selvotia.TerminalEmulator.MouseButtons.Middle);
        }
        public override void MouseUp(NSEvent theEvent) {
            base.MouseUp(theEvent);
            // A release ends the drag even when no compartment is hit; EndDrag then only clears
            // the drag state.
            if(SessionDragging.IsDragging) {
                SessionDragging.EndDrag(theEvent.LocationInWindow);
            }
        }
        public void SetContent(int tabindex, TerminalSession session) {
            Selvotia.Core.CompartmentPointer ptr = session.CurrentCompartmentPtr;
            // Indexes 0 to 8 get a 1-based number prefix, so index 0 shows "1: caption", and index
            // 9 and later show the caption alone.
            if (tabindex <= 8) {
                _labelText = string.Format("{0}: {1}", tabindex + 1, session.Caption);
            } else {
                _labelText = session.Caption;
            }
            Compartment cp = _window.FindCompartment(ptr);
            // The session counts as visible when its compartment's terminal is showing it. It
            // counts as focused when, in addition, the window's focused compartment pointer equals
            // its own.
            TerminalSession visibles = cp.Terminal.CurrentSession;
            _sessionVisible = visibles == session;
            _sessionFocused = _sessionVisible && _window.FocusedCompartmentPointer == ptr;
            _textSize = NSStringDrawing.StringSize(_labelText, _normalDrawTextDic);

            float h_center = _controlHeight / 2;
            // With h_center at 11, the icon's y is 11-8=3.
            _iconRect = new CGRect(2, h_center - 8, 14, 14); //icon(image)のサイズ
            _desiredSize = new CGSize(labelAreaX + _textSize.Width + closeButtonSize + closeButtonMargin, _controlHeight);
        }
        /// <summary>
        /// With no connection, Error, Terminated or either closing stage count as disconnected, and
        /// any other status as negotiating. With a connection the session counts as connected. The
        /// disconnected and connected colors are bright when cp's terminal shows this session and
        /// dark otherwise.
        /// </summary>
        private NSColor CompartmentIndicatorBrush(TerminalSession session, Compartment cp) {
            SessionStatus status = session.StatusInfo.currentStatus;
            if (session.TerminalConnection == null) {
                if (status == SessionStatus.Error || status == SessionStatus.Terminated || status == SessionStatus.ClosingStage1 || status == SessionStatus.ClosingStage2) {
                    if (cp.Terminal.CurrentSession == session) {
                        return _iconbrush_Disconnected_Visible;
                    } else {
                        return _iconbrush_Disconnected_Hidden;
                    }
                } else {
                    return _iconbrush_Negotiating;
                }
            } else {
                if (cp.Terminal.CurrentSession == session) {
                    return _iconbrush_Connected_Visible;
                } else {
                    return _iconbrush_Connected_Hidden;
                }
            }
        }
        /// <summary>
        /// Both tables are indexed by count minus one: a single row or column is 14 points with no
        /// gap, two are 5 points with a 2-point gap, and three are 4 points with a 1-point gap.
        /// </summary>
        private static float[] size_list = new float[] { 14, 5, 4 };
        private static float[] space_list = new float[] { 0, 2, 1 };
        /// <summary>
        /// Places cell (r, c) inside the icon. A single pane fills 1 to 13 on both axes. In a 2x2
        /// split each cell is 5x5 with a 2-point gap, so cell (1,1) sits at (7,7). In a T-split the
        /// merged side returns empty for its second cell and stretches the first across both:
        /// 5*2+2=12.
        /// </summary>
        private CGRect CreateRect(SplitInfo si, int r, int c) {
            int rows = si.rows.Length;
            int columns = si.rows[0].widths.Length;
            bool merge_rows = false, merge_columns = false;
            if(si.T_Split != T_SplitStyle.None) {
                if(si.T_Split == T_SplitStyle.Top && r == 0) {
                    if(c == 1)
                        return CGRect.Empty;
                    merge_rows = true;
                }
                if(si.T_Split == T_SplitStyle.Bottom && r == 1) {
                    if(c == 1)
                        return CGRect.Empty;
                    merge_rows = true;
                }
                if(si.T_Split == T_SplitStyle.Left && c == 0) {
                    if(r == 1)
                        return CGRect.Empty;
                    merge_columns = true;
                }
                if(si.T_Split == T_SplitStyle.Right && c == 1) {
                    if(r == 1)
                        return CGRect.Empty;
                    merge_columns = true;
                }
            }
            CGRect rect = new CGRect();
            if(rows == 1 && columns == 1) {
                rect.X = 1;
                rect.Y = 1;
                rect.Width = 12;
                rect.Height = 12;
            } else {
                float w = size_list[columns - 1];
                float h = size_list[rows - 1];
                float x_space = space_list[columns - 1];
                float y_space = space_list[rows - 1];
                if(merge_rows)
                    w = w * 2 + x_space;
                if(merge_columns)
                    h = h * 2 + y_space;
                rect.X = (w + x_space) * c;
                rect.Y = (h + y_space) * r;
                rect.Width = w;
                rect.Height = h;
            }
            return rect;
        }
    }

    /// <summary>
    /// A drag is in progress exactly while a session is stored. The drag-link cursor is pushed once
    /// when the pointer first enters a compartment and popped when it leaves or on release, so each
    /// push has one pop.
    /// </summary>
    public class SessionDragging {
        private static TerminalSession _session;
        private static TabButton _tabButton;
        private static bool _cursorChanging = false;
        public SessionDragging() {
        }
        public static bool IsDragging {
            get {
                return null != _session;
            }
        }
        public static void StartDrag(TerminalSession session, TabButton button) {
            _session = session;
            _tabButton = button;
            _cursorChanging = false;
        }
        public static void EndDrag(CGPoint point) {
            // The hit test runs before _tabButton is cleared because HitTest reaches the window
            // through it. A release outside every compartment moves nothing.
            Compartment hit = HitTest(point);
            if(hit != null) {
                GEnv.GlobalCommands.MoveSession(_session, hit.CompartmentPointer);
            }
            _session = null;
            _tabButton = null;
            if(_cursorChanging) {
                NSCursor.CurrentCursor.Pop();
                _cursorChanging = false;
            }
        }
        public static void Dragging(CGPoint point) {
            Compartment hit = HitTest(point);
            if(hit != null) {
                if(!_cursorChanging) {
                    NSCursor.DragLinkCursor.Push();
                    _cursorChanging = true;
                }
            } else {
                if(_cursorChanging) {
                    NSCursor.CurrentCursor.Pop();
                    _cursorChanging = false;
                }
            }
        }
        private static Compartment HitTest(CGPoint point) {
            // Each compartment's bounds are converted to window coordinates to match the
            // LocationInWindow point, and the first compartment containing the point wins.
            MainWindow window = _tabButton.SelvotiaWindow;
            foreach(Compartment cp in window.CompartmentList) {
                CGRect rect = cp.ConvertRectToView(cp.Bounds, null);
                if(rect.Contains(point))
                    return cp;
            }
            return null;
        }
    }

}
