/*
 * Starts the Cocoa application and defines the main terminal window together with the round
 * buttons that open its start and window menus. Main initializes NSApplication and SelvotiaRoot,
 * then enters the run loop. MainWindow adds itself to a shared instance list in AwakeFromNib,
 * builds its content view with Auto Layout, and at the next idle splits its main NSSplitView into
 * terminal compartments from the saved layout, resumes saved sessions and refreshes the tabs. Both
 * split methods run PrepareSplitting, which detaches sessions and clears the compartments, then
 * build new compartments, then run EndSplitting, which re-points sessions and reattaches them.
 * Closing disconnects sessions, and closing the last window saves preferences.
 */
using System;
using System.Collections.Generic;
using Selvotia.Application;
using Selvotia.OSX;
using Selvotia.Core;
using Selvotia.TerminalEmulator;
using AppKit;
using CoreGraphics;
using Foundation;

using Travis;

namespace Selvotia
{
	static class MainClass
	{
		static void Main (string[] args)
		{
			// Any exception during startup or from the run loop is reported through RuntimeUtil
			// instead of escaping Main.
			try {
                NSApplication.Init ();
                SelvotiaRoot.Init ();

				// NSApplication.Main runs the event loop and does not return while the app runs,
				// so both initializations above must happen before it.
				NSApplication.Main (args);
			} catch (Exception ex) {
				RuntimeUtil.ReportException(ex);
			}
		}
	}

	/// <summary>
	/// Register exposes this class to the Objective-C runtime under this name, so a nib can
	/// instantiate it and call initWithCoder: or the handle constructor.
	/// </summary>
	[Register ("MainWindow")]
	public class MainWindow : NSWindow, ISelvotiaMainWindow, ISelvotiaForm, ISelvotiaControl, ICommandTarget
	{
		/// <summary>
		/// Holds every window that loaded: added in AwakeFromNib, removed when loading fails or the
		/// window closes. FindSelvotiaWindow and OnClosed_WPF read it.
		/// </summary>
		public static SynchronizedList<MainWindow> instances = new SynchronizedList<MainWindow>();

		/// <summary>
		/// Set when a window is constructed and again whenever it becomes main through the
		/// delegate.
		/// </summary>
		public static MainWindow LastActivatedWindow;

		static int _nextWindowNumber;
		/// <summary>
		/// Returns the current counter, then increments it; after SetNextWindowNumber(3), two calls
		/// yield 3 and then 4.
		/// </summary>
		public static int GenerateWindowNumber()
		{
			return _nextWindowNumber++;
		}
		public static void SetNextWindowNumber(int v)
		{
			_nextWindowNumber = v;
		}

		/// <summary>
		/// Linear search by SelvotiaWindowNumber; returns null when no registered window has that
		/// number.
		/// </summary>
		public static MainWindow FindSelvotiaWindow(int index)
		{
			foreach(MainWindow w in instances.ReadOnlyArray) {
				if (w.SelvotiaWindowNumber == index)
					return w;
			}
			return null;
		}

		/// <summary>
		/// Rebuilt from scratch on every split; PrepareSplitting empties it and CreateCompartment
		/// fills it.
		/// </summary>
		List<Compartment> _compartments;
		int _windowNumber;
		WindowCommand _command;
		/// <summary>
		/// Per-window copy of the layout; resizes write the frame here and set dirtyFlag, and the
		/// split methods update currentSplit here.
		/// </summary>
		WindowLayout.WindowInfo _localWindowInfo;
		/// <summary>
		/// Starts at row 0, column 0 of this window; read by LastFocusedSession.
		/// </summary>
		CompartmentPointer _lastFocusedCompartment;

		StartOrWindowButton _startButton, _windowButton;
		TabList _tabListFeature;
        SessionToolBar _sessionToolBar;
		NSSplitView _mainSplitView;
		DelayedEventTask _refreshTabForResizeTask;

		/// <summary>
		/// Both constructors leave setup to AwakeFromNib, which needs the window controller to
		/// supply the layout arguments.
		/// </summary>
		public MainWindow(IntPtr handle) : base(handle) 
		{
		}

		[Export("initWithCoder:")]
		public MainWindow(NSCoder coder) : base(coder)
		{
		}

		public TabList TabList {
			get {
				return _tabListFeature;
			}
		}
		public NSView StartButton {
			get {
				return _startButton;
			}
		}
		public NSView WindowButton {
			get {
				return _windowButton;
			}
		}


