/*
 * Builds a small popup of window-split buttons plus disconnect-all and close-all actions, placed
 * against the window button of the last activated main window. AwakeFromNib installs a global
 * left-mouse-down monitor, so a click in another application dismisses the popup. Construct then
 * wires each button to a handler that acts on that main window and closes the popup.
 * TerminateModal removes the monitor again, so every close path must go through it. Each button
 * image is a 32 by 32 tile cut from one icon sheet in the main bundle.
 */
using System;
using System.Drawing;

using Selvotia.Application;
using Selvotia.Document;
using Selvotia.TerminalEmulator;

using Selvotia;
using Selvotia.OSX;
using Foundation;
using AppKit;
using ObjCRuntime;
using CoreGraphics;


namespace Selvotia
{
	[Register ("WindowMenu")]
	public class WindowMenu : Selvotia.OSX.SelvotiaDialog	{
		//fields
		private MainWindow _parent;
		/// <summary>
		/// Token returned by AppKit for the global monitor; TerminateModal needs it to remove the
		/// monitor.
		/// </summary>
		private NSObject _mouseDownEventKey;

		//global instance
		public static WindowMenu instance;

		//constructors
		public WindowMenu(IntPtr handle) : base (handle)
		{
			this._dialogStyle = Selvotia.OSX.SelvotiaDialog.Style.Modeless;
		}

		[Export ("initWithCoder:")]
		public WindowMenu(NSCoder coder) : base(coder)
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			// Global monitors only see events sent to other applications, so clicks inside this
			// app leave the popup open.
			_mouseDownEventKey = NSEvent.AddGlobalMonitorForEventsMatchingMask (NSEventMask.LeftMouseDown,
				((e) => { TerminateModal();} ));
			Construct (MainWindow.LastActivatedWindow);
			this.ApplyText();
		}

		/// <summary>
		/// Every successful button handler calls this, so the monitor is removed whether the popup
		/// closes by a button or by an outside click.
		/// </summary>
		public override void TerminateModal()
		{
			base.TerminateModal();
			NSEvent.RemoveMonitor(_mouseDownEventKey);
		}

		private void ApplyText()
		{
			this._splitLabel.StringValue = SR.WindowMenu_Split;
			this._menuLabel.StringValue = SR.WindowMenu_Window;
		}

		//construction
		private void Construct (MainWindow window)
		{
			// Handlers read _parent when clicked, so they act on the window captured here, not on
			// whichever window is active later.
			_parent = window;
			instance = this;

			this.SetIcons ();

			// Each button gets its own closure with fixed counts; for example, the 2,3 button
			// calls SplitMainGrid(2,3).
			this._layoutButton_11.Activated += CreateGridLayoutHandler(1,1);
			this._layoutButton_12.Activated += CreateGridLayoutHandler(1,2);
			this._layoutButton_13.Activated += CreateGridLayoutHandler(1,3);
			this._layoutButton_21.Activated += CreateGridLayoutHandler(2,1);
			this._layoutButton_22.Activated += CreateGridLayoutHandler(2,2);
			this._layoutButton_23.Activated += CreateGridLayoutHandler(2,3);
			this._layoutButton_31.Activated += CreateGridLayoutHandler(3,1);
			this._layoutButton_32.Activated += CreateGridLayoutHandler(3,2);
			this._layoutButton_33.Activated += CreateGridLayoutHandler(3,3);

			this._layoutButton_Ta.Activated += CreateTStyleLayoutHandler (WindowLayout.T_SplitStyle.Top);
			this._layoutButton_Tb.Activated += CreateTStyleLayoutHandler (WindowLayout.T_SplitStyle.Bottom);
			this._layoutButton_Tc.Activated += CreateTStyleLayoutHandler(WindowLayout.T_SplitStyle.Left);
			this._layoutButton_Td.Activated += CreateTStyleLayoutHandler(WindowLayout.T_SplitStyle.Right);

			// WrapAction gives parameterless commands the same report-and-close behaviour as the
			// layout handlers.
			this._disconnectAllButton.Activated += WrapAction(delegate() {this._parent.Command.DisconnectAllSessionList (); });
			this._closeAllButton.Activated += WrapAction(delegate() {this._parent.Command.TerminateAllSessionList (); });

			
			// The content size is read before SetFrame so the popup keeps its designed size.
			var size = this.ContentView.Bounds.Size;
			// The popup's bottom is placed its full height below the button origin plus 2. With
			// the window at y=500, the button at y=600 and height 300, the origin y is 802 and the
			// top edge is 1102.
			var location = new CGPoint (window.Frame.Location.X + window.WindowButton.Frame.Location.X,
				window.Frame.Location.Y + window.WindowButton.Frame.Location.Y + 2- size.Height);


			SetFrame (new CGRect (location, size), true);
		}

