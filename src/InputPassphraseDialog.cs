/*
 * Sheet that asks either for an SSH login password or for the passphrase of a private key file,
 * and can store the entry for reuse. AwakeFromNib reads the authentication type, host or path and
 * account from InputPassphraseDialogController and sets the key-file labels. Construct then
 * relabels the form for password login, or loads the key file and shows its format. OnOK checks a
 * key passphrase by decoding the key, stores the entry when a retain option is chosen, and
 * publishes it through ResultPassphrase before ending the modal session. Any failure shows a
 * warning and leaves the sheet open.
 */
using System;
using Foundation;
using AppKit;
using Granados;
using Granados.PKI;
using Granados.SSH;
using Selvotia.Protocols;
using Selvotia.Application;
using Granados.SSH2;
using Selvotia.TerminalEmulator;
using Selvotia.OSX;

namespace Selvotia
{
	public partial class InputPassphraseDialog : SelvotiaDialog, IInputPassphraseDialog
	{
		private Granados.AuthenticationType _authType;
		private string[] _keyContent;
		private string _path;
		private string _account;
		private string _resultPassphrase;

		/// <summary>
		/// Order matches the three items Construct adds to _retainPassphraseOption, so the selected
		/// index maps directly: 0 None, 1 ShortPeriod, 2 UntilTerminate.
		/// </summary>
		private static RetainPassphraseType[] _retainPassphraseList = new RetainPassphraseType[]{
			RetainPassphraseType.None,
			RetainPassphraseType.ShortPeriod,
			RetainPassphraseType.UntilTerminate
		};

		/// <summary>
		/// Lets OnActivated move focus to the passphrase box only the first time the window becomes
		/// main.
		/// </summary>
		private bool _firstActivate = true;

		#region Constructor/Destructor
		public InputPassphraseDialog(IntPtr handle) : base(handle)
		{
			_dialogStyle = Style.Sheet;
		}

		[Export("initWithCoder:")]
		public InputPassphraseDialog(NSCoder coder) : base(coder)
		{
		}
		#endregion

		public override void AwakeFromNib()
		{
			base.AwakeFromNib ();
			var c = (InputPassphraseDialogController)this.WindowController;
			// ApplyText must run before Construct, because Construct overwrites the title and
			// labels for password login; reversed, the key-file wording would win.
			this.ApplyText ();
			this.Construct (c.ArgAuthenticationType, c.ArgPathOrHost, c.ArgAccount);
			OSXUtil.SetLocationToCenterWindow(this, MainWindow.LastActivatedWindow);
		}

		void ApplyText()
		{
			this.Title = SR.InputPassphraseDialog_Title;

			_fileOrHostNameLabel.StringValue = SR.InputPassphraseDialog_FileNameLabel;
			_fileFormatLabel.StringValue = SR.InputPassphraseDialog_FormatLabel;

			_passphraseLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.InputPassphraseDialog_PassphraseLabel);
			_retainPassphraseLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.InputPassphraseDialog_RetainPassword);
			_cancelButton.Title = SR.Common_Cancel;
		}

		private void Construct(AuthenticationType auth_type, string path_or_hostname, string account)
		{
			_authType = auth_type;
			_account = account;
			_path = path_or_hostname;

			//obtain info necessary to show dialog content

			_fileOrHostName.StringValue = path_or_hostname;
			
			// For password login the second row shows the account name where a key format would
			// otherwise appear.
			if(_authType==AuthenticationType.Password) {
				//hostname and account
				this.Title = SR.InputPassphraseDialog_SSHLoginPassword;
				this._fileOrHostNameLabel.StringValue = SR.InputPassphraseDialog_HostNameLabel;
				this._fileFormatLabel.StringValue = SR.InputPassphraseDialog_AccountLabel;
				this._fileDescription.StringValue = account;
				this._passphraseLabel.StringValue = SR.InputPassphraseDialog_PasswordLabel;

				this._retainPassphraseLabel.StringValue = SR.InputPassphraseDialog_RetainPassword;
			}
			// The key file is read once here and kept in _keyContent so OnOK can decode it with
			// the entered passphrase.
			if(_authType==AuthenticationType.PublicKey) {
				//file path
				_keyContent = PlatformSpecific.OpenPrivateKeyFile(path_or_hostname);
				
				//print info about format
				string format;
				// If the format cannot be guessed, the description field keeps whatever the nib
				// loaded.
				if(SSH2UserAuthKey.GuessFormat(_keyContent, out format))
					this._fileDescription.StringValue = format;
			}

			this._retainPassphraseOption.Add(new NSString(SR.InputPassphraseDialog_DontRetain));
			this._retainPassphraseOption.Add(new NSString(SR.InputPassphraseDialog_Retain1H));
			this._retainPassphraseOption.Add(new NSString(SR.InputPassphraseDialog_RetainUntilQuit));
			// The default is the first option, so nothing is stored unless the user picks
			// otherwise.
			this._retainPassphraseOption.SelectItem(0);

			this._okButton.Activated += OnOK;
			this.AttachCancelButton(this._cancelButton);

			//event handlers
			this.DidBecomeMain += OnActivated;
		}

		private void OnActivated(object sender, EventArgs e)
		{
			if(this._firstActivate) {
				this._passphraseBox.BecomeFirstResponder();
				this._firstActivate = false;
			}
		}

		/// <summary>
		/// Stays null unless OnOK got through without an exception.
		/// </summary>
		public string ResultPassphrase
		{
			get
			{
				return this._resultPassphrase;
			}
		}

		private void OnOK(object sender, EventArgs args)
		{
			try {
				// Example: choosing the one-hour item, index 1, yields ShortPeriod.
				RetainPassphraseType r = _retainPassphraseList[this._retainPassphraseOption.SelectedIndex];
				if(_authType==AuthenticationType.Password) {
					if(r != RetainPassphraseType.None)
						GEnv.PasswordCollection.AddPassword(_path, _account, _passphraseBox.StringValue, r);
				}
				else if(_authType==AuthenticationType.PublicKey) {
					// A passphrase that fails to decode the key throws here, and the catch below
					// shows the bad-passphrase warning.
					SSH2UserAuthKey key = SSH2UserAuthKey.FromFile(_keyContent, _passphraseBox.StringValue);
					if(r != RetainPassphraseType.None)
						GEnv.PrivateKeyCollection.AddVerifiedPassphrase(_path, _passphraseBox.StringValue, key, r);
				}

				// Reached only when nothing above threw, so the result and a true _dialogResult
				// are set only on success.
				_resultPassphrase = _passphraseBox.StringValue;
				_dialogResult = true;
				this.TerminateModal();
			}
			catch(Exception) {
				// The modal session is not ended here, so the user can correct the entry and press
				// OK again.
				GEnv.Platform.MessageBox.ShowWarningMessageBox(SR.InputPassphraseDialog_MsgBadPassphrase);
			}
		}
	}
}
