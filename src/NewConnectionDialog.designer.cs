using Foundation;
using System.CodeDom.Compiler;

namespace Selvotia {

	partial class NewConnectionDialog {
		[Outlet]
		AppKit.NSComboBox _accountBox { get; set; }

		[Outlet]
		AppKit.NSTextField _accountLabel { get; set; }

		[Outlet]
		AppKit.NSTextField _authTypeLabel { get; set; }

		[Outlet]
		AppKit.NSButton _cancelButton { get; set; }

		[Outlet]
		AppKit.NSTextField _destinationLabel { get; set; }

		[Outlet]
		AppKit.NSButton _editRenderProfileButton { get; set; }

		[Outlet]
		AppKit.NSButton _editTerminalSettingsButton { get; set; }

		[Outlet]
		AppKit.NSComboBox _hopServerList { get; set; }

		[Outlet]
		AppKit.NSComboBox _hostNameBox { get; set; }

		[Outlet]
		AppKit.NSButton _okButton { get; set; }

		[Outlet]
		AppKit.NSSecureTextField _passwordBox { get; set; }

		[Outlet]
		AppKit.NSTextField _portBox { get; set; }

		[Outlet]
		AppKit.NSButton _portSpecifyBox { get; set; }

		[Outlet]
		AppKit.NSComboBox _privateKeyFile { get; set; }

		[Outlet]
		AppKit.NSButton _starwarsCheck { get; set; }

		[Outlet]
		AppKit.NSTextField _tagBox { get; set; }

		[Outlet]
		AppKit.NSTextField _tagLabel { get; set; }

		[Outlet]
		AppKit.NSButton _useHopServerBox { get; set; }

		[Outlet]
		AppKit.NSButton _useKeyboardInteractiveButton { get; set; }

		[Outlet]
		AppKit.NSButton _usePasswordButton { get; set; }

		[Outlet]
		AppKit.NSButton _usePrivateKeyButton { get; set; }

		[Outlet]
		AppKit.NSImageView _verifyPassphraseImage { get; set; }

		[Outlet]
		AppKit.NSTextField _verifyPassphraseLabel { get; set; }

		void ReleaseDesignerOutlets() {
			if (_verifyPassphraseLabel != null) {
				_verifyPassphraseLabel.Dispose();
				_verifyPassphraseLabel = null;
			}

			if (_verifyPassphraseImage != null) {
				_verifyPassphraseImage.Dispose();
				_verifyPassphraseImage = null;
			}

			if (_accountBox != null) {
				_accountBox.Dispose();
				_accountBox = null;
			}

			if (_accountLabel != null) {
				_accountLabel.Dispose();
				_accountLabel = null;
			}

			if (_authTypeLabel != null) {
				_authTypeLabel.Dispose();
				_authTypeLabel = null;
			}

			if (_cancelButton != null) {
				_cancelButton.Dispose();
				_cancelButton = null;
			}

			if (_destinationLabel != null) {
				_destinationLabel.Dispose();
				_destinationLabel = null;
			}

			if (_editRenderProfileButton != null) {
				_editRenderProfileButton.Dispose();
				_editRenderProfileButton = null;
			}

			if (_editTerminalSettingsButton != null) {
				_editTerminalSettingsButton.Dispose();
				_editTerminalSettingsButton = null;
			}

			if (_hopServerList != null) {
				_hopServerList.Dispose();
				_hopServerList = null;
			}

			if (_hostNameBox != null) {
				_hostNameBox.Dispose();
				_hostNameBox = null;
			}

			if (_okButton != null) {
				_okButton.Dispose();
				_okButton = null;
			}

			if (_passwordBox != null) {
				_passwordBox.Dispose();
				_passwordBox = null;
			}

			if (_portBox != null) {
				_portBox.Dispose();
				_portBox = null;
			}

			if (_portSpecifyBox != null) {
				_portSpecifyBox.Dispose();
				_portSpecifyBox = null;
			}

			if (_privateKeyFile != null) {
				_privateKeyFile.Dispose();
				_privateKeyFile = null;
			}

			if (_starwarsCheck != null) {
				_starwarsCheck.Dispose();
				_starwarsCheck = null;
			}

			if (_tagBox != null) {
				_tagBox.Dispose();
				_tagBox = null;
			}

			if (_tagLabel != null) {
				_tagLabel.Dispose();
				_tagLabel = null;
			}

			if (_useHopServerBox != null) {
				_useHopServerBox.Dispose();
				_useHopServerBox = null;
			}

			if (_useKeyboardInteractiveButton != null) {
				_useKeyboardInteractiveButton.Dispose();
				_useKeyboardInteractiveButton = null;
			}

			if (_usePasswordButton != null) {
				_usePasswordButton.Dispose();
				_usePasswordButton = null;
			}

			if (_usePrivateKeyButton != null) {
				_usePrivateKeyButton.Dispose();
				_usePrivateKeyButton = null;
			}
		}
	}
}
