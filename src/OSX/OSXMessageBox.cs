/*
 * Shows modal AppKit alerts for information, warnings and yes/no questions. Each call blocks until
 * the user dismisses the alert.
 */
using System;

using AppKit;

namespace Selvotia.OSX {
	/// <summary>
	/// Wrapper of messagebox for OS X
	/// </summary>
	internal class OSXMessageBox : ISelvotiaMessageBoxService {

		public OSXMessageBox() {
		}

		public void ShowInformationMessageBox(string text) {
			NSAlert alert = new NSAlert ();
			alert.MessageText = text;
			alert.AlertStyle = NSAlertStyle.Informational;
			alert.RunModal ();
		}

		public void ShowWarningMessageBox(string message) {
			var alert = new NSAlert ();
			alert.MessageText = message;
			alert.AlertStyle = NSAlertStyle.Warning;
			alert.RunModal ();
		}

		/// <summary>
		/// The owner form is ignored, so this alert looks and behaves the same as the one without
		/// an owner.
		/// </summary>
		public void ShowWarningMessageBox(ISelvotiaForm owner, string message) {
			ShowWarningMessageBox (message);
		}

		public bool ShowYesNoMessageBox(string text) {
			NSAlert alert = new NSAlert ();
			alert.MessageText = text;
			alert.AddButton("Yes");
			alert.AddButton("No");
			alert.AlertStyle = NSAlertStyle.Informational;
			nint result = alert.RunModal ();
			// "Yes" is added first, so it maps to the first button's return code and yields true;
			// "No" or any other return yields false.
			return result == (int)NSAlertButtonReturn.First;
		}
		
	}
}