		/// <summary>
		/// If the split throws, the error is reported and TerminateModal is skipped, so the popup
		/// and its monitor stay in place.
		/// </summary>
		private EventHandler CreateGridLayoutHandler(int row_count, int col_count)
		{
			return new EventHandler(
				delegate (object sender, EventArgs args) {
				try {
					_parent.SplitMainGrid (row_count, col_count);
					this.TerminateModal();
				}
				catch (Exception ex) {
					RuntimeUtil.ReportException(ex);
				}
			});
		}

		private EventHandler CreateTStyleLayoutHandler(WindowLayout.T_SplitStyle ts)
		{
			return new EventHandler(
				delegate (object sender, EventArgs args) {
				try {
					_parent.SplitMainT_Style (ts);
					this.TerminateModal();
				}
				catch (Exception ex) {
					RuntimeUtil.ReportException(ex);
				}
			});
		}

		/// <summary>
		/// Same pattern as the layout handlers, but for any action without arguments.
		/// </summary>
		private EventHandler WrapAction(VoidVoidDelegate a)
		{
			return new EventHandler(
				delegate(object sender, EventArgs args)
				{
					try {
						a();
						this.TerminateModal();
					} catch(Exception ex) {
						RuntimeUtil.ReportException(ex);
					}
				});
		}


		private void SetIcons()
		{
			//ここにアイコンを入れる
			NSImage bmp = new NSImage(NSBundle.MainBundle.PathForResource("WindowMenuIconList", "png"));

			// Grid buttons take sheet row = rows minus one and column = columns minus one, so 2×3
			// uses row 1, column 2.
			this.AdjustButton (_layoutButton_11, "１×１", bmp, 0, 0);
			this.AdjustButton (_layoutButton_12, "１×２", bmp, 0, 1);
			this.AdjustButton (_layoutButton_13, "１×３", bmp, 0, 2);
			this.AdjustButton (_layoutButton_21, "２×１", bmp, 1, 0);
			this.AdjustButton (_layoutButton_22, "２×２", bmp, 1, 1);
			this.AdjustButton (_layoutButton_23, "２×３", bmp, 1, 2);
			this.AdjustButton (_layoutButton_31, "３×１", bmp, 2, 0);
			this.AdjustButton (_layoutButton_32, "３×２", bmp, 2, 1);
			this.AdjustButton (_layoutButton_33, "３×３", bmp, 2, 2);

			// The four T-style buttons share column 3, rows 0 to 3; the two paired labels repeat
			// because only the tile image tells them apart.
			this.AdjustButton (_layoutButton_Ta, "１+２", bmp, 0, 3);
			this.AdjustButton (_layoutButton_Tb, "２+１", bmp, 1, 3);
			this.AdjustButton (_layoutButton_Tc, "１+２", bmp, 2, 3);
			this.AdjustButton (_layoutButton_Td, "２+１", bmp, 3, 3);

			// Disconnect-all and close-all reuse row 3, columns 1 and 2 of the same sheet.
			this.AdjustButton (_disconnectAllButton, SR.WindowMenu_DisconnectAll, bmp, 3, 1);
			this.AdjustButton (_closeAllButton, SR.WindowMenu_CloseAll, bmp, 3, 2);

		}

		/// <summary>
		/// The row comes before the column in the parameter list, but CropImage receives the column
		/// first.
		/// </summary>
		private void AdjustButton(SelvotiaButton btn, string text, NSImage bmp, int y, int x)
		{
			btn.Layout = SelvotiaButton.LayoutT.ImageIsTop;
			// Forms a 32 by 32 tile at column x, row y of the sheet, with the image set above the
			// small-text caption.
			btn.SetTitle (text, OSXUtil.CropImage(bmp, 32, 32, x , y));
			btn.UseSmallText = true;
		}

		[Outlet]
		private SelvotiaButton _closeAllButton { get; set; }

		[Outlet]
		private SelvotiaButton _disconnectAllButton { get; set; }

		[Outlet]
		private SelvotiaButton _layoutButton_11 { get; set; }

