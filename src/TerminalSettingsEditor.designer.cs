// WARNING
//
// This file has been generated automatically by MonoDevelop to store outlets and
// actions made in the Xcode designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
//
using Foundation;

namespace Selvotia {
	partial class TerminalSettingsEditor {
		[Outlet]
		AppKit.NSComboBox _bellSoundBox { get; set; }

		[Outlet]
		AppKit.NSTextField _bellSoundLabel { get; set; }

		[Outlet]
		AppKit.NSButton _cancelButton { get; set; }

		[Outlet]
		AppKit.NSTextField _captionBox { get; set; }

		[Outlet]
		AppKit.NSTextField _captionLabel { get; set; }

		[Outlet]
		AppKit.NSComboBox _connectSoundBox { get; set; }

		[Outlet]
		AppKit.NSTextField _connectSoundLabel { get; set; }

		[Outlet]
		AppKit.NSButton _enableShellAssist { get; set; }

		[Outlet]
		AppKit.NSComboBox _encodingBox { get; set; }

		[Outlet]
		AppKit.NSTextField _encodingLabel { get; set; }

		[Outlet]
		AppKit.NSComboBox _leftAltKeyBox { get; set; }

		[Outlet]
		AppKit.NSTextField _leftAltKeyLabel { get; set; }

		[Outlet]
		AppKit.NSComboBox _lineFeedRuleBox { get; set; }

		[Outlet]
		AppKit.NSTextField _linefeedRuleLabel { get; set; }

		[Outlet]
		AppKit.NSTextField _lineFeedRuleLabel { get; set; }

		[Outlet]
		AppKit.NSComboBox _localEchoBox { get; set; }

		[Outlet]
		AppKit.NSTextField _localEchoLabel { get; set; }

		[Outlet]
		AppKit.NSComboBox _logTypeBox { get; set; }

		[Outlet]
		AppKit.NSTextField _logTypeLabel { get; set; }

		[Outlet]
		AppKit.NSButton _okButton { get; set; }

		[Outlet]
		AppKit.NSComboBox _transmitNLBox { get; set; }

		[Outlet]
		AppKit.NSTextField _transmitNLLabel { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (_enableShellAssist != null) {
				_enableShellAssist.Dispose ();
				_enableShellAssist = null;
			}

			if (_bellSoundBox != null) {
				_bellSoundBox.Dispose ();
				_bellSoundBox = null;
			}

			if (_bellSoundLabel != null) {
				_bellSoundLabel.Dispose ();
				_bellSoundLabel = null;
			}

			if (_cancelButton != null) {
				_cancelButton.Dispose ();
				_cancelButton = null;
			}

			if (_captionBox != null) {
				_captionBox.Dispose ();
				_captionBox = null;
			}

			if (_captionLabel != null) {
				_captionLabel.Dispose ();
				_captionLabel = null;
			}

			if (_connectSoundBox != null) {
				_connectSoundBox.Dispose ();
				_connectSoundBox = null;
			}

			if (_connectSoundLabel != null) {
				_connectSoundLabel.Dispose ();
				_connectSoundLabel = null;
			}

			if (_encodingBox != null) {
				_encodingBox.Dispose ();
				_encodingBox = null;
			}

			if (_encodingLabel != null) {
				_encodingLabel.Dispose ();
				_encodingLabel = null;
			}

			if (_leftAltKeyBox != null) {
				_leftAltKeyBox.Dispose ();
				_leftAltKeyBox = null;
			}

			if (_leftAltKeyLabel != null) {
				_leftAltKeyLabel.Dispose ();
				_leftAltKeyLabel = null;
			}

			if (_lineFeedRuleBox != null) {
				_lineFeedRuleBox.Dispose ();
				_lineFeedRuleBox = null;
			}

			if (_linefeedRuleLabel != null) {
				_linefeedRuleLabel.Dispose ();
				_linefeedRuleLabel = null;
			}

			if (_lineFeedRuleLabel != null) {
				_lineFeedRuleLabel.Dispose ();
				_lineFeedRuleLabel = null;
			}

			if (_localEchoBox != null) {
				_localEchoBox.Dispose ();
				_localEchoBox = null;
			}

			if (_localEchoLabel != null) {
				_localEchoLabel.Dispose ();
				_localEchoLabel = null;
			}

			if (_logTypeBox != null) {
				_logTypeBox.Dispose ();
				_logTypeBox = null;
			}

			if (_logTypeLabel != null) {
				_logTypeLabel.Dispose ();
				_logTypeLabel = null;
			}

			if (_okButton != null) {
				_okButton.Dispose ();
				_okButton = null;
			}

			if (_transmitNLBox != null) {
				_transmitNLBox.Dispose ();
				_transmitNLBox = null;
			}

			if (_transmitNLLabel != null) {
				_transmitNLLabel.Dispose ();
				_transmitNLLabel = null;
			}
		}
	}
}