		/// <summary>
		/// Shared by the main split view and every nested split view so all dividers look alike.
		/// </summary>
		const NSSplitViewDividerStyle DIVIDER_STYLE = NSSplitViewDividerStyle.Thin;

		/// <summary>
		/// Must run before BuildViews, because it creates the tab list, toolbar and both buttons
		/// that BuildViews places.
		/// </summary>
		void Construct(MainWindowController c)
		{
			WindowLayout.WindowInfo wi = c.ArgWindowInfo;
            _initialSessionPointers = c.ArgInitialSessionPointers;

			LastActivatedWindow = this;

            Title = GConst.MainTitle;
			_windowNumber = wi.windowNumber;
			_lastFocusedCompartment = new CompartmentPointer(wi.windowNumber, 0, 0);
			_command = new WindowCommand(this);

			_compartments = new List<Compartment>();
			_tabListFeature = new TabList(this);
			_sessionToolBar = new SessionToolBarController().View;
			_startButton = new StartOrWindowButton(this, true);
			_windowButton = new StartOrWindowButton(this, false);

			// Later resizes and splits modify this copy, while ApplyWindowInfo takes the starting
			// frame from wi.
			_localWindowInfo = wi.Clone();
			ApplyWindowInfo(wi);

			_refreshTabForResizeTask = new DelayedEventTask();

            AcceptsMouseMovedEvents = true;

            // The delegate object keeps a reference back to this window and handles the Cocoa
            // window notifications below.
            Delegate = new PrivateDelegate(this);
		}

		/// <summary>
		/// Each method is bound to a Cocoa delegate selector through Export; moving, resizing, or
		/// losing main or key status closes any open start or window menu.
		/// </summary>
		class PrivateDelegate : NSObject, INSWindowDelegate {

			MainWindow _window;
			public PrivateDelegate(MainWindow w)
			{
				_window = w;
			}
			[Export("windowDidEndLiveResize:")]
			public void windowDidEndLiveResize(NSNotification n)
			{
				_window._sessionToolBar.ManualResize();
			}

			[Export("windowDidBecomeMain:")]
			public void windowDidBecomeMain(NSNotification n)
			{
				LastActivatedWindow = _window;
			}
			[Export("windowWillMove:")]
			public void windowWillMove(NSNotification n)
			{
				EnsurePopupWindowClosed();
			}
			/// <summary>
			/// Returns sz unchanged, so the resize is never constrained; it records the window's
			/// current Frame, not the proposed size.
			/// </summary>
			[Export("windowWillResize:toSize:")]
			public CGSize windowWillResize(NSWindow w, CGSize sz)
			{
				EnsurePopupWindowClosed();
				//ローカル情報を更新。ただし最終的に保存するのはウィンドウが閉じるときだが
                _window._localWindowInfo.rect = new RectD(_window.Frame);
				_window._localWindowInfo.dirtyFlag = true;
				return sz;
			}
			[Export("windowDidResignMain:")]
			public void windowDidResignMain(NSNotification n)
			{
				EnsurePopupWindowClosed();
			}
			[Export("windowDidResignKey:")]
			public void windowDidResignKey(NSNotification n)
			{
				EnsurePopupWindowClosed();
			}
		}

		/// <summary>
		/// Order matters: the window is registered first, then constructed and given views, and
		/// only then is the layout split at idle time.
		/// </summary>
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			instances.Add(this);

			try {
                Construct((MainWindowController)WindowController); //とある事情によりここでやらないといけない
				BuildViews();
                // Deferred through AtNextIdle, so splitting, resuming sessions and the license
                // checks run after AwakeFromNib has returned.
                GEnv.Platform.OS.AtNextIdle(delegate {
                    SplitMainGridBySplitIndex(_localWindowInfo.currentSplit);
                    if(_initialSessionPointers != null)
                        ResumeSessions();
                    RefreshTab();

                    int launch_count = SelvotiaRoot.Preferences.launchCount;
                    // On the first launch neither check runs. An anonymous user without internet
                    // goes through the register flow; otherwise an anonymous user sees the
                    // purchase prompt on every eighth launch, e.g. launch 16 shows it and launch
                    // 12 does not.
                    if(launch_count > 1) {
                        if(SelvotiaRoot.Preferences.UserInfo.IsAnonymous && !SelvotiaRoot.Preferences.Fixed.internetAvailable)
                            ProcessAnonymouseUserAndInternetUnavailableCase();
                        else if(SelvotiaRoot.Preferences.UserInfo.IsAnonymous && (launch_count % 8) == 0) {
                            PromptBuyLicenseDialog dialog = new PromptBuyLicenseDialogController().Window;
                            dialog.ShowDialog();
                        }
                    }
                });
                
			}
			catch (Exception ex) {
				instances.Remove(this); //a window that did not load is no window of the program's
				RuntimeUtil.ReportException(ex);
			}
		}

