/*
 * Window controller that loads the "PreferenceEditor" nib and exposes its window typed as
 * PreferenceEditor.
 */
using System;

using AppKit;
using Foundation;
using SR = Selvotia.OSX.SR;

namespace Selvotia
{
    [Register("PreferenceEditorController")]
    public class PreferenceEditorController : Selvotia.OSX.SelvotiaWindowController {

        public PreferenceEditorController(IntPtr handle) : base(handle) {}
        [Export("initWithCoder:")]
        public PreferenceEditorController(NSCoder coder) : base(coder) {}
        public PreferenceEditorController() : base("PreferenceEditor") {}

        /// <summary>
        /// Exceptions from the base nib wake-up are passed to the platform crash report instead of
        /// propagating.
        /// </summary>
        public override void AwakeFromNib() {
            try {
                base.AwakeFromNib();
            }
            catch(Exception ex) {
                GEnv.Platform.OS.CrashReport(ex, string.Empty);
            }
        }

        /// <summary>
        /// The cast throws if the loaded window is not a PreferenceEditor.
        /// </summary>
        public new PreferenceEditor Window {
            get {
                return (PreferenceEditor)base.Window;
            }
        }

    } //PreferenceEditorController
    
} //Selvotia
