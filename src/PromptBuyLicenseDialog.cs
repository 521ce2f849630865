/*
 * Shows a sheet that prompts the user to buy a license, with a button to continue and one that
 * opens the license registration dialog. The dialog's AwakeFromNib fills in localized texts and
 * wires both buttons. The controller loads the dialog from the nib named PromptBuyLicenseDialog
 * and exposes it with its concrete type.
 */
using System;

using AppKit;
using Foundation;
using CoreGraphics;
using ObjCRuntime;

using Selvotia.OSX;
using Selvotia.Core;
using Selvotia.TerminalEmulator;

namespace Selvotia {
    [Register("PromptBuyLicenseDialog")]
    public class PromptBuyLicenseDialog : SelvotiaDialog {
        /// <summary>
        /// Instances created from a native handle are shown as a sheet.
        /// </summary>
        public PromptBuyLicenseDialog(IntPtr handle) : base (handle) {
            _dialogStyle = Style.Sheet;
        }

        [Export("initWithCoder:")]
        public PromptBuyLicenseDialog(NSCoder coder) : base (coder) {
        }

        [Outlet]
        NSTextField _mainLabel { get; set; }

        [Outlet]
        NSButton _showLicenseInfoButton { get; set; }

        [Outlet]
        NSButton _closeButton { get; set; }

        public override void AwakeFromNib() {
            base.AwakeFromNib();
            Title = SR.PromptBuyLicenseDialog_Title;
            _mainLabel.StringValue = SR.PromptBuyLicenseDialog_Text;

            _closeButton.Title = SR.PromptBuyLicenseDialog_Continue;
            _showLicenseInfoButton.Title = SR.PromptBuyLicenseDialog_ShowLicenseForm;

            _closeButton.Activated += delegate(object sender, EventArgs args) {
                TerminateModal();
            };

            _showLicenseInfoButton.Activated += OnShowLicenseForm;
        }

        /// <summary>
        /// Ends this dialog's modal session first, then opens a new RegisterLicenseDialogController
        /// window as a dialog.
        /// </summary>
        private void OnShowLicenseForm(object sender, EventArgs args) {
            TerminateModal();
            var dlg = new RegisterLicenseDialogController();
            dlg.Window.ShowDialog();
        }

        /// <summary>
        /// Disposes each outlet and sets it to null, so a repeated call skips those already
        /// released.
        /// </summary>
        void ReleaseDesignerOutlets() {
            if (_mainLabel != null) {
                _mainLabel.Dispose();
                _mainLabel = null;
            }
            if (_showLicenseInfoButton != null) {
                _showLicenseInfoButton.Dispose();
                _showLicenseInfoButton = null;
            }
            if (_closeButton != null) {
                _closeButton.Dispose();
                _closeButton = null;
            }
        }
    }

    [Register("PromptBuyLicenseDialogController")]
    public class PromptBuyLicenseDialogController : SelvotiaWindowController {
        public PromptBuyLicenseDialogController (IntPtr handle) : base (handle) {
        }

        [Export("initWithCoder:")]
        public PromptBuyLicenseDialogController (NSCoder coder) : base(coder) {
        }

        public PromptBuyLicenseDialogController() : base("PromptBuyLicenseDialog") {
        }

        public override void AwakeFromNib () {
            base.AwakeFromNib ();
        }

        /// <summary>
        /// The cast holds only when the window loaded from the nib is a PromptBuyLicenseDialog.
        /// </summary>
        public new PromptBuyLicenseDialog Window {
            get { return (PromptBuyLicenseDialog)base.Window; }
        }
    }
}
