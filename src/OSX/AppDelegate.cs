/*
 * Application delegate that opens a main window controller for each saved window layout, drives
 * periodic rendering, saves preferences on quit and handles menu commands. At launch it sets the
 * menu titles, creates the controllers with the session pointers that belong to each window
 * number, shows the last one and starts a repeating timer. Each timer tick runs RenderingEvent,
 * which advances the rendering engine, gives every session its idle event and then runs queued
 * idle tasks. Menu actions act on the last activated main window and its last focused session, and
 * most do nothing unless that session is running.
 */
using System;
using System.Collections.Generic;
using Foundation;

using Selvotia.Core;
using Selvotia.Application;
using Selvotia.TerminalEmulator;

namespace Selvotia.OSX
{
	[Register ("AppDelegate")]
	public class AppDelegate : AppKit.NSApplicationDelegate, AppKit.INSMenuDelegate
	{
		/// <summary>
		/// Ends up holding the controller for the last entry in the saved layout; only that
		/// controller's window is brought to the front.
		/// </summary>
		private MainWindowController mainWindowController;
		/// <summary>
		/// Created in DidFinishLaunching and disposed in WillTerminate.
		/// </summary>
		private NSTimer _renderingTimer;

		public AppDelegate ()
		{
		}

		public override void DidFinishLaunching (Foundation.NSNotification notification)
        {
            // Sets the menu item titles from the language preference before any window is created.
            ApplyMenuText();
            int max_window_number = 0;
            List<InitialSessionPointer> initial_session_pointers = SelvotiaRoot.Preferences.InitialSessionPointers;
			foreach(Application.WindowLayout.WindowInfo wi in SelvotiaRoot.Preferences.WindowLayout.Windows) {
				// Each controller gets only the pointers whose windowNumber matches its window, or
				// null when no pointers are stored at all.
				mainWindowController = new MainWindowController(wi, FilterSessionPointers(initial_session_pointers, wi.windowNumber));
				max_window_number = Math.Max(max_window_number, wi.windowNumber);
			}
			// Numbering continues after the highest saved number: windows 1 and 3 give a next
			// number of 4, and an empty layout gives 1.
			MainWindow.SetNextWindowNumber(max_window_number + 1);

			this.mainWindowController.Window.MakeKeyAndOrderFront (this);

            // 0.04 seconds gives 25 ticks per second, and each tick calls OnTimer on the main run
            // loop.
            _renderingTimer = NSTimer.CreateRepeatingScheduledTimer(TimeSpan.FromSeconds(0.04), OnTimer);
		}

        /// <summary>
        /// Runs one rendering pass in order: tick the rendering engine, run each session's idle
        /// event, then run the tasks queued through AtNextIdle. Tasks queued during the session
        /// events, such as tab refreshes, therefore run in the same pass. The cast requires the
        /// platform OS service to be an OSXService.
        /// </summary>
        private void RenderingEvent()
        {
            SelvotiaRoot.RenderingConsecutiveWorkEngine.ExternalTick();
            foreach (TerminalSession session in GEnv.SessionManager.SessionList)
            {
                session.DoIdleEvent();
            }
            ((OSXService)GEnv.Platform.OS).FlushIdleTasks();
        }
        /// <summary>
        /// Runs one rendering pass, then queues a SelvotiaIdle notification to be posted when the
        /// run loop is next idle; any exception goes to CrashReport, which shows a dialog and
        /// terminates the application.
        /// </summary>
        private void SelvotiaIdle(NSNotification noti)
        {
            try
            {
                RenderingEvent();
                NSNotificationQueue.DefaultQueue.EnqueueNotification(NSNotification.FromName("SelvotiaIdle", this), NSPostingStyle.WhenIdle);
            }
            catch (System.Exception ex)
            {
                GEnv.Platform.OS.CrashReport(ex, null);
            }
        }
        /// <summary>
        /// Timer callback; the catch keeps exceptions out of the timer and reports them through
        /// CrashReport, which ends the application.
        /// </summary>
        private void OnTimer(NSTimer timer)
        {
            try
            {
                RenderingEvent();
            }
            catch (System.Exception ex)
            {
                GEnv.Platform.OS.CrashReport(ex, null);
            }
        }

