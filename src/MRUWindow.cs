/*
 * Shows the recently used connections as a modeless dialog of stacked item panels, ordered either
 * newest first or by caption, as chosen in the sort combo box. AwakeFromNib stores the instance,
 * fills the sort choices and builds the list, and every later sort change rebuilds it from
 * scratch. Clicking a panel turns the item's stored profile into a render profile and asks the
 * last activated main window to open a session with the item's connection and terminal settings.
 * Any exception on the click path is reported rather than thrown.
 */
using System;
using System.Collections.Generic;

using Selvotia.Application;
using Selvotia.Core;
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
	[Register ("MRUWindow")]
	public class MRUWindow : Selvotia.OSX.SelvotiaDialog	{

		//global instance
		public static MRUWindow instance;

		//constructors
		public MRUWindow(IntPtr handle) : base (handle)
		{
			this._dialogStyle = Selvotia.OSX.SelvotiaDialog.Style.Modeless;
		}

		[Export ("initWithCoder:")]
		public MRUWindow(NSCoder coder) : base(coder)
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			instance = this;

			this._mruItemPanel.HasHorizontalScroller = false;
			
			// Entry order matters: index 0 is use time and index 1 is name, matching the check in
			// Construct.
			this._sortBox.Add(new NSString(Selvotia.OSX.SR.MRUWindow_UseTime));
			this._sortBox.Add(new NSString(Selvotia.OSX.SR.MRUWindow_Name));
			this._sortBox.SelectItem(0);
			this._sortBox.SelectionChanged += (sender, args) => {Construct();};
			
			Construct();
			this.ApplyText ();
		}

		private void ApplyText()
		{
			this.Title = SR.MRUWindow_Title;
			this._sortLabel.StringValue = SR.MRUWindow_Sort;
		}

		private void Construct()
		{
			// A null or empty MRU list gives a zero-height view and a content size of 8 by 28.
			List<MRUItem> list = SelvotiaRoot.Preferences.MRU.ToList ();
			if (this._sortBox.SelectedIndex == 0) {
				list.Sort (TimeComparison);
			}
			else {
				list.Sort (NameComparison);
			}

			float itemHeight = 40;
			float itemWidth = 312;

			NSView view = new NSView (new CGRect (0,0, itemWidth ,itemHeight * list.Count));
			for (int i = 0; i < list.Count; i++) {
				MRUItemPanel panel = new MRUItemPanel ();
				panel.AdjustCaption (i, list [i]);
				panel.MRUOpenEvent = new System.EventHandler (this.OnClick);
				// AppKit puts the origin at bottom-left, so the first item goes on top; with 3
				// items, i=0 sits at y=80 and i=2 at y=0.
				panel.Frame = new CGRect (0, (list.Count - i - 1) * itemHeight, itemWidth, itemHeight);
				view.AddSubview (panel);
			}
			this._mruItemPanel.DocumentView = view;
			// Scrolls to the top so the first, newest or alphabetically first, item is visible.
			view.ScrollPoint (new CGPoint (0, view.Bounds.Height));

			// Fits all items plus fixed margins; 3 items give 320 by 148.
			CGSize size = new CGSize (itemWidth + 8, itemHeight * list.Count + 28);
			this.ContentMaxSize = size;
			SetContentSize (size);
		}

		private void OnClick(object sender, EventArgs args)
		{
			try {
				MRUItem item = ((MRUItemPanel)sender).MRUItem;
				if (item == null)
					return;

				//まずコネクションを作る

				RenderProfile profile = null;
				// A profile that cannot be rebuilt falls back to the default render profile
				// instead of aborting the connection.
				try {
					profile = RenderingResource.CreateRenderProfile(item.GetRenderProfileJSON());
				}
				catch (Exception) {
					profile = GEnv.DefaultRenderProfile;
				}
				MainWindow mw = MainWindow.LastActivatedWindow;
				// With no visible main window, the click does nothing.
				if (mw != null && mw.IsVisible)
					mw.Command.CreateSessionAndConnect(item.connectionParameter, profile, item.terminalSettings);
			}
			catch(Exception ex) {
				RuntimeUtil.ReportException(ex);
			}
		}

		private static int TimeComparison(MRUItem i1, MRUItem i2)
		{
			// The arguments are swapped so later use times sort first.
			return i2.connectionParameter.LastUseTime.CompareTo(i1.connectionParameter.LastUseTime);	
		}

		private static int NameComparison(MRUItem i1, MRUItem i2)
		{
			return tagOrName(i1).CompareTo(tagOrName(i2));
		}

		private static string tagOrName(MRUItem i)
		{
			string s = i.terminalSettings.Caption;
			// A null or empty caption falls back to the destination, so unnamed connections still
			// sort by something readable.
			return s == null || s.Length == 0? i.connectionParameter.Destination : s;
		}

		[Outlet]
		private NSScrollView _mruItemPanel { get; set; }

		[Outlet]
		private NSComboBox _sortBox { get; set; }

		[Outlet]
		private NSTextField _sortLabel { get; set; }

		/// <summary>
		/// Each outlet is disposed once and nulled, so a repeated call finds nulls and does
		/// nothing.
		/// </summary>
		private void ReleaseDesignerOutlets ()
		{
			if (_sortLabel != null) {
				_sortLabel.Dispose ();
				_sortLabel = null;
			}

			if (_sortBox != null) {
				_sortBox.Dispose ();
				_sortBox = null;
			}

			if (_mruItemPanel != null) {
				_mruItemPanel.Dispose ();
				_mruItemPanel = null;
			}
		}
	}
}

namespace Selvotia 
{
	[Register ("MRUWindowController")]
	public class MRUWindowController : SelvotiaWindowController
	{
		#region Constructors

		// Called when created from unmanaged code
		public MRUWindowController (IntPtr handle) : base (handle)
		{
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public MRUWindowController (NSCoder coder) : base (coder)
		{
		}
		// Call to load from the XIB/NIB file
		public MRUWindowController () : base ("MRUWindow")
		{
		}
		#endregion

		//strongly typed window accessor
		public new MRUWindow Window {
			get {
				return (MRUWindow)base.Window;
			}
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
	}
}
