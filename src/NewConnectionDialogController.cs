/*
 * Wraps the dialog window loaded from the "NewConnectionDialog" nib, makes itself that window's
 * delegate once the nib has loaded, and re-exposes the base window typed as NewConnectionDialog.
 */
using System;
using Foundation;
using AppKit;
using Selvotia.Protocols;

namespace Selvotia {
	[Register ("NewConnectionDialogController")]
    public class NewConnectionDialogController : Selvotia.OSX.SelvotiaWindowController, INSWindowDelegate {
        public NewConnectionDialogController (IntPtr handle) : base (handle)
		{
		}
        
        [Export ("initWithCoder:")]
		public NewConnectionDialogController (NSCoder coder) : base (coder)
		{
        }
        
		public NewConnectionDialogController ()
			: base ("NewConnectionDialog")
		{
		}
        
        public override void AwakeFromNib () {
            base.AwakeFromNib();
            Window.Delegate = null;
            Window.Delegate = this;
        }

        public new NewConnectionDialog Window {
            // The cast throws InvalidCastException if the loaded window is not a
            // NewConnectionDialog.
            get { return (NewConnectionDialog)base.Window; }
        }
    }
}