		/// <summary>
		/// 25 + 25 = 50; used as the side of both square buttons and as the top offset of the split
		/// view, and subtracted from the frame height when placing dividers.
		/// </summary>
		float _startbutton_size;

		/// <summary>
		/// Layout with a 50-point header: the start button at left 0 and the window button at left
		/// 50, both 50x50. The tab list (height 25, top 0) and the toolbar (height 25, top 25)
		/// start at left 100 and are 100 narrower than root. The split view fills the rest,
		/// starting at top 50.
		/// </summary>
		void BuildViews()
		{
			NSView root = new NSView();
			root.AutoresizesSubviews = true;
			root.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

			_mainSplitView = new NSSplitView();
			_mainSplitView.AutoresizesSubviews = true;
			_mainSplitView.DividerStyle = DIVIDER_STYLE;

            _sessionToolBar.Init(this);

			root.AddSubview(_startButton);
			root.AddSubview(_windowButton);
			root.AddSubview(_tabListFeature);
            root.AddSubview(_sessionToolBar);
			root.AddSubview(_mainSplitView);

			float BUTTONS_TOP_MARGIN = 25;
			float BUTTONS_BOTTOM_MARGIN = 25;

			_startbutton_size = BUTTONS_TOP_MARGIN + BUTTONS_BOTTOM_MARGIN;
			float tab_position_margin = 100;

			// Turned off so only the explicit constraints below decide position and size.
			_tabListFeature.TranslatesAutoresizingMaskIntoConstraints = false;
            _sessionToolBar.TranslatesAutoresizingMaskIntoConstraints = false;
			_startButton.TranslatesAutoresizingMaskIntoConstraints = false;
			_windowButton.TranslatesAutoresizingMaskIntoConstraints = false;
			_mainSplitView.TranslatesAutoresizingMaskIntoConstraints = false;
			root.TranslatesAutoresizingMaskIntoConstraints = false;


			NSLayoutConstraint width_tabListFeature = NSLayoutConstraint.Create (_tabListFeature, NSLayoutAttribute.Width, NSLayoutRelation.Equal, root, NSLayoutAttribute.Width, 1, -tab_position_margin);
			NSLayoutConstraint left_tabListFeature = NSLayoutConstraint.Create (_tabListFeature, NSLayoutAttribute.Left, NSLayoutRelation.Equal, root, NSLayoutAttribute.Left, 1, tab_position_margin);
			// Constant-only constraint: the height is fixed at 25 and does not depend on another
			// view.
			NSLayoutConstraint height_tabListFeature = NSLayoutConstraint.Create (_tabListFeature, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 0, BUTTONS_TOP_MARGIN);
			NSLayoutConstraint top_tabListFeature = NSLayoutConstraint.Create (_tabListFeature, NSLayoutAttribute.Top, NSLayoutRelation.Equal, root, NSLayoutAttribute.Top, 1, 0);

            NSLayoutConstraint width_sessionToolBar = NSLayoutConstraint.Create (_sessionToolBar, NSLayoutAttribute.Width, NSLayoutRelation.Equal, root, NSLayoutAttribute.Width, 1, -tab_position_margin);
            NSLayoutConstraint left_sessionToolBar = NSLayoutConstraint.Create (_sessionToolBar, NSLayoutAttribute.Left, NSLayoutRelation.Equal, root, NSLayoutAttribute.Left, 1, tab_position_margin);
            NSLayoutConstraint height_sessionToolBar = NSLayoutConstraint.Create (_sessionToolBar, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 0, BUTTONS_BOTTOM_MARGIN);
            NSLayoutConstraint top_sessionToolBar = NSLayoutConstraint.Create (_sessionToolBar, NSLayoutAttribute.Top, NSLayoutRelation.Equal, root, NSLayoutAttribute.Top, 1, BUTTONS_TOP_MARGIN);

            NSLayoutConstraint left_startButton = NSLayoutConstraint.Create (_startButton, NSLayoutAttribute.Left, NSLayoutRelation.Equal, root, NSLayoutAttribute.Left, 1, 0);
            NSLayoutConstraint top_startButton = NSLayoutConstraint.Create (_startButton, NSLayoutAttribute.Top, NSLayoutRelation.Equal, root, NSLayoutAttribute.Top, 1, 0);
            NSLayoutConstraint width_startButton = NSLayoutConstraint.Create (_startButton, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 0, _startbutton_size);
            NSLayoutConstraint height_startButton = NSLayoutConstraint.Create (_startButton, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 0, _startbutton_size);

            NSLayoutConstraint left_windowButton = NSLayoutConstraint.Create (_windowButton, NSLayoutAttribute.Left, NSLayoutRelation.Equal, root, NSLayoutAttribute.Left, 1, _startbutton_size);
            NSLayoutConstraint top_windowButton = NSLayoutConstraint.Create (_windowButton, NSLayoutAttribute.Top, NSLayoutRelation.Equal, root, NSLayoutAttribute.Top, 1, 0);
            NSLayoutConstraint width_windowButton = NSLayoutConstraint.Create (_windowButton, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 0, _startbutton_size);
            NSLayoutConstraint height_windowButton = NSLayoutConstraint.Create (_windowButton, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 0, _startbutton_size);

			NSLayoutConstraint width_mainSplitView = NSLayoutConstraint.Create (_mainSplitView, NSLayoutAttribute.Width, NSLayoutRelation.Equal, root, NSLayoutAttribute.Width, 1, 0);
			NSLayoutConstraint left_mainSplitView = NSLayoutConstraint.Create (_mainSplitView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, root, NSLayoutAttribute.Left, 1, 0);
			NSLayoutConstraint height_mainSplitView = NSLayoutConstraint.Create (_mainSplitView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, root, NSLayoutAttribute.Height, 1, -_startbutton_size);
            NSLayoutConstraint top_mainSplitView = NSLayoutConstraint.Create (_mainSplitView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, root, NSLayoutAttribute.Top, 1, _startbutton_size);



            // All constraints are held by root, since it is the common superview of every
            // constrained view.
            root.AddConstraints(new NSLayoutConstraint[]{
                width_tabListFeature,left_tabListFeature,height_tabListFeature,top_tabListFeature,
                width_sessionToolBar,left_sessionToolBar,height_sessionToolBar,top_sessionToolBar,
                left_startButton,top_startButton,width_startButton,height_startButton,
                left_windowButton,top_windowButton,width_windowButton,height_windowButton,
                width_mainSplitView,left_mainSplitView,height_mainSplitView,top_mainSplitView
            });

			_tabListFeature.Refresh();

			ContentView = root;
		}

