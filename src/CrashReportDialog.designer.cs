using Foundation;

namespace Selvotia
{
	[Register ("CrashReportDialog")]
	partial class CrashReportDialog
	{
		[Outlet]
		AppKit.NSButton _cancelButton { get; set; }

		[Outlet]
		AppKit.NSTextField _detailedInfo { get; set; }

		[Outlet]
		AppKit.NSTextField _messageLabel { get; set; }

		[Outlet]
		AppKit.NSButton _okButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (_messageLabel != null) {
				_messageLabel.Dispose ();
				_messageLabel = null;
			}

			if (_detailedInfo != null) {
				_detailedInfo.Dispose ();
				_detailedInfo = null;
			}

			if (_okButton != null) {
				_okButton.Dispose ();
				_okButton = null;
			}

			if (_cancelButton != null) {
				_cancelButton.Dispose ();
				_cancelButton = null;
			}
		}
	}
}
