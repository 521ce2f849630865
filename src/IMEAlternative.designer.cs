using Foundation;

namespace Selvotia
{
	[Register ("IMEAlternative")]
	partial class IMEAlternative
	{
		[Outlet]
		AppKit.NSComboBox _encodingBox { get; set; }

		[Outlet]
		AppKit.NSButton _sendButton { get; set; }

		[Outlet]
		AppKit.NSTextField _textbox { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (_textbox != null) {
				_textbox.Dispose ();
				_textbox = null;
			}

			if (_encodingBox != null) {
				_encodingBox.Dispose ();
				_encodingBox = null;
			}

			if (_sendButton != null) {
				_sendButton.Dispose ();
				_sendButton = null;
			}
		}
	}
}