        /// <summary>
        /// Set in Construct from the controller; null means there are no sessions to resume.
        /// </summary>
        List<InitialSessionPointer> _initialSessionPointers = null;
		/// <summary>
		/// Creates a disconnected session for each saved pointer in its saved row and column, then
		/// activates the one with the highest ZOrder. Because the comparison is strict, the first
		/// wins a tie: zOrders 2, 5, 5 activate the first 5.
		/// </summary>
		void ResumeSessions()
		{
			TerminalSession active_session = null;
			foreach(InitialSessionPointer isp in _initialSessionPointers) {
				var session = _command.CreateDisconnectedSession(isp.connectionParameter, RenderingResource.CreateRenderProfile(isp.renderProfileSource), isp.terminalSettings, new CompartmentPointer(_windowNumber, isp.row, isp.column));
				session.ZOrder = isp.zOrder;
				if(active_session == null || active_session.ZOrder < session.ZOrder)
					active_session = session;
			}

			if(active_session != null)
				_command.ActivateSession(active_session);
		}

		bool _isClosing = false;
		/// <summary>
		/// Setting _isClosing first makes RefreshTab return early while sessions are torn down.
		/// Rendering is stopped before each disconnect, and this window's entry is then removed
		/// from the saved layout.
		/// </summary>
		public void OnClosing_WPF()
		{
			_isClosing = true;
			foreach(Compartment c in _compartments) {
				TerminalSession session = c.Terminal.CurrentSession;
				if(session != null) {
					c.TerminalControl.StopRendering();
					session.InternalDisconnect();
				}
			}
			SelvotiaRoot.Preferences.WindowLayout.RemoveByWindowNumber(_windowNumber);
		}

