/*
 * Adapts AppKit mouse and keyboard input to the shared handler-manager model. Mouse callbacks from
 * an NSView become platform-neutral MouseOrTouch events with view-local coordinates and a button
 * device. These are dispatched through static delegates to the inherited ProcessButton or Process,
 * which hand them to the registered handlers' matching methods. DefaultMouseHandler is a base
 * whose event methods all return Pass, so subclasses override only the events they need. The
 * latest move event is kept so callers can query it.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;

using AppKit;
using Foundation;
using ObjCRuntime;
using CoreGraphics;

using Selvotia.Core;
using Selvotia.Document;
using Selvotia.Protocols;
using Selvotia.TerminalEmulator;

namespace Selvotia.OSX
{
    /// <summary>
    /// A named base handler in which every mouse event method returns Pass unless a subclass
    /// overrides it.
    /// </summary>
    public abstract class DefaultMouseHandler : IMouseHandler
    {
        string _name;
        public DefaultMouseHandler(string name) {
            _name = name;
        }

        public string Name {
            get {
                return _name;
            }
        }

        public virtual UIHandleResult OnMouseDown(MouseOrTouchEventBase args) {
            return UIHandleResult.Pass;
        }

        public virtual UIHandleResult OnMouseMove(MouseOrTouchEventBase args) {
            return UIHandleResult.Pass;
        }

        public virtual UIHandleResult OnMouseUp(MouseOrTouchEventBase args) {
            return UIHandleResult.Pass;
        }

    } //DefaultMouseHandler

    public class MouseHandlerManager : UIHandlerManager<IMouseHandler, MouseOrTouchEventBase, MouseOrTouchEventBase>
    {
        public MouseHandlerManager() {
        }

        //below fields are used in mouse handling
        MouseOrTouchMoveEvent _lastMouseMoveEvent;
        /// <summary>
        /// Assigned before dispatch, so handlers reading this during a move already see the current
        /// event.
        /// </summary>
        public MouseOrTouchMoveEvent LastMouseMoveEvent {
            get {
                return _lastMouseMoveEvent;
            }
        }


        public void AttachNSView(NSView c) {
        }

        /// <summary>
        /// sender must be the NSView that received the event, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public void NSViewMouseDown(object sender, NSEvent args) {
            MouseOrTouchDownEvent e = new MouseOrTouchDownEvent();
            FillOSX(e, (NSView)sender, args);

            RootMouseDown(e);
        }

        public void NSViewMouseUp(object sender, NSEvent args) {
            MouseOrTouchUpEvent e = new MouseOrTouchUpEvent();
            FillOSX(e, (NSView)sender, args);

            RootMouseUp(e);
        }

        /// <summary>
        /// Move events set no Device. LeftButtonPressing is true only for a left-drag event, so
        /// plain moves and right drags report false.
        /// </summary>
        public void NSViewMouseMove(NSView window, NSView sender, NSEvent args) {
            MouseOrTouchMoveEvent e = new MouseOrTouchMoveEvent();
            // Passing null converts from window coordinates into the sender view's own coordinate
            // system.
            CGPoint wp = sender.ConvertPointFromView(args.LocationInWindow, null);
            e.X = wp.X;
            e.Y = wp.Y;
            e.LeftButtonPressing = args.Type == NSEventType.LeftMouseDragged;
            _lastMouseMoveEvent = e;

            RootMouseMove(e);
        }

        //座標はここで変換
        void FillOSX(MouseOrTouchEventBase e, NSView sender, NSEvent args) {
            CGPoint wp = sender.ConvertPointFromView(args.LocationInWindow, null);
            e.X = wp.X;
            e.Y = wp.Y;

            // The down and up events of the same button map to one device, and any other event
            // type is reported as Unknown.
            switch(args.Type) {
            case NSEventType.LeftMouseDown:
            case NSEventType.LeftMouseUp:
                e.Device = MouseOrTouchEventDevice.MouseLeftButton;
                break;
            case NSEventType.RightMouseDown:
            case NSEventType.RightMouseUp:
                e.Device = MouseOrTouchEventDevice.MouseRightButton;
                break;
            case NSEventType.OtherMouseDown:
            case NSEventType.OtherMouseUp:
                e.Device = MouseOrTouchEventDevice.MouseOtherButton;
                break;
            default:
                e.Device = MouseOrTouchEventDevice.Unknown;
                break;
            }
            // This is true only for a left-down event, so a left-up reports false and lets
            // handlers tell a press from a release.
            e.LeftButtonPressing = args.Type == NSEventType.LeftMouseDown;
        }

        
        /// <summary>
        /// Down and up events use the base manager's button dispatch path, while moves use the
        /// plain path.
        /// </summary>
        void RootMouseDown(MouseOrTouchEventBase args) {
            ProcessButton(_mouseDownDelegate, args);
        }
        void RootMouseUp(MouseOrTouchEventBase args) {
            ProcessButton(_mouseUpDelegate, args);
        }
        void RootMouseMove(MouseOrTouchEventBase args) {
              Process(_mouseMoveDelegate, args);
        }

        /// <summary>
        /// Static delegates created once and shared by all managers, each binding one event kind to
        /// the matching handler method.
        /// </summary>
        static HandlerButtonDelegate _mouseDownDelegate = delegate(IMouseHandler handler, MouseOrTouchEventBase args) {
            return handler.OnMouseDown(args);
        };
        static HandlerButtonDelegate _mouseUpDelegate = delegate(IMouseHandler handler, MouseOrTouchEventBase args) {
            return handler.OnMouseUp(args);
        };
        static HandlerDelegate _mouseMoveDelegate = delegate(IMouseHandler handler, MouseOrTouchEventBase args) {
            return handler.OnMouseMove(args);
        };

    } //MouseHandlerManager

    public class KeyboardHandlerManager : UIHandlerManager<IKeyHandler, Key, Key>
    {
        public KeyboardHandlerManager() {
        }

        public void AttachControl(NSView c) {
        }

        /// <summary>
        /// Forwards the key to the registered handlers' OnKeyProcess and returns whatever the base
        /// Process returns.
        /// </summary>
        public UIHandleResult Process(Key key) {
            return Process(_keyDelegate, key);
        }

        static HandlerDelegate _keyDelegate = delegate(IKeyHandler handler, Key key) {
            return handler.OnKeyProcess(key);
        };

    } //KeyboardHandlerManager
}
