/*
 * Feedback form that collects a contact method, a contact ID and a message body, posts them to the
 * user service as "SendFeedback" and reports success or the returned error in a message box.
 * AwakeFromNib stores the window in the static instance and calls Construct to wire events and
 * prefill the contact ID. It then adds three contact-method items whose indexes line up with
 * _methodList and contactIDLabels, and lets the body field take newlines. OnMethodChanged hides
 * the contact ID box for the third choice, and OnOK requires a contact ID for the other two.
 */
using System;
using Travis.IO;
using Selvotia;
using Selvotia.Core;
using Selvotia.OSX;
using Selvotia.Application;
using Foundation;
using AppKit;
using CoreGraphics;

namespace Selvotia
{
	public partial class SendFeedbackDialog : SelvotiaDialog
	{
		/// <summary>
		/// Set in AwakeFromNib, so it refers to the most recently loaded dialog.
		/// </summary>
		public static SendFeedbackDialog instance;

		/// <summary>
		/// Index-aligned with the combo box (0 mail, 1 Twitter, 2 none); these unlocalized names
		/// are what gets sent as contactMethod.
		/// </summary>
		static string[] _methodList = new string[]{
			"Mail",
			"Twitter",
			"None"
		};

		/// <summary>
		/// Index 2 gets an empty label because its ID box is hidden.
		/// </summary>
		static string[] contactIDLabels = new string[]{
			SR.SendFeedbackDialog_MailAddress,
			SR.SendFeedbackDialog_Account,
			""
		};

		#region Constructor/Destructor
		public SendFeedbackDialog (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public SendFeedbackDialog (NSCoder coder) : base (coder)
		{
		}
		#endregion

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			instance = this;
			Construct ();
			this._contactMethodBox.Add(new NSString(SR.SendFeedbackDialog_Mail));
			this._contactMethodBox.Add(new NSString("Twitter")); //unlocalizable name
			this._contactMethodBox.Add(new NSString(SR.SendFeedbackDialog_NoneContact));
			this._contactMethodBox.SelectItem(0);
			this._body.UsesSingleLineMode = false;
			this._body.Delegate = new BodyTextDelegate();

			ApplyText();
		}

		private class BodyTextDelegate : NSObject, INSTextFieldDelegate
		{
			[Export ("control:textView:doCommandBySelector:")]
			public bool DoCommandBySelector (NSControl control, NSTextView textView, ObjCRuntime.Selector commandSelector)
			{
				// A text field sends insertNewline: on Return; inserting "\n" and returning true
				// keeps the line break in the body instead of ending editing.
				if(commandSelector.Name=="insertNewline:") {
					textView.InsertText(new NSString("\n"));
					return true;
				}
				return false;
			}
		}

		private void ApplyText()
		{
			this.Title = SR.SendFeedbackDialog_Title;
			this._contactMethodLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.SendFeedbackDialog_ContactMethod);
			this._bodyLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.SendFeedbackDialog_Body);
			this._okButton.Title = SR.SendFeedbackDialog_Send;
			this._cancelButton.Title = SR.Common_Cancel;
			this._explanationLabel.StringValue = SR.SendFeedbackDialog_Explanation;
			// Matches the default selection, index 0 (mail); ApplyText runs after SelectItem(0)
			// and sets this label regardless.
			this._contactIDLabel.StringValue = SR.SendFeedbackDialog_MailAddress;
		}

		private void Construct()
		{
			this._contactMethodBox.SelectionChanged += new EventHandler(OnMethodChanged);
			UserInfoPreference pref = SelvotiaRoot.Preferences.UserInfo;
			// Anonymous users start with an empty contact ID.
			this._contactIDBox.StringValue = pref.IsAnonymous ? "" : pref.ID;
		
			this._okButton.Activated += new EventHandler(OnOK);
			this._cancelButton.Activated += delegate(object sender, EventArgs args) {
				this.TerminateModal();
			};

			this.MinSize = new CGSize(300, 100);
			this.Title = SR.SendFeedbackDialog_Title;
			this._contactMethodLabel.StringValue = SR.SendFeedbackDialog_ContactMethod;
			this._bodyLabel.StringValue = SR.SendFeedbackDialog_Body;
			this._okButton.Title = SR.SendFeedbackDialog_Send;
			this._explanationLabel.StringValue = SR.SendFeedbackDialog_Explanation;
		}
		
		private void OnMethodChanged(object sender, EventArgs args)
		{
			// Index 2 is the no-contact choice, which needs no ID.
			this._contactIDBox.Hidden = (_contactMethodBox.SelectedIndex==2 ? true : false);
			this._contactIDLabel.StringValue = contactIDLabels[_contactMethodBox.SelectedIndex];
		}

		private void OnOK(object sender, EventArgs args)
		{
			try {
				// Example: mail selected with an empty ID shows a warning and returns without
				// sending.
				if(this._contactMethodBox.SelectedIndex!=2) {
					if(String.IsNullOrEmpty(this._contactIDBox.StringValue)) {
						GEnv.Platform.MessageBox.ShowWarningMessageBox(SR.SendFeedbackDialog_EmptyContactID);
						return;
					}
				}
				JSONObject jo = new JSONObject();
				jo.put("userid", SelvotiaRoot.Preferences.UserInfo.ID);
				// The selected index picks the stored name, e.g. index 1 sends "Twitter".
				jo.put("contactMethod", _methodList[this._contactMethodBox.SelectedIndex]);
				jo.put("contactID", this._contactIDBox.StringValue);
				jo.put("body", this._body.StringValue);

				string error;
				// Failures reported by Post come back through error, where null or empty means
				// success; exceptions go to RuntimeUtil.ReportException instead.
				SelvotiaUserService.Post("SendFeedback", jo, out error);
				if(String.IsNullOrEmpty(error))
					GEnv.Platform.MessageBox.ShowInformationMessageBox(SR.SendFeedbackDialog_SendOK);
				else
					GEnv.Platform.MessageBox.ShowWarningMessageBox(SR.SendFeedbackDialog_SendError + error);
			}
			catch(Exception error_) {
				RuntimeUtil.ReportException(error_);
			}
		}
	}
}