		/// <summary>
		/// Only the last window to close saves. It refills the layout from this window alone,
		/// flushes any pending save event, then writes the preference file.
		/// </summary>
		public void OnClosed_WPF(EventArgs e)
		{
			_refreshTabForResizeTask.ShutDown(false);
			instances.Remove(this);
			if(instances.Count==0) {
				SelvotiaRoot.Preferences.WindowLayout.FillBy(new MainWindow[]{this});
				SelvotiaRoot.Preferences.FlushSavePreferenceEvent(false);
				SelvotiaRoot.Preferences.SavePreference(SelvotiaRoot.PreferenceFilePath);

			}
		}

		public int SelvotiaWindowNumber
		{
			get {
				return _windowNumber;
			}
		}
		public WindowCommand Command
		{
			get {
				return _command;
			}
		}

		public WindowLayout.WindowInfo LocalWindowInfo
		{
			get {
				return _localWindowInfo;
			}
		}

		public List<Compartment> CompartmentList
		{
			get {
				return _compartments;
			}
		}

		/// <summary>
		/// The interface view gets a new list, so callers that add to or remove from it do not
		/// change _compartments.
		/// </summary>
		List<ISelvotiaCompartment> ISelvotiaMainWindow.CompartmentList {
			get {
				return new List<ISelvotiaCompartment>(_compartments);
			}
		}

		public CompartmentPointer FocusedCompartmentPointer
		{
			get {
				return _lastFocusedCompartment;
			}
			set {
				_lastFocusedCompartment = value;
			}
		}

		public bool IsClosing
		{
			get {
				return _isClosing;
			}
			set {
				_isClosing = value;
			}
		}

		/// <summary>
		/// Clamps the pointer into the current layout, with every T-style layout treated as 2x2.
		/// For a 1x2 grid, pointer (3,1) becomes (0,1). If no compartment sits at the clamped cell,
		/// the first compartment is returned; a Top T-split has no (0,1), so it falls back to its
		/// full-width (0,0) one. Returns null only when there are no compartments.
		/// </summary>
		public Compartment FindCompartment(CompartmentPointer ptr)
		{
			if(_compartments.Count==0)
				return null;

			WindowLayout.SplitInfo si = _localWindowInfo.splitInfo[_localWindowInfo.currentSplit];
			int rows = si.T_Split!=WindowLayout.T_SplitStyle.NotSplit? 2 : si.rows.Length;
			int cols = si.T_Split!=WindowLayout.T_SplitStyle.NotSplit? 2 : si.rows[0].widths.Length;
			int row = Math.Min(rows-1, ptr.row);
			int col = Math.Min(cols-1, ptr.column);
			foreach(Compartment c in _compartments) {
				if(c.CompartmentPointer.row==row && c.CompartmentPointer.column==col)
					return c;
			}

			return _compartments[0];
		}

		ISelvotiaCompartment ISelvotiaMainWindow.FindCompartment(CompartmentPointer ptr) {
			return FindCompartment(ptr);
		}

		/// <summary>
		/// Each session keeps its user-chosen position (UserCompartmentPtr) while its current
		/// position follows the layout via FindCompartment.
		/// </summary>
		public void ResetCurrentCompartmentPointers() {
			List<ISession> sessions = GEnv.SessionManager.GetSessionListByTabOrder(_windowNumber);
			foreach(ISession s in sessions) {
				s.CurrentCompartmentPtr = FindCompartment(s.UserCompartmentPtr).CompartmentPointer;
			}
		}

		/// <summary>
		/// Does nothing once closing has begun; failures are reported rather than thrown to the
		/// caller.
		/// </summary>
		public void RefreshTab()
		{
			try {
				if(_isClosing)
					return;
				
                _tabListFeature.Refresh();
				_sessionToolBar.Refresh();
			}
			catch(Exception ex) {
				RuntimeUtil.ReportException(ex);
			}
			finally {
			}
		}
		
		/// <summary>
		/// Picks the first compartment without a session, in creation order, and falls back to row
		/// 0, column 0 when all are occupied.
		/// </summary>
		public CompartmentPointer CompartmentPointerForNewConnection()
		{
			foreach(Compartment c in _compartments) {
				if(c.Terminal.CurrentSession == null)
					return c.CompartmentPointer;
			}
			return new CompartmentPointer(_windowNumber, 0, 0);
		}