        public override void WillTerminate (NSNotification notification)
        {
            if (_renderingTimer != null)
            {
                _renderingTimer.Dispose();
            }

			// saving preference
			SelvotiaRoot.Preferences.WindowLayout.FillBy(new MainWindow[] {MainWindow.LastActivatedWindow}); //now supporting the only one main window
			// The layout is filled from the last activated window first, so the flush and the save
			// to PreferenceFilePath include it.
			SelvotiaRoot.Preferences.FlushSavePreferenceEvent(false);
			SelvotiaRoot.Preferences.SavePreference(SelvotiaRoot.PreferenceFilePath);
		}

		/// <summary>
		/// Returns null, not an empty list, when sps is null or empty. Otherwise it returns a new
		/// list, possibly empty, of the pointers whose windowNumber equals window_number, in their
		/// original order. For example, with pointers numbered 1, 2 and 1 and a window_number of 1,
		/// the result holds the first and third.
		/// </summary>
		private List<InitialSessionPointer> FilterSessionPointers(List<InitialSessionPointer> sps, int window_number) {
			if(sps==null || sps.Count==0)
				return null;
			List<InitialSessionPointer> r = new List<InitialSessionPointer>();
			foreach(InitialSessionPointer sp in sps)
				if(sp.windowNumber == window_number)
					r.Add(sp);
			return r;
		}

        // Hide, HideOthers top-level menu commands are supported by system default behavior

        [Action("_openNewConnectionCommand:")]
        void _openNewConnectionCommand(NSObject sender)
        {
            // Opens the new-connection dialog for SSH2 through the last activated window's
            // commands.
            WindowCommand cmd = CurrentWindowCommand();
            cmd.OpenNewSessionWithDialog(ConnectionMethod.SSH2);
        }

        [Action("_duplicateConnectionCommand:")]
        void _duplicateConnectionCommand(NSObject sender)
        {
            // Only a running session is duplicated; the new session reuses its connection
            // parameter object and gets Clone() results of its render profile and terminal
            // settings.
            TerminalSession cur = CurrentSession();
            if (cur != null && cur.StatusInfo.currentStatus == SessionStatus.Running)
            {
                WindowCommand cmd = CurrentWindowCommand();
                cmd.CreateSessionAndConnect(cur.ConnectionParameter, cur.RenderProfile.Clone(), cur.TerminalSettings.Clone());
            }
        }

        [Action("_editRenderProfileCommand:")]
        void _editRenderProfileCommand(NSObject sender)
        {
            // The OK action sets the chosen profile on the session and applies it to the terminal
            // control of that session's compartment in the last activated window.
            TerminalSession session = CurrentSession();
            if (session != null && session.StatusInfo.currentStatus == SessionStatus.Running)
            {
                RenderProfileGalleryController cont = new RenderProfileGalleryController(session.RenderProfile);
                RenderProfileGallery dlg = cont.Window;
                dlg.OKAction = delegate () {
					session.SetRenderProfile(dlg.ResultRenderProfile);
					IPlatformTerminalControl term = MainWindow.LastActivatedWindow.FindCompartment(session.UserCompartmentPtr).Terminal;
					term.ApplyRenderProfile(dlg.ResultRenderProfile);
				};
                dlg.ShowDialog();
            }
        }
			
		[Action("_editTerminalSettingsCommand:")]
		void _editTerminalSettingsCommand(NSObject sender)
		{
			TerminalSession session = CurrentSession();
			if(session != null && session.StatusInfo.currentStatus == SessionStatus.Running)
			{
				WindowCommand cmd = CurrentWindowCommand();
				cmd.OpenTerminalSettingsDialog(session);
			}
		}

		[Action("_openPreferenceEditorCommand:")]
		void _openPreferenceEditorCommand(NSObject sender)
		{
			WindowCommand cmd = CurrentWindowCommand();
			cmd.OpenPreferenceEditor();
		}

		[Action("_pasteCommand:")]
		void _pasteCommand(NSObject sender) {
			TerminalSession cur = CurrentSession();
			// The clipboard is read first; nothing is pasted when it holds no text or the session
			// is missing or not running.
			string pasted = OSXUtil.GetTextFromClipboard();
			if(!string.IsNullOrEmpty(pasted) && cur != null && cur.StatusInfo.currentStatus == SessionStatus.Running) {
				WindowCommand cmd = CurrentWindowCommand();
				cmd.Paste(cur, pasted);
			}
		}

