using Foundation;

namespace Selvotia
{
	[Register ("SendFeedbackDialog")]
	partial class SendFeedbackDialog
	{
		[Outlet]
		AppKit.NSTextField _body { get; set; }

		[Outlet]
		AppKit.NSTextField _bodyLabel { get; set; }

		[Outlet]
		AppKit.NSButton _cancelButton { get; set; }

		[Outlet]
		AppKit.NSTextField _contactIDBox { get; set; }

		[Outlet]
		AppKit.NSTextField _contactIDLabel { get; set; }

		[Outlet]
		AppKit.NSComboBox _contactMethodBox { get; set; }

		[Outlet]
		AppKit.NSTextField _contactMethodLabel { get; set; }

		[Outlet]
		AppKit.NSTextField _explanationLabel { get; set; }

		[Outlet]
		AppKit.NSButton _okButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (_contactMethodBox != null) {
				_contactMethodBox.Dispose ();
				_contactMethodBox = null;
			}

			if (_contactMethodLabel != null) {
				_contactMethodLabel.Dispose ();
				_contactMethodLabel = null;
			}

			if (_contactIDLabel != null) {
				_contactIDLabel.Dispose ();
				_contactIDLabel = null;
			}

			if (_contactIDBox != null) {
				_contactIDBox.Dispose ();
				_contactIDBox = null;
			}

			if (_bodyLabel != null) {
				_bodyLabel.Dispose ();
				_bodyLabel = null;
			}

			if (_body != null) {
				_body.Dispose ();
				_body = null;
			}

			if (_explanationLabel != null) {
				_explanationLabel.Dispose ();
				_explanationLabel = null;
			}

			if (_cancelButton != null) {
				_cancelButton.Dispose ();
				_cancelButton = null;
			}

			if (_okButton != null) {
				_okButton.Dispose ();
				_okButton = null;
			}
		}
	}
}