		/// <summary>
		/// Null when there is no focus pointer, no compartment, or the found compartment holds no
		/// session.
		/// </summary>
		public TerminalSession LastFocusedSession()
		{
			if(_lastFocusedCompartment==null)
				return null;
			
			Compartment c = FindCompartment(_lastFocusedCompartment);
			return (c==null)? null : c.Terminal.CurrentSession;
		}

		/// <summary>
		/// The true argument asks Cocoa to redisplay the window at its new frame.
		/// </summary>
		private void ApplyWindowInfo(WindowLayout.WindowInfo wi) {
			RectD r = wi.rect;
			SetFrame(new CGRect(r.X, r.Y, r.Width, r.Height), true);
		}

		/// <summary>
		/// Warns the user, shows the register dialog, then checks IsAnonymous once ShowDialog
		/// returns; a user who is still anonymous terminates the application.
		/// </summary>
		private void ProcessAnonymouseUserAndInternetUnavailableCase() {
			GEnv.Platform.MessageBox.ShowWarningMessageBox(SR.SelvotiaApp_Quit_If_Internet_Not_Available);

			RegisterLicenseDialog dialog = new RegisterLicenseDialogController().Window;
            dialog.ShowDialog();
    
			if(SelvotiaRoot.Preferences.UserInfo.IsAnonymous) {
                NSApplication.SharedApplication.Terminate(this);
			}
		}

        /// <summary>
        /// A plain grid takes its row count from rows and its column count from the first row's
        /// widths; any other style is built as a T-split.
        /// </summary>
        private void SplitMainGridBySplitIndex(int split_index) {
            WindowLayout.SplitInfo si = _localWindowInfo.splitInfo[split_index];
            if(si.T_Split == WindowLayout.T_SplitStyle.NotSplit)
                SplitMainGrid(si.rows.Length, si.rows[0].widths.Length);
            else
                SplitMainT_Style(si.T_Split);
        }

		/// <summary>
		/// Rows are stacked because IsVertical is false, and each row gets the share of the height
		/// below the header. With a 650-point frame and 3 rows, the usable height is 600 and the
		/// dividers go at 200 and 400.
		/// </summary>
		public void SplitMainGrid(int row_count, int col_count)
		{
			PrepareSplitting();

			_mainSplitView.IsVertical = false;
			// Updated before any compartment exists, so FindCompartment and the saved layout
			// already see the new shape.
			_localWindowInfo.currentSplit = _localWindowInfo.ToSplitInfoIndex(row_count, col_count);

			CGRect parent_frame = Frame;

			for(int i=0; i<row_count; i++) {
				NSView child = CreateSplitViewOrCompartment(col_count, parent_frame, i);
                _mainSplitView.AddSubview(child);
			}
			float divider_position = (float)parent_frame.Height-_startbutton_size;
			for(int i=0; i<row_count-1; i++) {
				float d = divider_position/row_count*(i+1);
                _mainSplitView.SetPositionOfDivider(d, i);
			}

            // Column dividers in nested row split views are set at the next idle, from the last
            // divider to the first; with width 900 and 3 columns that is 600, then 300.
            GEnv.Platform.OS.AtNextIdle(delegate {
                foreach (NSView nv in _mainSplitView.Subviews) {
    				NSSplitView C = nv as NSSplitView;
    				if (C != null)  {
    					for(int j=col_count-2; j>=0; j--) {
    						float d = (float)parent_frame.Width/col_count*(j+1);
                            C.SetPositionOfDivider(d, j);
    					}
    				}
    			}
            });
            

            EndSplitting();
		}

