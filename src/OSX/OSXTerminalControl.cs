/*
 * Hosts a terminal in an AppKit view that draws through an NSOpenGLContext and forwards keyboard,
 * mouse, wheel and scroll-bar input to an Application.CommonTerminalControl (_impl), which owns
 * the session and document. The constructor builds the GL context, registers for frame-change
 * notifications so UpdateView can resize the terminal, and adds a rendering-engine task that only
 * sets NeedsDisplay. AppKit then calls DrawRect, which locks the context and passes a sized
 * SelvotiaGraphics to RenderRoot. SetCompartment must run before focus, mouse-move or IME code,
 * which dereference _compartment. SetScrollBarStatus and VScrollBarValueChanged share
 * _blockScrollBarEvent so that programmatic scroller updates are not handled as user scrolling.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using CoreVideo;
using OpenTK.Graphics.OpenGL;

namespace Selvotia.OSX {
    [Register("OSXTerminalControl")]
    public partial class OSXTerminalControl : NSView, IPlatformTerminalControl {
        #region notificationProxy monitors all NSView notifications
        NSOpenGLContext openGLContext;
        /// <summary>
        /// Static, so every instance sees it: the first constructor to run stores its context here,
        /// and each later context is created with it as the share context.
        /// </summary>
        static NSOpenGLContext _firstGLContext;				//The first GLcontext built is where the textures will go on a newly created context the textures must be loaded to a non-bound context.
        NSOpenGLPixelFormat pixelFormat;
        /// <summary>
        /// StartAnimation and StopAnimation do nothing while this is null; DeAllocate stops it and
        /// clears its output callback.
        /// </summary>
        public CVDisplayLink displayLink;
        /// <summary>
        /// Token returned by AddObserver; DeAllocate passes it to RemoveObserver to unregister
        /// HandleReshape.
        /// </summary>
        NSObject notificationProxy;
        #endregion notificationProxy monitors all NSView notifications

        #region MouseHandling related mothods & members
        /// <summary>
        /// Handlers are added with AddLastHandler in the constructor: the terminal handler first,
        /// then text selection.
        /// </summary>
        protected MouseHandlerManager _mouseHandlerManager;
        TerminalEmulatorMouseHandler _terminalEmulatorMouseHandler;

        public MouseHandlerManager MouseHandlerManager { get { return _mouseHandlerManager; } }
        #endregion MouseHandling methods related

        /// <summary>
        /// Kept in a field so DetachRenderingEvent can pass RemoveTask the same delegate instance
        /// that AddTask received.
        /// </summary>
        VoidVoidDelegate _invalidateDelegate;
        Application.CommonTerminalControl _impl;

        #region Construction
        [Export("initWithFrame:")]
        public OSXTerminalControl(CGRect frame)
            : this(frame, null) {
        }

        public OSXTerminalControl(CGRect frame, NSOpenGLContext context)
            : base(frame) {
            // Requests a hardware-accelerated, double-buffered format with no software fallback
            // (NoRecovery); ColorSize and DepthSize are each followed by their value, 24 and 16
            // bits.
            object[] attributes = new object[]{
                NSOpenGLPixelFormatAttribute.Accelerated,
                NSOpenGLPixelFormatAttribute.NoRecovery,
                NSOpenGLPixelFormatAttribute.DoubleBuffer,
                NSOpenGLPixelFormatAttribute.ColorSize, 24,
                NSOpenGLPixelFormatAttribute.DepthSize, 16 };

            pixelFormat = new NSOpenGLPixelFormat(attributes);
            // On the first construction _firstGLContext is null, so that context shares with
            // nothing and then becomes the share partner for all later ones.
            openGLContext = new NSOpenGLContext(pixelFormat, _firstGLContext);

            if (_firstGLContext == null)
                _firstGLContext = openGLContext;

            // InitGL issues GL calls against whichever context is current, so this one must be
            // made current first; SwapInterval true ties buffer swaps to the display refresh.
            openGLContext.MakeCurrentContext();
            openGLContext.SwapInterval = true;

            InitGL();


            // Monitor changes to the OpenGLView Frame so on resize we can resize the OpenGL Viewport
            notificationProxy = NSNotificationCenter.DefaultCenter.AddObserver(NSView.GlobalFrameChangedNotification, HandleReshape);

            // Created before the mouse handlers because TerminalEmulatorMouseHandler is given
            // _impl.
            _impl = new Application.CommonTerminalControl(this);
            _impl.Initialize();

            _mouseHandlerManager = new MouseHandlerManager();
            _terminalEmulatorMouseHandler = new TerminalEmulatorMouseHandler(this, _impl);
            _mouseHandlerManager.AddLastHandler(_terminalEmulatorMouseHandler);
            _mouseHandlerManager.AddLastHandler(new TextSelectionUIHandler(this));

            _invalidateDelegate = delegate {
                NeedsDisplay = true;
            };
            // Redrawing goes through AppKit: the task only marks the view dirty, which leads to
            // DrawRect. DetachRenderingEvent removes it.
            SelvotiaRoot.RenderingConsecutiveWorkEngine.AddTask(_invalidateDelegate);
        }
        #endregion

        #region members & methods from FrameTerminalControl 

        /// <summary>
        /// Until this runs, SetScrollBarStatus returns early because _VScrollBar is null.
        /// </summary>
        public void SetCompartment(Compartment c, NSScroller sc) {
            _compartment = c;
            _VScrollBar = sc;
        }

        Compartment _compartment;
        NSScroller _VScrollBar;
        public NSScroller VScrollBar {
            get {
                return _VScrollBar;
            }
        }


        public void DetachRenderingEvent() {
            SelvotiaRoot.RenderingConsecutiveWorkEngine.RemoveTask(_invalidateDelegate);
        }
        #endregion

        #region Events
        // Draws the ACTUALL OPENGL CODE
        public override void DrawRect(CGRect dirtyRect) {
            // dirtyRect is ignored and the whole view is redrawn; exceptions are reported instead
            // of propagating into AppKit's drawing.
            try {
                DrawView();
            }
            catch (Exception ex) {
                RuntimeUtil.ReportException(ex);
            }
        }

        public override bool AcceptsFirstResponder() {
            return true;
        }

        /// <summary>
        /// Always accepts focus, notifying the control before answering.
        /// </summary>
        public override bool BecomeFirstResponder() {
            OnGotFocusFromGLControl();
            return true;
        }

        public override bool ResignFirstResponder() {
            OnLostFocusFromGLControl();
            return true;
        }

        /// <summary>
        /// Checks run in order, and each early return consumes the key: no session or preview mode,
        /// window shortcuts, Return to connect, Escape for the start menu, then Command+J; only
        /// then is the key translated and sent.
        /// </summary>
        public override void KeyDown(NSEvent theEvent) {
            try {
                TerminalEmulator.TerminalSession current = _impl.CurrentSession;
                ushort keycode = theEvent.KeyCode;

                if (current == null || current.IsPreviewMode)
                    return;

                if (ProcessWindowShortcutKey(theEvent, current))
                    return;

                //つながっていない状態でのリターンならば接続開始
                if (current.StatusInfo.currentStatus == TerminalEmulator.SessionStatus.NoConnection && keycode == (ushort)NSKey.Return) {
                    // If StartConnect reports failure, focus is pulled back to this view; either
                    // way the Return key goes no further.
                    if (!_impl.StartConnect())
                        ManualFocus();
                    return;
                }

                // While the start menu is open, only Escape is intercepted (it closes the menu);
                // other keys continue on to the terminal.
                if (StartMenu.instance != null && !StartMenu.instance.Terminated) {
                    if (keycode == (ushort)NSKey.Escape) {
                        StartMenu.instance.TerminateModal();
                        return;
                    }
                }

                string content = theEvent.Characters;
                // Defaults to Menu. It takes the LeftAltKey setting only when Option is held and
                // the key is not Backslash; Option+Backslash instead sends a literal backslash as
                // the content.
                TerminalEmulator.AltKeyAction alt_action = TerminalEmulator.AltKeyAction.Menu;
                if ((theEvent.ModifierFlags & NSEventModifierMask.AlternateKeyMask) != 0 && current != null) {
                    if (keycode == (ushort)NSKey.Backslash) {
                        content = "\\";
                    }
                    else {
                        TerminalEmulator.TerminalSettings ter_settings = _impl.GetTerminalSettings();
                        alt_action = ter_settings.LeftAltKey;
                    }
                }

                // Command+J opens the IME alternative window and is not forwarded to the terminal.
                if ((theEvent.ModifierFlags & NSEventModifierMask.CommandKeyMask) != 0 && keycode == (ushort)NSKey.J) {
                    OpenIMEAlternative();
                    return;
                }

                KeyDownMain(KeyboardSupport.OSXKeyCodeToSelvotiaKey(theEvent.KeyCode), content, KeyboardSupport.ToSelvotiaModifier(theEvent.ModifierFlags), alt_action);
            }
            catch (Exception ex) {
                RuntimeUtil.ReportException(ex);
            }
            return;
        }

        /// <summary>
        /// Key.None means the key code has no mapping, so each character of content is sent on its
        /// own: "ab" gives two calls with 'a' then 'b'. Delete and Escape are sent as the
        /// characters '\b' and 0x1B with Key.None; any other key carries the first character of
        /// content, or a space when content is empty.
        /// </summary>
        private void KeyDownMain(Key key, string content, ModifierKeys mk, TerminalEmulator.AltKeyAction alt_action) {
            if (!IsAcceptableUserInput())
                return;

            if (key == Key.None) {
                foreach (char ch in content)
                    _impl.KeyDownMain(Key.None, mk, ch, alt_action);
            }
            else {
                char uic;
                if (key == Key.Delete) {
                    key = Key.None;
                    uic = '\b';
                }
                else if (key == Key.Escape) {
                    key = Key.None;
                    uic = (char)0x1B;
                }
                else
                    uic = String.IsNullOrEmpty(content) ? ' ' : content[0];

                _impl.KeyDownMain(key, mk, uic, alt_action);
            }
        }

        // open IME-Alternative window
        private void OpenIMEAlternative() {
            // Locates the owning window through the compartment's window index, so SetCompartment
            // must have run.
            MainWindow window = MainWindow.FindSelvotiaWindow(_compartment.CompartmentPointer.windowIndex);
            window.Command.OpenIMEAlternativeWindow(this);
        }

        /// <summary>
        /// Mouse exceptions go to CrashReport, whereas key, draw and scroll-bar handlers use
        /// ReportException.
        /// </summary>
        public override void MouseDown(NSEvent theEvent) {
            try {
                _mouseHandlerManager.NSViewMouseDown(this, theEvent);
            }
            catch (Exception ex) {
                GEnv.Platform.OS.CrashReport(ex, String.Empty);
            }
        }
        public override void MouseUp(NSEvent theEvent) {
            try {
                _mouseHandlerManager.NSViewMouseUp(this, theEvent);
            }
            catch (Exception ex) {
                GEnv.Platform.OS.CrashReport(ex, String.Empty);
            }
        }
        public override void MouseMoved(NSEvent theEvent) {
            try {
                // The window's content view is passed along with this view, as the reference for
                // event coordinates.
                _mouseHandlerManager.NSViewMouseMove(_compartment.Window.ContentView, this, theEvent);
            }
            catch (Exception ex) {
                GEnv.Platform.OS.CrashReport(ex, String.Empty);
            }
        }
        public override void MouseDragged(NSEvent theEvent) {
            try {
                // Drags take the same path as plain moves, then reach the base NSView handler.
                _mouseHandlerManager.NSViewMouseMove(_compartment.Window.ContentView, this, theEvent);

                base.MouseDragged(theEvent);
            }
            catch (Exception ex) {
                GEnv.Platform.OS.CrashReport(ex, String.Empty);
            }
        }


        public override NSDragOperation DraggingEntered(NSDraggingInfo sender) {
            base.DraggingEntered(sender);

            // Always answers Move, whatever the base implementation returns.
            return NSDragOperation.Move;
        }

        public override void ScrollWheel(NSEvent theEvent) {
            try {
                base.ScrollWheel(theEvent);
                // Flips the sign and scales by 10 before rounding: DeltaY 1.5 gives -15, and
                // DeltaY 0.25 gives -2.5, which Math.Round's default to-even rounding turns into
                // -2.
                TerminalMouseWheel((int)Math.Round((double)(theEvent.DeltaY * -10)));
            }
            catch (Exception ex) {
                GEnv.Platform.OS.CrashReport(ex, String.Empty);
            }
        }

        [Export("VScrollBarValueChanged")]
        internal void VScrollBarValueChanged() {
            try {
                TerminalEmulator.TerminalSession s = _impl.CurrentSession;
                // Returns while SetScrollBarStatus is writing the scroller, or when there is no
                // session.
                if (_blockScrollBarEvent || s == null)
                    return;
                TerminalEmulator.TerminalDocument document = _impl.GetDocument();
                TerminalEmulator.ScrollBarValues values = s.Terminal.ScrollBarValues;
                // DoubleValue runs from 0 to 1 over Maximum - LargeChange lines: with Maximum 124,
                // LargeChange 24 and DoubleValue 0.5, topLineIndex is 50.
                int topLineIndex = (int)Math.Round(_VScrollBar.DoubleValue * (values.Maximum - values.LargeChange)); //scrollbar.largechange画面高さの分マージンを見る
                document.TopLineNumber = document.FirstLineNumber + topLineIndex; //TopLineIndexはFirstLineNumberに到達できない
                //最後のドキュメントとの違いを確認して、ドラッグして動いた時はイベントを送る
                int lastScrollValue = values.Value;
                // values.Value was read before this write, so the delta passed next is new minus
                // old: moving from 40 to 50 passes 10.
                s.Terminal.ScrollBarValues.Value = topLineIndex;
                s.BuildAndAppendTransientDocumentByScroll(topLineIndex - lastScrollValue);

                NeedsDisplay = true;
            }
            catch (Exception ex) {
                RuntimeUtil.ReportException(ex);
            }
        }
        #endregion

        #region OpenGL CoreMethods
        //From GLView in OSXOpenTK Sample
        public bool InitGL() {
            // Fixed-function state for textured, alpha-blended quads drawn from client-side vertex
            // and texture-coordinate arrays. It runs once per context from the constructor while
            // that context is current, and always returns true.
            GL.ShadeModel(ShadingModel.Smooth);
            GL.ClearColor(System.Drawing.Color.Black);
            GL.ClearDepth(1.0);
            GL.Enable(EnableCap.VertexArray);
            GL.Enable(EnableCap.TextureCoordArray);

            GL.EnableClientState(ArrayCap.VertexArray);
            GL.EnableClientState(ArrayCap.TextureCoordArray);

            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);


            GL.Enable(EnableCap.Texture2D);

            return true;
        }

        private void DrawView() {
            // Takes the same CGL lock as UpdateView, so a resize and a draw cannot use the context
            // at the same time.
            openGLContext.CGLContext.Lock(); //Lock the OpenGL Context
            try {
                // Rebinds the context if it is attached to some other view.
                if (this != openGLContext.View)
                    openGLContext.View = this;

                openGLContext.MakeCurrentContext();

                SelvotiaGraphics pg = new SelvotiaGraphics();
                CGSize sz = this.Bounds.Size;
                // The surface is measured in units scaled by the DPI ratios: a width of 1600 with
                // dpiXRatio 2.0 gives 800. The viewport below still uses the unscaled size.
                pg.surfaceWidth = (int)((double)sz.Width / SelvotiaRoot.Preferences.Fixed.dpiXRatio);
                pg.surfaceHeight = (int)((double)sz.Height / SelvotiaRoot.Preferences.Fixed.dpiYRatio);
                pg.now = SelvotiaRoot.RenderingConsecutiveWorkEngine.Now;

                GL.Viewport(0, 0, (int)sz.Width, (int)sz.Height);
                GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
                GL.LoadIdentity();

                RenderRoot(pg);

                // The context is double-buffered, so this swap puts the rendered frame on screen.
                openGLContext.FlushBuffer(); //Flush Buffer to the back => The Token Flys
            }
            finally {
                openGLContext.CGLContext.Unlock();
            }
        }

        //From DisplayLink Sample
        public CVReturn MyDisplayLinkOutputCallback(CVDisplayLink displayLink, ref CVTimeStamp inNow, ref CVTimeStamp inOutputTime, CVOptionFlags flagsIn, ref CVOptionFlags flagsOut) {
            // The timestamp is passed on, but GetFrameForTime does not use it.
            return GetFrameForTime(inOutputTime);
        }

        CVReturn GetFrameForTime(CVTimeStamp outputTime) {
            // The pool covers the posting; DrawView itself runs later on the main thread, and
            // Success is returned without waiting for it.
            using (NSAutoreleasePool p = new NSAutoreleasePool()) {
                this.BeginInvokeOnMainThread(new Action(DrawView));
            }

            return CVReturn.Success;
        }

        //From the GL View in OSXOpenTK Sample
        public void UpdateView() {
            // This method will be called on both the main thread (through -drawRect:) and a secondary thread (through the display link rendering loop)
            // Also, when resizing the view, -reshape is called on the main thread, but we may be drawing on a secondary thread
            // Add a mutex around to avoid the threads accessing the context simultaneously when resizing

            openGLContext.CGLContext.Lock();
            try {
                // The terminal is resized before openGLContext.Update, and both happen under the
                // lock, so the terminal size and the context's view geometry change together.
                ResizeGL(Bounds);

                //Update the OpenGL Context
                openGLContext.Update();
            }
            finally {
                openGLContext.CGLContext.Unlock();
            }

        }

        // called when the view is resized
        private void ResizeGL(CGRect bounds) {
            // Resizes only when there is a session, it is not in preview mode, its connection is
            // open, and the computed width or height differs from the document's.
            SizeI sz = CalcTerminalSize(GetRenderProfile(), bounds.Size);

            TerminalEmulator.TerminalSession current = _impl.CurrentSession;
            if (current != null) {
                TerminalEmulator.TerminalDocument document = _impl.GetDocument();
                if (!current.IsPreviewMode && !_impl.IsConnectionClosed()) {
                    if (sz.Width != document.TerminalWidth || sz.Height != document.TerminalHeight) {
                        ResizeTerminal(sz.Width, sz.Height);
                    }
                }
            }
        }
        #endregion

        #region delegate

        /// <summary>
        /// The observer was added with no sender filter, so any view's frame change lands here;
        /// each call recomputes the size from this view's own Bounds.
        /// </summary>
        void HandleReshape(NSNotification note) {
            //The Main Thread/OpenglView Size variables must be updated before changes are made to the displaylink as they are dependent on these values
            UpdateView();
        }
        #endregion

        public void StartAnimation() {
            // The running-state checks make StartAnimation and StopAnimation safe to call
            // repeatedly.
            if (displayLink != null && !displayLink.IsRunning)
                displayLink.Start();
        }

        public void StopAnimation() {
            if (displayLink != null && displayLink.IsRunning)
                displayLink.Stop();
        }

        /// <summary>
        /// Does not remove the rendering task; DetachRenderingEvent does that.
        /// </summary>
        public void DeAllocate() {
            //From DeAllocte in DisplayLink Sample
            displayLink.Stop();

            displayLink.SetOutputCallback(null);
            NSNotificationCenter.DefaultCenter.RemoveObserver(notificationProxy);
        }

        #region Selvotia.Main.ISelvotiaDocument
        public TerminalEmulator.TerminalSession CurrentSession {
            get {
                return _impl.CurrentSession;
            }
        }

        #endregion

        public Application.CommonTerminalControl CommonPart {
            get { return _impl; }
        }
        /// <summary>
        /// True only while SetScrollBarStatus updates the scroller.
        /// </summary>
        bool _blockScrollBarEvent;

        #region IPlatformTerminalControl Members

        public bool Selvotia_IsFocused {
            get {
                // Reads the compartment's window, so SetCompartment must have run.
                return _compartment.SelvotiaWindow.FirstResponder == this;
            }
        }

        public void ManualFocus() {
            _compartment.SelvotiaWindow.MakeFirstResponder(this);
        }

        Size IPlatformTerminalControl.RenderSize {
            // Rounds the view's bounds, whereas ActualWidth and ActualHeight return the unrounded
            // values.
            get { return Size.Round((double)Bounds.Size.Width, (double)Bounds.Size.Height); }
        }

        public void SetScrollBarStatus(TerminalEmulator.ScrollBarValues values) {
            // Nothing is updated while the scroller is absent or hidden.
            if (_VScrollBar == null || _VScrollBar.Hidden)
                return;

            _blockScrollBarEvent = true;

            _VScrollBar.Enabled = values.Enabled;
            // Mirrors VScrollBarValueChanged's mapping: Maximum 124, LargeChange 24 and Value 50
            // give a knob proportion of 24/124 ≈ 0.19 and a position of 50/100 = 0.5.
            if (values.Enabled) {
                //中央ボタンのサイズ
                float kp = (float)values.LargeChange / (float)values.Maximum;
                //KnobProportion Max.1.0 Min.0.0
                //なのでKnobProportionの減少幅が1回の減少に対してlargechange/maxの比で減ることになる
                _VScrollBar.KnobProportion = kp;
                //スクロールバーの上限だが、上限が単純に値に入らないので計算し直す
                _VScrollBar.DoubleValue = (double)values.Value / (double)(values.Maximum - values.LargeChange);
            }
            _blockScrollBarEvent = false;
        }
        double IPlatformTerminalControl.ActualWidth {
            get { return (double)this.Bounds.Size.Width; }
        }
        double IPlatformTerminalControl.ActualHeight {
            get { return (double)this.Bounds.Size.Height; }
        }
        #endregion
}
}
