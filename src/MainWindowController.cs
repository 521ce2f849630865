/*
 * Window controller for the main window nib. It is built from a saved window layout and its
 * initial session pointers, and it keeps both for later reading. It publishes the most recently
 * constructed instance through a static field. It also supplies the window's Touch Bar:
 * MakeTouchBar builds one from the last focused session, and RefreshTouchBar clears the current
 * bar on the UI thread so that AppKit asks for a new one.
 */
using System;
using Selvotia.Core;
using System.Collections.Generic;
using Foundation;
using AppKit;
using Selvotia.OSX;
using Selvotia.TerminalEmulator;
using Selvotia.ShellAssist;

namespace Selvotia
{
	[Register ("MainWindowController")]
	public class MainWindowController : NSWindowController, INSTouchBarDelegate
	{
		private Application.WindowLayout.WindowInfo _argWindowInfo;
		private List<InitialSessionPointer> _argInitialSessionPointers;

        /// <summary>
        /// Set only by the layout constructor, so it refers to the last controller built that way;
        /// OSXWindowService reads it to refresh the Touch Bar.
        /// </summary>
        public static MainWindowController instance;

		public MainWindowController (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public MainWindowController (NSCoder coder) : base (coder)
		{
		}

		public MainWindowController (Application.WindowLayout.WindowInfo wi, List<InitialSessionPointer> session_pointers) : base ("MainWindow")
		{
			_argInitialSessionPointers = session_pointers;
			_argWindowInfo = wi;
            instance = this;
        }

		public Application.WindowLayout.WindowInfo ArgWindowInfo {
			get {
				return _argWindowInfo;
			}
		}

		public List<InitialSessionPointer> ArgInitialSessionPointers{
			get {
				return _argInitialSessionPointers;
			}
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			NSApplication.SharedApplication.SetAutomaticCustomizeTouchBarMenuItemEnabled (true);
		}

        public new MainWindow Window {
			get { return (MainWindow)base.Window; }
		}

		#region Touch Bar

		[Export ("makeTouchBar")]
		public NSTouchBar MakeTouchBar ()
		{
            SelvotiaRuntimeOpts.TouchBarAvailable = true;
			ShellAssistTouchBar shellTouchBar = new ShellAssistTouchBar ();
            TerminalSession session = MainWindow.LastActivatedWindow.LastFocusedSession();
            if (session != null) {
                shellTouchBar.FillForSession(session);
            }
            NSTouchBar touchBar = new NSTouchBar (){Delegate = shellTouchBar};
			touchBar.DefaultItemIdentifiers = shellTouchBar.GetIDList ();
			return touchBar;
		}

		public void RefreshTouchBar()
        {
            GEnv.Platform.OS.InvokeOnUIThread(new VoidVoidDelegate(RefreshTouchBarMT), null);

        }
        private void RefreshTouchBarMT()
        {
            // Clearing the bar makes AppKit call makeTouchBar again the next time a bar is needed,
            // which rebuilds the items for the session focused at that time.
            this.SetTouchBar((NSTouchBar)null);
        }

		#endregion

	}

}