		/// <summary>
		/// Builds one full-size compartment plus a nested split view holding two. Left and Right
		/// place them side by side, and Bottom and Right put the pair first.
		/// </summary>
		public void SplitMainT_Style(WindowLayout.T_SplitStyle ts)
		{
			PrepareSplitting();
			
            _localWindowInfo.currentSplit = _localWindowInfo.ToSplitInfoIndex(ts);

			bool main_is_vertical =	ts==WindowLayout.T_SplitStyle.Right || ts==WindowLayout.T_SplitStyle.Left;
			bool sp_pos = ts==WindowLayout.T_SplitStyle.Bottom || ts==WindowLayout.T_SplitStyle.Right;
			_mainSplitView.IsVertical = main_is_vertical;

            CGRect parent_frame = Frame;

			int wn = _windowNumber;
			Compartment initial, c1, c2;
			// Pointers mirror a 2x2 grid: for Top, the single pane is (0,0) and the pair below is
			// (1,0) and (1,1), so the missing cell (0,1) resolves to the first compartment.
			if(ts==WindowLayout.T_SplitStyle.Top) {
				initial = CreateCompartment(parent_frame, new CompartmentPointer(wn, 0, 0));
				c1 = CreateCompartment(parent_frame, new CompartmentPointer(wn, 1, 0));
				c2 = CreateCompartment(parent_frame, new CompartmentPointer(wn, 1, 1));
			}
			else if(ts==WindowLayout.T_SplitStyle.Bottom) {
				initial = CreateCompartment(parent_frame, new CompartmentPointer(wn, 1, 0));
				c1 = CreateCompartment(parent_frame, new CompartmentPointer(wn, 0, 0));
				c2 = CreateCompartment(parent_frame, new CompartmentPointer(wn, 0, 1));
			}
			else if(ts==WindowLayout.T_SplitStyle.Right) {
				initial = CreateCompartment(parent_frame, new CompartmentPointer(wn, 0, 1));
				c1 = CreateCompartment(parent_frame, new CompartmentPointer(wn, 0, 0));
				c2 = CreateCompartment(parent_frame, new CompartmentPointer(wn, 1, 0));
			}
			else {//Left
				initial = CreateCompartment(parent_frame, new CompartmentPointer(wn, 0, 0));
				c1 = CreateCompartment(parent_frame, new CompartmentPointer(wn, 0, 1));
				c2 = CreateCompartment(parent_frame, new CompartmentPointer(wn, 1, 1));
			}
			
            NSSplitView sp = new NSSplitView();
            sp.IsVertical = !main_is_vertical;
            sp.DividerStyle = DIVIDER_STYLE;
			sp.AutoresizesSubviews = true;
            sp.AddSubview(c1);
            sp.AddSubview(c2);

			if(sp_pos) {
                _mainSplitView.AddSubview(sp);
                _mainSplitView.AddSubview(initial);
			}
			else {
                _mainSplitView.AddSubview(initial);
                _mainSplitView.AddSubview(sp);
			}
			// The main divider splits the usable height or the width in half, and the nested
			// divider halves the other dimension at the next idle.
			float height = ((float)parent_frame.Height-_startbutton_size)/2;
			float width = (float)parent_frame.Width/2;
			_mainSplitView.SetPositionOfDivider(main_is_vertical? width : height, 0);

            GEnv.Platform.OS.AtNextIdle(delegate {
                sp.SetPositionOfDivider(main_is_vertical? height : width, 0);
            });
            
            EndSplitting();
		}

		/// <summary>
		/// With two or more columns, returns a vertical split view holding one compartment per
		/// column; with one column, returns that lone compartment. Either way all compartments are
		/// registered in _compartments.
		/// </summary>
		private NSView CreateSplitViewOrCompartment(int col_count, CGRect frame, int row_index)
		{
			NSSplitView H = null;
			Compartment first = null;
			if(col_count>1) {
				H = new NSSplitView();
				H.IsVertical = true;
				H.DividerStyle = DIVIDER_STYLE;
			}
			for(int i=0; i<col_count; i++) {
				Compartment c = CreateCompartment(frame, new CompartmentPointer(_windowNumber, row_index, i));
				if(H!=null)
					H.AddSubview(c);
				if(first==null)
					first = c;
			}
			if(H!=null) {
				H.AutoresizesSubviews = true;
			}
			return (NSView)H ?? first;
		}

		/// <summary>
		/// Each new compartment is registered, its terminal view is updated, and animation starts
		/// before it is placed in a split view.
		/// </summary>
		private Compartment CreateCompartment(CGRect frame, CompartmentPointer ptr) {
            Compartment c = new Compartment(this, frame, ptr);
			_compartments.Add(c);

            OSXTerminalControl tc = c.TerminalControl;
            tc.UpdateView();
            tc.StartAnimation();

			return c;
		}

		/// <summary>
		/// Sessions are detached here, not disconnected, so EndSplitting can attach them to the new
		/// compartments.
		/// </summary>
		private void PrepareSplitting() {
			//Clear children. Notice the SplitView's children changes when new compartment is added
			foreach(NSView splitChild in _mainSplitView.Subviews) {
				splitChild.RemoveFromSuperview();
			}
			//disable all terminals
			foreach(Compartment c in _compartments) {
				TerminalSession session = c.Terminal.CurrentSession;
				if(session!=null)
					c.Terminal.DetachSession();
			}
			_compartments.Clear();
		}

