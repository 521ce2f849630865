/*
 * Shows an exception's message and stack trace in a sheet and, if the user agrees, posts a crash
 * report to the user service. AwakeFromNib takes the exception from the window controller and has
 * Construct fill the detail field and wire both buttons. It then sets the localized texts and
 * centers the sheet on the last activated main window. OnSend builds and posts the report; both
 * buttons end the modal session.
 */
using System;
using System.Text;
using Travis.IO;
using Selvotia.OSX;
using Foundation;
using AppKit;
using CoreGraphics;

namespace Selvotia
{
	public partial class CrashReportDialog : SelvotiaDialog
	{
		private Exception _error;
		
		#region Constructor/Destructor
		public CrashReportDialog (IntPtr handle) : base (handle)
		{
			_dialogStyle = Style.Sheet;
		}

		[Export ("initWithCoder:")]
		public CrashReportDialog (NSCoder coder) : base (coder)
		{
		}
		#endregion

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			// The cast assumes this window was loaded by a CrashReportDialogController, which
			// carries the exception to show.
			var c = (CrashReportDialogController)this.WindowController;
			this.Construct (c.ArgException);
			this.ApplyText ();
			OSXUtil.SetLocationToCenterWindow(this, MainWindow.LastActivatedWindow);
		}

		private void ApplyText()
		{
			this.Title = SR.CrashReportDialog_Title;
			this._messageLabel.StringValue = SR.CrashReportDialog_Message;
			this._okButton.Title = SR.CrashReportDialog_SendButton;
			this._cancelButton.Title = SR.CrashReportDialog_DontSendButton;
		}

		private void Construct(Exception error)
		{
			this._error = error;

			StringBuilder sb = new StringBuilder();
			// The detail text is the message, a newline, then the stack trace; an exception that
			// was never thrown has a null trace, which appends nothing.
			sb.Append(this._error.Message).Append('\n');
			sb.Append(this._error.StackTrace);
			this._detailedInfo.StringValue = sb.ToString();

			this._okButton.Activated += new EventHandler(OnSend);
			this._cancelButton.Activated += delegate(object sender, EventArgs args) {
				this.TerminateModal();
			};
		}

		private void OnSend(object sender, EventArgs args)
		{
			StringBuilder sb = new StringBuilder();
			// The report body has four newline-separated parts: version string, the exception
			// type's short name (for example "NullReferenceException", without its namespace),
			// message and stack trace.
			sb.Append(GConst.VersionString).Append("\n");
			sb.Append(this._error.GetType().Name).Append("\n");
			sb.Append(this._error.Message).Append("\n");
			sb.Append(this._error.StackTrace);
			JSONObject jo = new JSONObject();
			jo.put("userid", SelvotiaRoot.Preferences.UserInfo.ID);
			jo.put("contactMethod", "Crash");
			jo.put("body", sb);
			Selvotia.Application.SelvotiaUserService.Post("SendFeedback", jo);

			this.TerminateModal();
		}
	}
}
