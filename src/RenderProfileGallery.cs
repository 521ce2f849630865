/*
 * A modal dialog hosts a RenderProfileEditor and returns the profile built from it. When the nib
 * loads, Construct swaps the placeholder editor view for a freshly initialised editor, using the
 * profile passed to the window controller. OK builds the result, closes the dialog and then runs
 * the optional OKAction; Cancel only closes it.
 */
using System;
using Foundation;

using Selvotia;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using Selvotia.TerminalEmulator;
using Selvotia.OSX;

namespace Selvotia
{
	//A SelvotiaDialog is a NSWindow, not NSView. Be careful!
	[Register ("RenderProfileGallery")]
	public partial class RenderProfileGallery : SelvotiaDialog
	{
		private VoidVoidDelegate _okAction;


		/// <summary>
		/// Every handle construction overwrites this static with the latest instance.
		/// </summary>
		public static RenderProfileGallery instance;//dirty!!!


		private RenderProfile _resultRenderProfile;

		public RenderProfileGallery (IntPtr handle) : base (handle)
		{
			_dialogStyle = SelvotiaDialog.Style.Modal;
			instance = this;
		}

		[Export ("initWithCoder:")]
		public RenderProfileGallery (NSCoder coder) : base (coder)
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			try {
				_cancelButton.Title = SR.Common_Cancel;
				this.Title = SR.RenderProfileGallery_Title;

				Construct (
						((RenderProfileGalleryController)base.WindowController)
							.ArgRenderProfile);
			}
			catch (Exception ex) {
				RuntimeUtil.ReportException (ex);
			}
		}


		public VoidVoidDelegate OKAction {
			get {
				return _okAction;
			}
			set {
				_okAction = value;
			}
		}
		public void Construct (RenderProfile rp)
		{
			_resultRenderProfile = rp;
			this._okButton.Activated += OnOK;
			this._cancelButton.Activated += OnCancel;

			RenderProfileEditor e = new RenderProfileEditorController ().View;
			e.Init (this, rp);
			CGRect rect = _editor.Frame;
			// The new editor takes the placeholder's place and frame, and _editor then points to
			// it.
			_editor.Superview.ReplaceSubviewWith (_editor, e);
			e.Frame = rect;
			_editor = e;
		}


		public RenderProfile ResultRenderProfile {
			get {
				return _resultRenderProfile;
			}
		}


		public override void TerminateModal ()
		{
			// After the modal ends the editor is disposed, which stops its timer.
			base.TerminateModal ();
			//this dispose makes crash... dirty solution here.
			_editor.SelvotiaDispose ();
		}


		void OnOK (object sender, EventArgs args)
		{
			// Built before TerminateModal, because that disposes the editor whose boxes are read
			// here.
			_resultRenderProfile = _editor.CreateRenderProfile ();
			_dialogResult = true;
			this.TerminateModal ();
			if (_okAction != null)
				_okAction ();
		}
		void OnCancel (object sender, EventArgs args)
		{
			_dialogResult = false;
			this.TerminateModal ();
		}
	}
}