		/// <summary>
		/// After the pointers are reset, each compartment at the next idle gets the first session
		/// in the Z-order list for its pointer; a compartment with no session stays empty.
		/// </summary>
		private void EndSplitting() {
			ResetCurrentCompartmentPointers(); //DetachSessionをしてCurrentCompartmentPtrがnullになってしまっているのでこれで元に戻す

			GEnv.Platform.OS.AtNextIdle(delegate {
                foreach (Compartment c in _compartments) {
                    List<ISession> list = GEnv.SessionManager.GetSessionListByZOrder(c.CompartmentPointer);
    				if(list.Count > 0) {
    					((TerminalSession)list[0]).InternalAttachView(c.Terminal);
    				}
    			}
            });

			RefreshTab();
		}

		/// <summary>
		/// Static so the delegate can call it; closes both popup menus.
		/// </summary>
		private static void EnsurePopupWindowClosed() {
            SelvotiaDialog.EnsureClosed(StartMenu.instance);
            SelvotiaDialog.EnsureClosed(WindowMenu.instance);
		}
	}

    /// <summary>
    /// One class serves both header buttons, and _forStart picks the image and the menu it opens.
    /// </summary>
    public class StartOrWindowButton : SelvotiaButton {
		private MainWindow _window;
		private bool _forStart; //true: for StartMenu, false: for WindowMenu
		public StartOrWindowButton(MainWindow w, bool for_start) {
			String mainbundle_path = Foundation.NSBundle.MainBundle.PathForResource((for_start) ? "mainicon-64" : "MainWindowIcon", "png");
			_image = new NSImage(mainbundle_path, false);	
			_window = w;
			_forStart = for_start;
			_enable = true;
			FocusRingType = NSFocusRingType.Exterior;
        }
		/// <summary>
		/// On a 50-point button, the circle is inset 2 and is 46 across. The image is inset 4 for
		/// the start button (42 across) and 8 for the window button (34 across).
		/// </summary>
		public override void DrawRect(CGRect dirtyRect)
		{
			//背景
			float BKMARGIN = 2;
			float BKSIZE = (float)Bounds.Width - BKMARGIN*2;
			CGRect imageRect = new CGRect(new CGPoint(BKMARGIN, BKMARGIN), new CGSize(BKSIZE, BKSIZE));

			if(_mouseHovering)
				NSColor.White.Set();
			else
				NSColor.ControlHighlight.Set();

			NSGraphicsContext gc = NSGraphicsContext.CurrentContext;
			gc.CGContext.FillEllipseInRect(imageRect);

			NSColor.LightGray.Set();
			gc.CGContext.SetLineWidth(1);
			gc.CGContext.StrokeEllipseInRect(imageRect);

			//画像

			BKMARGIN = _forStart? 4 : 8; //画像はStartボタンのほういビットマップが大きいようだから
			BKSIZE = (float)Bounds.Width - BKMARGIN*2;
			_image.Draw(new CGRect(new CGPoint(BKMARGIN, BKMARGIN), new CGSize(BKSIZE, BKSIZE)));
		}
		/// <summary>
		/// Closes the other menu first so at most one menu is open, then reopens the existing menu
		/// for this window when possible and creates a new one otherwise. Any failure goes to the
		/// crash report instead of propagating.
		/// </summary>
		public override void MouseDown(NSEvent theEvent)
		{
			base.MouseDown(theEvent);
			try {
				if(_forStart) {
                    SelvotiaDialog.EnsureClosed(WindowMenu.instance);
                    if(!SelvotiaDialog.TryReOpen(StartMenu.instance, _window)) {
                        StartMenu dialog = new StartMenuController(_window).Window;
						dialog.ShowDialog ();
                    }
				}
				else {
					SelvotiaDialog.EnsureClosed(StartMenu.instance);
                    if(!SelvotiaDialog.TryReOpen(WindowMenu.instance, _window)) {
                        WindowMenu dialog = new WindowMenuController(_window).Window;
                        dialog.ShowDialog();
                    }
				}
			} catch(Exception e) {
                GEnv.Platform.OS.CrashReport(e, String.Empty);
			}
		}
	}
}
