using System;
using Foundation;
using AppKit;
using Selvotia.OSX;

namespace Selvotia
{
	[Register ("SendFeedbackDialogController")]
	public partial class SendFeedbackDialogController : SelvotiaWindowController
	{
		#region Constructors

		// Called when created from unmanaged code
		public SendFeedbackDialogController (IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public SendFeedbackDialogController (NSCoder coder) : base (coder)
		{
		}
		
		// Call to load from the XIB/NIB file
		public SendFeedbackDialogController () : base ("SendFeedbackDialog")
		{
		}
		#endregion

		//strongly typed window accessor
		public new SendFeedbackDialog Window {
			get {
				return (SendFeedbackDialog)base.Window;
			}
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
	
	}
}
