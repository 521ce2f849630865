using System;

using Foundation;
using AppKit;
using Selvotia.TerminalEmulator;
using Selvotia.OSX;

namespace Selvotia
{
	[Register ("IMEAlternativeController")]
	public partial class IMEAlternativeController : SelvotiaWindowController
	{
		public TerminalSession ArgSession;
			
		#region Constructors

		// Called when created from unmanaged code
		public IMEAlternativeController (IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public IMEAlternativeController (NSCoder coder) : base (coder)
		{
		}

		public IMEAlternativeController(TerminalSession session) : base("IMEAlternative")
		{
			this.ArgSession = session;
		}
		#endregion

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
	
		//strongly typed window accessor
		public new IMEAlternative Window {
			get {
				return (IMEAlternative)base.Window;
			}
		}
	}
}