		[Outlet]
		private SelvotiaButton _layoutButton_12 { get; set; }

		[Outlet]
		private SelvotiaButton _layoutButton_13 { get; set; }

		[Outlet]
		private SelvotiaButton _layoutButton_21 { get; set; }

		[Outlet]
		private SelvotiaButton _layoutButton_22 { get; set; }

		[Outlet]
		private SelvotiaButton _layoutButton_23 { get; set; }

		[Outlet]
		private SelvotiaButton _layoutButton_31 { get; set; }

		[Outlet]
		private SelvotiaButton _layoutButton_32 { get; set; }

		[Outlet]
		private SelvotiaButton _layoutButton_33 { get; set; }

		[Outlet]
		private SelvotiaButton _layoutButton_Ta { get; set; }

		[Outlet]
		private SelvotiaButton _layoutButton_Tb { get; set; }

		[Outlet]
		private SelvotiaButton _layoutButton_Tc { get; set; }

		[Outlet]
		private SelvotiaButton _layoutButton_Td { get; set; }

		[Outlet]
		private NSTextField _menuLabel { get; set; }

		[Outlet]
		private NSTextField _splitLabel { get; set; }

		/// <summary>
		/// Each outlet is disposed and nulled independently, so a partly loaded set or a repeated
		/// call is handled by the null checks.
		/// </summary>
		private void ReleaseDesignerOutlets ()
		{
			if (_splitLabel != null) {
				_splitLabel.Dispose ();
				_splitLabel = null;
			}

			if (_menuLabel != null) {
				_menuLabel.Dispose ();
				_menuLabel = null;
			}

			if (_disconnectAllButton != null) {
				_disconnectAllButton.Dispose ();
				_disconnectAllButton = null;
			}

			if (_closeAllButton != null) {
				_closeAllButton.Dispose ();
				_closeAllButton = null;
			}

			if (_layoutButton_11 != null) {
				_layoutButton_11.Dispose ();
				_layoutButton_11 = null;
			}

			if (_layoutButton_12 != null) {
				_layoutButton_12.Dispose ();
				_layoutButton_12 = null;
			}

			if (_layoutButton_21 != null) {
				_layoutButton_21.Dispose ();
				_layoutButton_21 = null;
			}

			if (_layoutButton_13 != null) {
				_layoutButton_13.Dispose ();
				_layoutButton_13 = null;
			}

			if (_layoutButton_31 != null) {
				_layoutButton_31.Dispose ();
				_layoutButton_31 = null;
			}

			if (_layoutButton_Ta != null) {
				_layoutButton_Ta.Dispose ();
				_layoutButton_Ta = null;
			}

			if (_layoutButton_Tb != null) {
				_layoutButton_Tb.Dispose ();
				_layoutButton_Tb = null;
			}

			if (_layoutButton_Tc != null) {
				_layoutButton_Tc.Dispose ();
				_layoutButton_Tc = null;
			}

			if (_layoutButton_Td != null) {
				_layoutButton_Td.Dispose ();
				_layoutButton_Td = null;
			}

			if (_layoutButton_22 != null) {
				_layoutButton_22.Dispose ();
				_layoutButton_22 = null;
			}

			if (_layoutButton_33 != null) {
				_layoutButton_33.Dispose ();
				_layoutButton_33 = null;
			}

			if (_layoutButton_23 != null) {
				_layoutButton_23.Dispose ();
				_layoutButton_23 = null;
			}

			if (_layoutButton_32 != null) {
				_layoutButton_32.Dispose ();
				_layoutButton_32 = null;
			}
		}
	}
}

namespace Selvotia 
{
	[Register ("WindowMenuController")]
	public class WindowMenuController : SelvotiaWindowController
	{
		#region Constructors

		// Called when created from unmanaged code
		public WindowMenuController (IntPtr handle) : base (handle)
		{
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public WindowMenuController (NSCoder coder) : base (coder)
		{
		}
		// Call to load from the XIB/NIB file
		public WindowMenuController () : base ("WindowMenu")
		{
		}

		public WindowMenuController (MainWindow window) : base ("WindowMenu")
		{
			// Turning cascading off stops AppKit from shifting the window, so the frame set in
			// Construct stays in place.
			this.ShouldCascadeWindows = false;
		}
		#endregion

		//strongly typed window accessor
		public new WindowMenu Window {
			get {
				return (WindowMenu)base.Window;
			}
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
	}
}
