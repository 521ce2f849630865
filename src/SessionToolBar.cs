/*
 * A toolbar view that shows and edits the text encoding, log type and shell-assist setting of the
 * main window's last focused session, and opens that session's settings dialog. Init fills the two
 * combo boxes and wires the handlers, and Refresh then mirrors the session's settings into the
 * controls. The _blockUI flag keeps that mirroring from being taken as user edits that would reset
 * the terminal or the log. Its controller loads the view from the SessionToolBar nib.
 */
using System;
using System.CodeDom.Compiler;
using Foundation;
using AppKit;
using Selvotia.TerminalEmulator;
using Selvotia.OSX;

namespace Selvotia
{
	[Register ("SessionToolBar")]
    public class SessionToolBar : NSView
	{
		public SessionToolBar (IntPtr handle) : base (handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
        public SessionToolBar (NSCoder coder) : base (coder)
		{
			Initialize();
		}

        void Initialize () {
        }
        
        private void ApplyText()
        {
            _terminalSettingsButton.Title = SR.MainWindow_Settings;
            _logLabel.StringValue = SR.MainWindow_LogType;
            _encodingLabel.StringValue = SR.MainWindow_EncodingBox;
            _enableShellAssist.Title = SR.MainWindow_ShellAssist;
        }

        private bool _blockUI;
        private MainWindow _window;

        /// <summary>
        /// Must run once before Refresh, because it stores the window used to find the session. The
        /// encoding box is filled in ENCODING_DESCRIPTIONS order and the log box in the order that
        /// is cast to LogType, so a combo index maps straight to a setting.
        /// </summary>
        public void Init(MainWindow window)
        {
            _window = window;

            _blockUI = true;
            for (int i = 0; i < EncodingUtil.ENCODING_DESCRIPTIONS.Length; i++)
            {
                 _encodingBox.Add(ns(EncodingUtil.ENCODING_DESCRIPTIONS[i]));
            }

            _logBox.Add(ns(SR.TerminalSettingsEditor_None));
            _logBox.Add(ns(SR.TerminalSettingsEditor_Text));
            _logBox.Add(ns(SR.TerminalSettingsEditor_Binary));
            // Four entries in the order None, Text, Binary, XML. OnLogTypeBoxChanged and Refresh
            // convert between index and LogType by a plain cast.
            _logBox.Add(ns("XML"));

            _logBox.SelectionChanged += OnLogTypeBoxChanged;
            _encodingBox.SelectionChanged += OnEncodingBoxChanged;
            _terminalSettingsButton.Activated += OnOpenTerminalSettingsBox;
            _enableShellAssist.Activated += OnShellAssistChanged;

            _blockUI = false;
            ApplyText();
        }

        /// <summary>
        /// Enables the controls only when the focused session has a connection. When it has none,
        /// the combo selections are left unchanged and the shell-assist box is unchecked.
        /// </summary>
        public void Refresh()
        {
            TerminalSession sess = _window.LastFocusedSession();
            bool has_conn = sess != null && sess.TerminalConnection != null;
            TerminalSettings settings = sess == null ? null : sess.TerminalSettings;

            _encodingBox.Enabled = has_conn;
            _logBox.Enabled = has_conn;
            _terminalSettingsButton.Enabled = has_conn;

            _blockUI = true; //the selections below are not the user's: the change handlers must not reset the session
            if (has_conn)
            {
                //_encodingBox
                int ei = EncodingUtil.IndexOf(settings.Encoding);
                // An encoding missing from the table leaves the box's current selection unchanged.
                if (ei != -1)
                    _encodingBox.SelectItem(ei);

                //_logBox
                _logBox.SelectItem((int)settings.LogType);
            }
            _blockUI = false;

            // The short-circuit keeps sess from being read when there is no session.
            _enableShellAssist.Enabled = has_conn && sess.ConnectionParameter.ShellAssistConfigurable;
            _enableShellAssist.State = (settings != null && settings.EnableShellAssist) ? NSCellStateValue.On : NSCellStateValue.Off;
        }

        /// <summary>
        /// Looks up the encoding by the same index in ENCODNG_TYPES and resets the terminal so that
        /// output is decoded afresh.
        /// </summary>
        private void OnEncodingBoxChanged(object sender, EventArgs args)
        {
            if (_blockUI)
                return;

            TerminalSession sess = _window.LastFocusedSession();
            if (sess != null)
            {
                sess.TerminalSettings.Encoding = EncodingUtil.ENCODNG_TYPES[(long)_encodingBox.SelectedIndex];
                sess.Terminal.Reset();
            }
        }

        private void OnLogTypeBoxChanged(object sender, EventArgs args)
        {
            if (_blockUI)
                return;

            TerminalSession sess = _window.LastFocusedSession();
            if(sess != null)
            {
                // Restarts the session's log service under the new log type.
                sess.TerminalSettings.LogType = (LogType)(int)_logBox.SelectedIndex;
                sess.Terminal.LogService.Reset(sess.ConnectionParameter, sess.TerminalSettings);
            }
        }

        private void OnOpenTerminalSettingsBox(object sender, EventArgs args)
        {
            TerminalSession sess = _window.LastFocusedSession();
            if (sess != null)
            {
                _window.Command.OpenTerminalSettingsDialog(sess);
            }
        }

        private void OnShellAssistChanged(object sender, EventArgs args)
        {
            if (_blockUI)
                return;

            TerminalSession sess = _window.LastFocusedSession();
            if (sess != null)
            {
                sess.TerminalSettings.EnableShellAssist = _enableShellAssist.State == NSCellStateValue.On;
            }
        }

        /// <summary>
        /// Hides the settings button once the toolbar is so narrow that its left edge falls before
        /// the log box's right edge.
        /// </summary>
        public void ManualResize () {
            _terminalSettingsButton.Hidden = (_terminalSettingsButton.Frame.X < _logBox.Frame.Right);
        }

        static NSString ns(string t)
        {
            return new NSString(t);
        }

		[Outlet]
		AppKit.NSButton _enableShellAssist { get; set; }

		[Outlet]
		AppKit.NSComboBox _encodingBox { get; set; }

		[Outlet]
		AppKit.NSTextField _encodingLabel { get; set; }

		[Outlet]
		AppKit.NSComboBox _logBox { get; set; }

		[Outlet]
		AppKit.NSTextField _logLabel { get; set; }

		[Outlet]
		AppKit.NSButton _terminalSettingsButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (_encodingBox != null) {
				_encodingBox.Dispose ();
				_encodingBox = null;
			}

			if (_encodingLabel != null) {
				_encodingLabel.Dispose ();
				_encodingLabel = null;
			}

			if (_logBox != null) {
				_logBox.Dispose ();
				_logBox = null;
			}

			if (_logLabel != null) {
				_logLabel.Dispose ();
				_logLabel = null;
			}

			if (_terminalSettingsButton != null) {
				_terminalSettingsButton.Dispose ();
				_terminalSettingsButton = null;
			}

			if (_enableShellAssist != null) {
				_enableShellAssist.Dispose ();
				_enableShellAssist = null;
			}
		}
	}

	[Register ("SessionToolBarController")]
    public class SessionToolBarController : NSViewController
	{
		public SessionToolBarController (IntPtr handle) : base (handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
        public SessionToolBarController (NSCoder coder) : base (coder)
		{
			Initialize();
		}

		/// <summary>
		/// Loads the SessionToolBar nib from the main bundle. View casts the loaded view to
		/// SessionToolBar.
		/// </summary>
		public SessionToolBarController () : base ("SessionToolBar", Foundation.NSBundle.MainBundle)
		{
			Initialize ();
		}

		void Initialize () {
		}
		
		public new SessionToolBar View {
			get {return (SessionToolBar)base.View;}
		}
	}
}
