using System;
using Foundation;
using Selvotia;
using AppKit;
using ObjCRuntime;
using Selvotia.TerminalEmulator;
using Selvotia.OSX;

namespace Selvotia
{
	[Register ("RenderProfileEditorController")]
	public partial class RenderProfileEditorController : NSViewController
	{
		#region Constructors
		
		// Called when created from unmanaged code
		public RenderProfileEditorController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public RenderProfileEditorController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public RenderProfileEditorController () : base ("RenderProfileEditor", NSBundle.MainBundle)
		{
			Initialize ();
		}
		
		#endregion
		
		//Shared initialization code
		void Initialize ()
		{
		}

		#region Strongly Typed Accesors
		// Strongly typed view accessor
		public new RenderProfileEditor View {
			get {
				return (RenderProfileEditor)base.View;
			}
		}
		#endregion
	}
}
