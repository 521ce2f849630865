/*
 * Floating, modeless text-entry window that encodes typed text with a chosen encoding and
 * transmits the bytes straight to a terminal session. AwakeFromNib takes the session from
 * IMEAlternativeController, fills the encoding combo box and preselects the session's current
 * encoding. It also installs two delegates that call EnsureClosed when the window loses main or
 * key status or when cancel: is sent from the text field. AdjustLocation places the window by the
 * terminal caret; the ISelvotiaIMEDialog members forward to it and bring the window to the front.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using Selvotia.TerminalEmulator;
using Selvotia.Application;
using Selvotia.OSX;

namespace Selvotia
{
	public partial class IMEAlternative : SelvotiaDialog, ISelvotiaIMEDialog
	{
		private bool _closing;

		private TerminalSession _session;

		#region Constructor/Destructor
		public IMEAlternative (IntPtr handle) : base (handle)
		{
			_dialogStyle = Style.Modeless;
		}

		[Export ("initWithCoder:")]
		public IMEAlternative (NSCoder coder) : base(coder)
		{
		}
		#endregion

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			this.Level = NSWindowLevel.PopUpMenu; //popup menuLevel = 101 to float above IME's candidate window
			var c = (IMEAlternativeController)this.WindowController;
			this._session = c.ArgSession;
			this._sendButton.Activated += OnSend;
			this._textbox.Enabled = true;
			//fill in the description of available encodings
			for(int i=0; i<EncodingUtil.ENCODING_DESCRIPTIONS.Length; i++) {
				this._encodingBox.Add(new NSString(EncodingUtil.ENCODING_DESCRIPTIONS[i]));
				// Combo items follow ENCODING_DESCRIPTIONS order, so item i is selected when
				// EncodingUtil.IndexOf maps the session's encoding to i; OnSend uses the same
				// index into ENCODNG_TYPES.
				if(EncodingUtil.IndexOf(_session.TerminalSettings.Encoding) == i) {
					this._encodingBox.SelectItem(i);
				}
			}	
			
			// Both delegates keep a reference back to this window so their callbacks can reach
			// EnsureClosed.
			this.Delegate = new PrivateDelegate(this);
			this._textbox.Delegate = new TextBoxDelegate(this);
		}

		private void OnSend(object sender, EventArgs args)
		{
			// The window is closed before encoding; empty text closes it without transmitting
			// anything.
			this.SafeClose();
			if(this._textbox.StringValue.Length>0) {
				EncodingProfile enc = EncodingProfile.Get(EncodingUtil.ENCODNG_TYPES[_encodingBox.SelectedIndex]);
				byte[] sending = enc.GetBytes(this._textbox.StringValue.ToCharArray());

				_session.TerminalTransmission.Transmit(sending);
			}
		}

		private void SafeClose()
		{
			if(!this._closing)
				this.Close();
		}

		//put the window near the caret position of the terminal 
		public void AdjustLocation(OSXTerminalControl control)
		{
			TerminalDocument doc = this._session.Terminal.GetDocument();
			int cx = doc.CaretColumn;
			int cy = doc.CurrentLineNumber - doc.TopLineNumber;
			Size pitch = _session.RenderProfile.FontBitmap.Pitch;

			// AppKit view y grows upward, so the offset is subtracted from the control height;
			// with height 480, pitch height 16 and cy 20, y = 480 - 22*16 = 128, the bottom edge
			// of the line below the caret.
			CGPoint pt = new CGPoint(cx*pitch.Width, control.Frame.Height - (cy+2)*pitch.Height); //(Height-cy) is the top edge location of the line
			CGSize sz = Frame.Size;
			// A null target converts into the control's window coordinates; the screen conversion
			// then goes through the last activated main window, which is expected to hold the
			// control.
			pt = control.ConvertPointToView(pt, null);
			CGRect rect = MainWindow.LastActivatedWindow.ConvertRectToScreen(new CGRect(pt, sz));
			this.SetFrame(rect, true);
		}

		//ISelvotiaIMEDialog
		void ISelvotiaIMEDialog.Activate()
		{
			this.MakeKeyAndOrderFront(MainWindow.LastActivatedWindow);
		}
		void ISelvotiaIMEDialog.AdjustLocation(IPlatformTerminalControl control)
		{
			this.AdjustLocation((OSXTerminalControl)control);
		}
		void ISelvotiaIMEDialog.ShowModeless(ISelvotiaForm owner_or_null)
		{
			this.MakeKeyAndOrderFront(MainWindow.LastActivatedWindow);
		}

		private void EnsureClosed()
		{
			this.TerminateModal();
		}
	
		//closes the dialog when it loses main or key status
		private class PrivateDelegate : NSObject, INSWindowDelegate
		{
			private IMEAlternative _window;
			public PrivateDelegate(IMEAlternative w){_window = w;}
			[Export ("windowDidResignMain:")]
			public void windowDidResignMain(NSNotification n)
			{
				this._window.EnsureClosed();
			}
			[Export ("windowDidResignKey:")]
			public void windowDidResignKey(NSNotification n)
			{
				this._window.EnsureClosed();
			}
		}

		private class TextBoxDelegate : NSObject, INSTextFieldDelegate
		{
			private IMEAlternative _window;
			public TextBoxDelegate(IMEAlternative w){_window = w;}
			[Export ("control:textView:doCommandBySelector:")]
			public bool DoCommandBySelector (NSControl control, NSTextView textView, ObjCRuntime.Selector commandSelector)
			{
				// AppKit sends cancel: when Escape is pressed in the field; returning true marks
				// it handled, while false leaves every other command to default handling.
				if(commandSelector.Name=="cancel:") {
					this._window.EnsureClosed();
					return true;
				}
				return false;
			}
		}
	}
}
