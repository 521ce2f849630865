/*
 * Window controller that creates the start menu window from the StartMenu nib and exposes that
 * window typed as StartMenu.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;

namespace Selvotia {
	[Register("StartMenuController")]
	public class StartMenuController : Selvotia.OSX.SelvotiaWindowController {
		public StartMenuController(IntPtr handle) : base(handle) {
		}
		[Export("initWithCoder:")]
		public StartMenuController(NSCoder coder) : base(coder) {
		}
		public StartMenuController(MainWindow window) : base("StartMenu") {
			// Turning cascading off keeps the controller from offsetting the window, so
			// StartMenu.Construct's frame placement stands.
			this.ShouldCascadeWindows = false;
		}
		public override void AwakeFromNib() {
			base.AwakeFromNib();
		}

		/// <summary>
		/// The cast throws InvalidCastException if the loaded window is not a StartMenu.
		/// </summary>
		public new StartMenu Window {
			get {
				return (StartMenu)base.Window;
			}
		}

		private void ReleaseDesignerOutlets() {
		}
	}
}
