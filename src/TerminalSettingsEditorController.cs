/*
 * Holds the connection parameter and the settings for the terminal settings editor, and loads that
 * window from the TerminalSettingsEditor nib. The window's AwakeFromNib reads both back through
 * ArgConnectionParameter and ArgTerminalSettings.
 */
using System;
using Selvotia.OSX;
using Selvotia.Protocols;
using Selvotia.TerminalEmulator;

using Foundation;
using AppKit;

namespace Selvotia{
    [Register("TerminalSettingsEditorController")]
	public class TerminalSettingsEditorController : SelvotiaWindowController {
	
		private ConnectionParameter	 		_connectionParamater;
		private TerminalSettings	 		_terminalSettings;
		
		#region ctors
		
		public TerminalSettingsEditorController (IntPtr handle) : base (handle){
		}
		
		[Export ("initWithCoder:")]
		public TerminalSettingsEditorController (NSCoder coder) : base (coder){
		}
		
		/// <summary>
		/// The fields are set after the base call. This works because NSWindowController loads the
		/// nib only when its window is first requested.
		/// </summary>
		public TerminalSettingsEditorController (ConnectionParameter cp, TerminalSettings settings) : base ("TerminalSettingsEditor") {
			_terminalSettings = settings;
			_connectionParamater = cp;
		}
		#endregion
		
		public TerminalSettings ArgTerminalSettings {
			get {
				return _terminalSettings;
			}
		}
		
		public ConnectionParameter ArgConnectionParameter {
			get {
				return _connectionParamater;
			}
		}
		
		
		public override void AwakeFromNib(){
			base.AwakeFromNib ();
		}

		public new TerminalSettingsEditor Window
		{
			get { return (TerminalSettingsEditor)base.Window; }
		}
	}
}
