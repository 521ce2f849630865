using System;
using Foundation;
using AppKit;
using Selvotia.OSX;

namespace Selvotia
{
	[Register ("CrashReportDialogController")]
	public partial class CrashReportDialogController : NSWindowController
	{
		private Exception _exception;

		#region Constructors

		// Called when created from unmanaged code
		public CrashReportDialogController (IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public CrashReportDialogController (NSCoder coder) : base (coder)
		{
		}
		
		// Call to load from the XIB/NIB file
		public CrashReportDialogController(Exception ex) : base ("CrashReportDialog")
		{
			this._exception = ex;
		}
		#endregion

		public Exception ArgException
		{
			get
			{
				return this._exception;
			}
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
	
		//strongly typed window accessor
		public new CrashReportDialog Window {
			get {
				return (CrashReportDialog)base.Window;
			}
		}
	}
}
