using System.CodeDom.Compiler;
using Foundation;

namespace Selvotia
{
	partial class RenderProfileGallery
	{
		[Outlet]
		AppKit.NSButton _cancelButton { get; set; }


		[Outlet]
		Selvotia.RenderProfileEditor _editor { get; set; }


		[Outlet]
		AppKit.NSButton _okButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (_editor != null) {
				_editor.Dispose ();
				_editor = null;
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