		/// <summary>
		/// Both helpers go through MainWindow.LastActivatedWindow, so every menu command targets
		/// that window.
		/// </summary>
		private WindowCommand CurrentWindowCommand() {
			return MainWindow.LastActivatedWindow.Command;
		}
		private TerminalSession CurrentSession() {
			return MainWindow.LastActivatedWindow.LastFocusedSession();
		}


        # region menu controll

        public void MenuWillHighlightItem(AppKit.NSMenu menu, AppKit.NSMenuItem item)
        {
        }

        private void ApplyMenuText()
        {
            // Any language other than "ja" gets the English titles.
            if (SelvotiaRoot.Preferences.Lang == "ja")
            {
                _newConnectionMenuItem.Title = "新規SSH接続...";
                _duplicateMenuItem.Title = "接続の複製";
                _pasteItem.Title = "貼り付け";
                _editRenderProfileMenuItem.Title = "画面表示設定...";
                _editTerminalSettingsMenuItem.Title = "ターミナル設定...";
                _openPreferenceMenuItem.Title = "環境設定...";
            }
            else
            {
                _newConnectionMenuItem.Title = "New SSH Connection...";
                _duplicateMenuItem.Title = "Duplicate Connection";
                _pasteItem.Title = "Paste";
                _editRenderProfileMenuItem.Title = "Display Settings...";
                _editTerminalSettingsMenuItem.Title = "Terminal Settings...";
                _openPreferenceMenuItem.Title = "Preferences...";
            }
        }

        [Outlet]
        AppKit.NSMenuItem _duplicateMenuItem { get; set; }

        [Outlet]
        AppKit.NSMenuItem _editMenu { get; set; }

        [Outlet]
        AppKit.NSMenuItem _editRenderProfileMenuItem { get; set; }

        [Outlet]
        AppKit.NSMenuItem _editTerminalSettingsMenuItem { get; set; }

        [Outlet]
        AppKit.NSMenuItem _fileMenu { get; set; }

        [Outlet]
        AppKit.NSMenuItem _hideMenuItem { get; set; }

        [Outlet]
        AppKit.NSMenuItem _hideOthersMenuItem { get; set; }

        [Outlet]
        AppKit.NSMenuItem _newConnectionMenuItem { get; set; }

        [Outlet]
        AppKit.NSMenuItem _openPreferenceMenuItem { get; set; }

        [Outlet]
        AppKit.NSMenuItem _pasteItem { get; set; }

        [Outlet]
        AppKit.NSMenuItem _quitMenuItem { get; set; }

        [Outlet]
        AppKit.NSMenuItem _viewMenu { get; set; }

        [Outlet]
        AppKit.NSMenuItem _windowMenu { get; set; }

        /// <summary>
        /// Disposes each menu outlet that is set and clears its property; the null checks skip
        /// outlets that were never connected or were already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_newConnectionMenuItem != null)
            {
                _newConnectionMenuItem.Dispose();
                _newConnectionMenuItem = null;
            }

            if (_fileMenu != null)
            {
                _fileMenu.Dispose();
                _fileMenu = null;
            }

            if (_editMenu != null)
            {
                _editMenu.Dispose();
                _editMenu = null;
            }

            if (_pasteItem != null)
            {
                _pasteItem.Dispose();
                _pasteItem = null;
            }

            if (_duplicateMenuItem != null)
            {
                _duplicateMenuItem.Dispose();
                _duplicateMenuItem = null;
            }

            if (_editRenderProfileMenuItem != null)
            {
                _editRenderProfileMenuItem.Dispose();
                _editRenderProfileMenuItem = null;
            }

            if (_editTerminalSettingsMenuItem != null)
            {
                _editTerminalSettingsMenuItem.Dispose();
                _editTerminalSettingsMenuItem = null;
            }

            if (_viewMenu != null)
            {
                _viewMenu.Dispose();
                _viewMenu = null;
            }

            if (_windowMenu != null)
            {
                _windowMenu.Dispose();
                _windowMenu = null;
            }

            if (_openPreferenceMenuItem != null)
            {
                _openPreferenceMenuItem.Dispose();
                _openPreferenceMenuItem = null;
            }

            if (_quitMenuItem != null)
            {
                _quitMenuItem.Dispose();
                _quitMenuItem = null;
            }

            if (_hideMenuItem != null)
            {
                _hideMenuItem.Dispose();
                _hideMenuItem = null;
            }

            if (_hideOthersMenuItem != null)
            {
                _hideOthersMenuItem.Dispose();
                _hideOthersMenuItem = null;
            }
        }
    }
    #endregion
}
