using System.CodeDom.Compiler;
using Foundation;

namespace Selvotia
{
	partial class RenderProfileEditor
	{
		[Outlet]
		AppKit.NSComboBox _backgroundAlphaBox { get; set; }


		[Outlet]
		AppKit.NSTextField _backgroundAlphaLabel { get; set; }


		[Outlet]
		AppKit.NSComboBox _backgroundBox { get; set; }


		[Outlet]
		AppKit.NSTextField _backgroundLabel { get; set; }


		[Outlet]
		AppKit.NSComboBox _caretBox { get; set; }


		[Outlet]
		AppKit.NSTextField _caretLabel { get; set; }


		[Outlet]
		AppKit.NSComboBox _fontBox { get; set; }


		[Outlet]
		AppKit.NSTextField _fontLabel { get; set; }


		[Outlet]
		AppKit.NSComboBox _imageStyleBox { get; set; }


		[Outlet]
		AppKit.NSTextField _imageStyleLabel { get; set; }


		[Outlet]
		AppKit.NSTextField _previewLabel { get; set; }


		[Outlet]
		AppKit.NSButton _simpleSettingButton { get; set; }


		[Outlet]
		AppKit.NSComboBox _transitionBox { get; set; }


		[Outlet]
		AppKit.NSTextField _transitionLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (_backgroundAlphaBox != null) {
				_backgroundAlphaBox.Dispose ();
				_backgroundAlphaBox = null;
			}

			if (_backgroundAlphaLabel != null) {
				_backgroundAlphaLabel.Dispose ();
				_backgroundAlphaLabel = null;
			}

			if (_backgroundBox != null) {
				_backgroundBox.Dispose ();
				_backgroundBox = null;
			}

			if (_backgroundLabel != null) {
				_backgroundLabel.Dispose ();
				_backgroundLabel = null;
			}

			if (_caretBox != null) {
				_caretBox.Dispose ();
				_caretBox = null;
			}

			if (_caretLabel != null) {
				_caretLabel.Dispose ();
				_caretLabel = null;
			}

			if (_fontBox != null) {
				_fontBox.Dispose ();
				_fontBox = null;
			}

			if (_fontLabel != null) {
				_fontLabel.Dispose ();
				_fontLabel = null;
			}

			if (_imageStyleBox != null) {
				_imageStyleBox.Dispose ();
				_imageStyleBox = null;
			}

			if (_imageStyleLabel != null) {
				_imageStyleLabel.Dispose ();
				_imageStyleLabel = null;
			}

			if (_previewLabel != null) {
				_previewLabel.Dispose ();
				_previewLabel = null;
			}

			if (_simpleSettingButton != null) {
				_simpleSettingButton.Dispose ();
				_simpleSettingButton = null;
			}

			if (_transitionBox != null) {
				_transitionBox.Dispose ();
				_transitionBox = null;
			}

			if (_transitionLabel != null) {
				_transitionLabel.Dispose ();
				_transitionLabel = null;
			}
		}
	}
}
