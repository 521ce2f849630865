/*
 * Builds one pane of the main window: a terminal view with a thin legacy vertical scroller pinned
 * to its right edge. The scroller starts disabled, reports continuously and sends the
 * VScrollBarValueChanged selector to the terminal control, which also receives this compartment
 * and the scroller through SetCompartment. Auto Layout constraints size both subviews, and Layout
 * then resets the terminal's bounds origin to match its frame. The compartment pointer and owning
 * window are set at construction and only read afterward.
 */
using System;
using AppKit;
using Selvotia.TerminalEmulator;
using Selvotia.Core;
using Selvotia.Application;

namespace Selvotia.OSX {
    public class Compartment: NSView, ISelvotiaCompartment {

        OSXTerminalControl _terminalControl;
        Selvotia.Core.CompartmentPointer _compartmentPointer;
        Scroller _scroller;
        MainWindow _window;
        public Compartment(MainWindow window, CoreGraphics.CGRect frame, CompartmentPointer ptr) {
            // The terminal starts at the full frame size, but once
            // TranslatesAutoresizingMaskIntoConstraints is turned off below, its autoresizing mask
            // is ignored and the constraints decide its frame.
            _terminalControl = new OSXTerminalControl(new CoreGraphics.CGRect(0, 0, frame.Width, frame.Height));
            AutoresizesSubviews = true;
            _window = window;
            _terminalControl.AutoresizingMask = NSViewResizingMask.MinXMargin|NSViewResizingMask.WidthSizable|NSViewResizingMask.HeightSizable|NSViewResizingMask.MinYMargin;
            _compartmentPointer = ptr;
            _scroller = new Scroller();
            _scroller.ScrollerStyle = NSScrollerStyle.Legacy;
            _scroller.ControlSize = NSControlSize.Mini;
            _scroller.KnobStyle = NSScrollerKnobStyle.Default;
            _scroller.Enabled = false;
            _scroller.Continuous = true;
            _scroller.Target = _terminalControl;
            // With Continuous set, this action reaches the terminal control on every knob
            // movement, not just on release.
            _scroller.Action = new ObjCRuntime.Selector("VScrollBarValueChanged");
            _terminalControl.SetCompartment(this, _scroller);
            AddSubview(_scroller);
            AddSubview(_terminalControl);

            // The scroller width sw is fixed to the mini legacy width, and the terminal width is
            // the container width minus sw. A container 400 points wide gives the terminal 400 -
            // sw, with the scroller filling the rest at the right edge.
            nfloat sw = Scroller.GetScrollerWidth(NSControlSize.Mini, NSScrollerStyle.Legacy);
            _scroller.TranslatesAutoresizingMaskIntoConstraints = false;
            _terminalControl.TranslatesAutoresizingMaskIntoConstraints = false;
            NSLayoutConstraint loc1 = NSLayoutConstraint.Create(_scroller, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 0, (float)sw);
            NSLayoutConstraint loc2 = NSLayoutConstraint.Create(_scroller, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1, 0);
            NSLayoutConstraint loc3 = NSLayoutConstraint.Create(_scroller, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 1, 0);
            
            NSLayoutConstraint loc4 = NSLayoutConstraint.Create(_terminalControl, NSLayoutAttribute.Width, NSLayoutRelation.Equal, this, NSLayoutAttribute.Width, 1, -(float)sw);
            NSLayoutConstraint loc5 = NSLayoutConstraint.Create(_terminalControl, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, 0);
            NSLayoutConstraint loc6 = NSLayoutConstraint.Create(_terminalControl, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 1, 0);
            // The constraints are added to this view and relate its subviews to it, so both
            // AddSubview calls must come first.
            AddConstraints(new[] {loc1, loc2, loc3, loc4, loc5, loc6});
        }
        public CompartmentPointer CompartmentPointer {
            get {
                return _compartmentPointer;
            }
        }
        public IPlatformTerminalControl Terminal {
            get {
                return _terminalControl;
            }
        }
        public OSXTerminalControl TerminalControl {
            get {
                return _terminalControl;
            }
        }
        public MainWindow SelvotiaWindow {
            get {
                return _window;
            }
        }
        /// <summary>
        /// After constraint layout has moved the terminal's frame, its bounds are reset to origin
        /// (0,0) with the frame's size, so its drawing coordinates start at its own corner.
        /// </summary>
        public override void Layout() {
            base.Layout();
            _terminalControl.Bounds = new CoreGraphics.CGRect(0, 0, _terminalControl.Frame.Width, _terminalControl.Frame.Height);
        }
        public double ScrollBarValue {
            get {
                // NSScroller reports its knob position as a value from 0 to 1.
                return _scroller.DoubleValue;
            }
        }
        public void Invalidate() {
            // Only the terminal view is marked dirty; AppKit redraws it on the next display pass.
            _terminalControl.NeedsDisplay = true;
        }
        private class Scroller : NSScroller {
        }
    }
}
