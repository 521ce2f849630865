/*
 * Provides a base window controller and a base dialog window for dialogs shown either as sheets or
 * as plain windows. The controller makes itself the window's delegate, so a close request ends the
 * dialog through TerminateModal. For a sheet, ShowDialog blocks in a modal session until
 * TerminateModal stops it, and then returns the result a subclass set. Terminated marks a finished
 * dialog, so it is never ended twice and TryReOpen returns false for it.
 */
using System;
using System.Reflection;

using Foundation;
using AppKit;
using ObjCRuntime;

namespace Selvotia.OSX{
	public abstract class SelvotiaWindowController : NSWindowController , INSWindowDelegate {

		public SelvotiaWindowController (IntPtr handle) : base (handle){
		}

		public SelvotiaWindowController (NSCoder coder) : base (coder)
		{
		}

		public SelvotiaWindowController (string nibname) : base (nibname)
		{
		}

		public override void AwakeFromNib(){
			base.AwakeFromNib ();

			// Registers the controller as delegate, so windowShouldClose: below is called when the
			// user closes the window.
			Window.Delegate = null;
			Window.Delegate = this;
		}
		
		[Export("windowShouldClose:")]
		public bool WindowShouldClose(NSObject sender) {
			((SelvotiaDialog)Window).TerminateModal();
			return true;
		}
	}


	//ダイアログの表示に使うウィンドウのベース、モーダル系のメソッドはここにあります
	public abstract class SelvotiaDialog : NSWindow {
		public enum Style {
			Modal,
			Modeless,
			Sheet
		};
	
		protected Style		  _dialogStyle;
		protected bool        _terminated;
		protected bool        _dialogResult;

		public SelvotiaDialog (IntPtr handle) : base (handle){
			SetWindowLevel();
		}
		
		public SelvotiaDialog (NSCoder coder) : base (coder){
			SetWindowLevel();
		}
		
		/// <summary>
		/// This runs inside the base constructor, before a subclass constructor body can set
		/// _dialogStyle, so the field still holds its default value, Modal.
		/// </summary>
		private void SetWindowLevel() {
			if(_dialogStyle==Style.Modal)
				Level = NSWindowLevel.ModalPanel;
		}
		
		
		public static bool TryReOpen(SelvotiaDialog instance, NSWindow sender) {
			if(instance!=null && !instance.Terminated) {
				instance.MakeKeyAndOrderFront(sender);
				return true;				
			}
			return false;
		}
		
		public static void EnsureClosed(SelvotiaDialog instance) {
			if(instance!=null && !instance.Terminated)
				instance.TerminateModal();
		}

		/// <summary>
		/// For a sheet this blocks until TerminateModal calls StopModal, then returns the result.
		/// Otherwise it only shows the window and returns the current _dialogResult at once.
		/// </summary>
		public virtual bool? ShowDialog() {
			try {

				if(_dialogStyle==Style.Sheet)
					NSApplication.SharedApplication.RunModalForWindow(this);
				else
					this.MakeKeyAndOrderFront(MainWindow.LastActivatedWindow);
				
				return _dialogResult;
			}
			catch(TargetInvocationException err) {
				GEnv.Platform.OS.CrashReport(err.GetBaseException(), String.Empty);
				return false;
			}
		}

		public bool DialogResult {
			get {
				return _dialogResult;
			}
		}

		public bool Terminated {
			get {
				return _terminated;
			}
		}
		
		protected void AttachCancelButton(NSButton b) {
			b.Activated += delegate(object sender, EventArgs a) {
				_dialogResult = false;
				TerminateModal();
			};
		}
		
		public virtual void TerminateModal() {
			if(_terminated) return; //すでに終結している
			
			Close();
			if(_dialogStyle==Style.Sheet) {
				NSApplication.SharedApplication.StopModal(); //ShowDialogのRunModalForWindowを終える
				NSApplication.SharedApplication.EndSheet(this);
			}
			
			_terminated = true;
		}
	}
}
