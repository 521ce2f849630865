using System;
using Foundation;

using Selvotia;
using AppKit;
using ObjCRuntime;
using Selvotia.TerminalEmulator;
using Selvotia.OSX;

namespace Selvotia
{
	//A SelvotiaDialog is a NSWindow, not NSView. Be careful!
	[Register ("RenderProfileGalleryController")]
	public partial class RenderProfileGalleryController : SelvotiaWindowController
	{
		private RenderProfile _argRenderProfile;

		//Called when created from unmanaged code
		public RenderProfileGalleryController (IntPtr handle) : base (handle)
		{
		}
		
		[Export ("initWithCoder:")]
		public RenderProfileGalleryController (NSCoder coder) : base (coder)
		{
		}
		
		//Call to load from the XIB/NIB file
		public RenderProfileGalleryController (RenderProfile prof) : base ("RenderProfileGallery")
		{
			_argRenderProfile = prof;
		}

		public RenderProfile ArgRenderProfile {
			get {
				return _argRenderProfile;
			}
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}

		//strongly typed window accessor
		public new RenderProfileGallery Window {
			get {
				return (RenderProfileGallery)base.Window;
			}
		}
	}
}
