using Foundation;

namespace Selvotia
{
	[Register ("InputPassphraseDialog")]
	partial class InputPassphraseDialog
	{
		[Outlet]
		AppKit.NSButton _cancelButton { get; set; }

		[Outlet]
		AppKit.NSTextField _fileDescription { get; set; }

		[Outlet]
		AppKit.NSTextField _fileFormatLabel { get; set; }

		[Outlet]
		AppKit.NSTextField _fileOrHostName { get; set; }

		[Outlet]
		AppKit.NSTextField _fileOrHostNameLabel { get; set; }

		[Outlet]
		AppKit.NSButton _okButton { get; set; }

		[Outlet]
		AppKit.NSSecureTextField _passphraseBox { get; set; }

		[Outlet]
		AppKit.NSTextField _passphraseLabel { get; set; }

		[Outlet]
		AppKit.NSTextField _retainPassphraseLabel { get; set; }

		[Outlet]
		AppKit.NSComboBox _retainPassphraseOption { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (_fileOrHostNameLabel != null) {
				_fileOrHostNameLabel.Dispose ();
				_fileOrHostNameLabel = null;
			}

			if (_fileOrHostName != null) {
				_fileOrHostName.Dispose ();
				_fileOrHostName = null;
			}

			if (_fileFormatLabel != null) {
				_fileFormatLabel.Dispose ();
				_fileFormatLabel = null;
			}

			if (_fileDescription != null) {
				_fileDescription.Dispose ();
				_fileDescription = null;
			}

			if (_passphraseLabel != null) {
				_passphraseLabel.Dispose ();
				_passphraseLabel = null;
			}

			if (_passphraseBox != null) {
				_passphraseBox.Dispose ();
				_passphraseBox = null;
			}

			if (_retainPassphraseLabel != null) {
				_retainPassphraseLabel.Dispose ();
				_retainPassphraseLabel = null;
			}

			if (_retainPassphraseOption != null) {
				_retainPassphraseOption.Dispose ();
				_retainPassphraseOption = null;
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
