/*
 * Carries the authentication type, host name or key path, and account into InputPassphraseDialog,
 * which reads these public fields in its AwakeFromNib; the three-argument constructor loads the
 * "InputPassphraseDialog" nib with them.
 */
using System;
using System.Linq;

using Foundation;
using AppKit;
using Selvotia.Protocols;
using Selvotia.OSX;

namespace Selvotia
{
	[Register ("InputPassphraseDialogController")]
	public partial class InputPassphraseDialogController : SelvotiaWindowController
	{
		public Granados.AuthenticationType ArgAuthenticationType;
		/// <summary>
		/// Holds a host name for password login or a private key file path for public-key login.
		/// </summary>
		public string ArgPathOrHost;
		public string ArgAccount;

		public InputPassphraseDialogController(IntPtr handle) : base(handle) { }

		[Export("initWithCoder:")]
		public InputPassphraseDialogController (NSCoder coder) : base(coder) {}

		//call from host dialog
		public InputPassphraseDialogController(Granados.AuthenticationType at, string ph, string ac) : base("InputPassphraseDialog")
		{
			ArgAuthenticationType = at;
			ArgPathOrHost = ph;
			ArgAccount = ac;
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}

		public new InputPassphraseDialog Window {
			get { return (InputPassphraseDialog)base.Window; }
		}

	}
}
