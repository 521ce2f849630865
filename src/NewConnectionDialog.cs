/*
 * Shows a Cocoa window where the user enters an SSH2 destination, port, account, authentication
 * method, private key and optional hop server, and can also edit the render profile and terminal
 * settings. AwakeFromNib calls Construct, which fills the combo boxes from the MRU list and the
 * private key collection and wires the control handlers. OK calls SetupConnectionParameter to
 * validate the input and store an SSHLoginParameter in _resultConnectionParameter, ends the modal
 * session and then runs ConnectAction; Cancel clears the result. The key and hop combo boxes are
 * mirrored row by row by _keyList and _hopList, and _blockUI keeps their selection handlers from
 * re-entering. Picking the last hop row opens a second instance of this dialog in hop mode.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using CoreGraphics;
using System.Net;

using Selvotia.OSX;
using Selvotia.Application;
using Selvotia.Core;
using Selvotia.Protocols;
using Selvotia.TerminalEmulator;


namespace Selvotia {
	[Register("NewConnectionDialog")]
	public partial class NewConnectionDialog : SelvotiaDialog, INewConnectionDialog {
		/// <summary>
		/// Assigned only by the IntPtr constructor, so each dialog created that way replaces the
		/// previous reference.
		/// </summary>
		public static NewConnectionDialog instance;

	    /// <summary>
	    /// Makes OnActivated move focus to the host box only on the first DidBecomeMain, not every
	    /// time the window becomes main again.
	    /// </summary>
	    private bool _firstActivate = true;
		private ConnectionMethod _method;
		/// <summary>
		/// Null means no usable result: OnCancel clears it, the SSH2 branch of
		/// SetupConnectionParameter sets it, and ShowDialog reports whether it is non-null.
		/// </summary>
		private ConnectionParameter _resultConnectionParameter;
		private RenderProfile _resultRenderProfile;
		private TerminalSettings _resultTerminalSettings;
		/// <summary>
		/// Full key paths in row order: row i of _privateKeyFile shows the file name of
		/// _keyList[i], and the final Browse row has no entry here.
		/// </summary>
		private List<string> _keyList;
		/// <summary>
		/// Hop destinations in row order of _hopServerList; the final "add hop server" row has no
		/// entry, so indices match only while both lists are changed together.
		/// </summary>
		private List<string> _hopList;
		/// <summary>
		/// Null until a key passes the passphrase check or an existing login is filled in; a
		/// non-silent public-key setup is refused while it is null.
		/// </summary>
		private string _verifiedPassphrase;
		/// <summary>
		/// Set while a selection handler runs, so selection changes made from inside that handler
		/// return at once instead of running it again.
		/// </summary>
		private bool _blockUI;
		/// <summary>
		/// Kept when the login has an EC2 name: the host box then shows that name, while
		/// SetupConnectionParameter takes the real Destination from this object.
		/// </summary>
		private SSHLoginParameter _ec2LoginParameter;
		private VoidVoidDelegate _connectAction;

		public NewConnectionDialog(IntPtr handle) : base(handle) {
			instance = this;
			Initialize();
		}

		[Export("initWithCoder:")]
		public NewConnectionDialog(NSCoder coder) : base(coder) {
			Initialize();
		}

		private void Initialize() {
		}

		public override void AwakeFromNib() {
			base.AwakeFromNib();
			try {
				// Exceptions from Construct are reported here rather than escaping nib loading.
				Construct(ConnectionMethod.SSH2);
			}
			catch (Exception ex) {
				RuntimeUtil.ReportException(ex);
			}
		}

		/// <summary>
		/// Needs the outlets connected, which is why it runs from AwakeFromNib and not from the
		/// constructors.
		/// </summary>
		private void Construct(ConnectionMethod method) {
			_method = method;

			_resultRenderProfile = new RenderProfile(SelvotiaRoot.Preferences.InitialRenderProfile);
			_resultTerminalSettings = new TerminalSettings();
			FillHostNameList();

			AdjustPortSpecifyHandler(_portSpecifyBox, _portBox);
			_usePasswordButton.Activated += AdjustAuthTypeUI;
			_usePrivateKeyButton.Activated += AdjustAuthTypeUI;
			_useKeyboardInteractiveButton.Activated += AdjustAuthTypeUI;
			_okButton.Activated += OnOK;
			_cancelButton.Activated += OnCancel;
			_editRenderProfileButton.Activated += OnEditRenderProfileButton;
			_editTerminalSettingsButton.Activated += OnEditTerminalSettingsButton;
			_usePrivateKeyButton.Activated += OnPrivateKeyButtonChecked;

			//load the private key files and set them on the combobox
			_keyList = GEnv.PrivateKeyCollection.ToPathList();
			// Rows are added in list order, so row i pairs with _keyList[i].
			for(int i=0; i<_keyList.Count; i++)
				_privateKeyFile.Add(new NSString(ToFileNameBody(_keyList[i])));
			// This row must stay last, because OnKeyFileBoxChanged treats index Count-1 as the
			// request to open a file.
			_privateKeyFile.Add(new NSString(SR.NewConnectionDialog_SelectFile)); //Browse...
			_privateKeyFile.SelectionChanged += OnKeyFileBoxChanged;

			_useHopServerBox.Activated += (object sender, EventArgs args) => {
				_hopServerList.Enabled = _useHopServerBox.State == NSCellStateValue.On; //bind the "checked" state to the list's "enabled"
			};

			//List for hop servers and instantiate another New Dialog when user click the editable item "add hop server..."
			_hopServerList.SelectionChanged += OnHopServerListChanged;

			_verifyPassphraseLabel.Hidden = true;
			_verifyPassphraseImage.Hidden = true;

			DidBecomeMain += new EventHandler(OnActivated);
			ApplyText();

			OSXUtil.SetLocationToCenterWindow(this, MainWindow.LastActivatedWindow);
		}

		/// <summary>
		/// True only when OK produced a parameter; a cancel leaves the result null, so this returns
		/// false.
		/// </summary>
		public override bool? ShowDialog() {
			base.ShowDialog();
			return _resultConnectionParameter != null;
		}

		public VoidVoidDelegate ConnectAction {
			get { return _connectAction; }
			set { _connectAction=value; }
		}

		private void ApplyText() {
			Title = SR.NewConnectionDialog_SSHTitle;
			_destinationLabel.StringValue= OSXUtil.WPFLabelTextToOSX(SR.NewConnectionDialog_HostNameLabel);
			_portSpecifyBox.Title = OSXUtil.WPFLabelTextToOSX(SR.NewConnectionDialog_PortSpecifyBox);
			_authTypeLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.NewConnectionDialog_AuthType);
			_accountLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.NewConnectionDialog_AccountLabel);
			_usePrivateKeyButton.Title = OSXUtil.WPFLabelTextToOSX(SR.NewConnectionDialog_UsePrivateKey);
			_usePasswordButton.Title = OSXUtil.WPFLabelTextToOSX(SR.NewConnectionDialog_UsePassword);
			_useHopServerBox.Title = OSXUtil.WPFLabelTextToOSX(SR.NewConnectionDialog_ViaHopping);
			_editRenderProfileButton.Title = OSXUtil.WPFButtonTextToOSX(SR.NewConnectionDialog_EditRenderProfile);
			_editTerminalSettingsButton.Title = OSXUtil.WPFButtonTextToOSX(SR.NewConnectionDialog_EditTerminalSettings);
			_verifyPassphraseLabel.StringValue = SR.NewConnectionDialog_PassphraseOK;
			_starwarsCheck.Title = SR.NewConnectionDialog_StarwarsEffect;
			_okButton.Title = SR.NewConnectionDialog_ConnectButton;
			_cancelButton.Title = SR.Common_Cancel;
		}

		private void OnActivated(object sender, System.EventArgs e) {
		    if (_firstActivate) {
                _hostNameBox.BecomeFirstResponder();
	            _firstActivate = false;
	        }			
		}

		public ConnectionParameter ResultConnectionParameter {
			get {
				return _resultConnectionParameter;
			}
		}

		public RenderProfile ResultRenderProfile {
			get {
				return _resultRenderProfile;
			}
		}
		public TerminalSettings ResultTerminalSettings {
			get {
				return _resultTerminalSettings;
			}
		}

		/// <summary>
		/// Reads the password and key buttons and turns keyboard-interactive on only when neither
		/// is on; for example, with both off the password box and key combo are disabled and
		/// keyboard-interactive is checked. It is also called with null arguments after states are
		/// set in code.
		/// </summary>
		private void AdjustAuthTypeUI(object sender, EventArgs args) {
			bool use_key, use_password;
			use_key = _usePrivateKeyButton.State == NSCellStateValue.On;
			use_password = _usePasswordButton.State == NSCellStateValue.On;
			_passwordBox.Enabled = use_password;
			_privateKeyFile.Enabled = use_key;
			_usePrivateKeyButton.State = use_key ? NSCellStateValue.On : NSCellStateValue.Off;
			_usePasswordButton.State = use_password ? NSCellStateValue.On : NSCellStateValue.Off;
			_useKeyboardInteractiveButton.State = (!use_key && !use_password) ? NSCellStateValue.On : NSCellStateValue.Off;
		}

		//cb.Check/Unchecked -> true/false of portBox
		private void AdjustPortSpecifyHandler(NSButton cb, NSTextField portBox) {
			// The closure captures cb and portBox, so each call binds its own pair.
			cb.Activated += (sender, args) => {
				portBox.Enabled = cb.State == NSCellStateValue.On;  //bind the "checked" state to portBox's "enabled"
			};
		}

		/// <summary>
		/// Prefills the dialog from an existing login and locks the host box. Authentication types
		/// other than Password and PublicKey leave both buttons off, so AdjustAuthTypeUI selects
		/// keyboard-interactive.
		/// </summary>
		public void FillExistingLoginParameter(SSHLoginParameter login, RenderProfile rp) {
			bool ec2 = !string.IsNullOrEmpty(login.EC2Name);
			if (ec2) {
				_ec2LoginParameter = login;
				_hostNameBox.StringValue = login.EC2Name;
			} else 
				_hostNameBox.StringValue = login.Destination; //StringValue is the "curren value of the combobox", not "list items"
			_hostNameBox.Enabled = false; //hostname can't be changed
			_accountBox.StringValue = login.Account;
			_portBox.StringValue = login.Port.ToString();
			_usePasswordButton.State = login.AuthenticationType == Granados.AuthenticationType.Password ? NSCellStateValue.On : NSCellStateValue.Off;
			_usePrivateKeyButton.State = login.AuthenticationType == Granados.AuthenticationType.PublicKey ? NSCellStateValue.On : NSCellStateValue.Off;
			AdjustAuthTypeUI(null, null);
			if (login.AuthenticationType == Granados.AuthenticationType.PublicKey) {
				// May insert the path at row 0 when it is not in the key collection.
				SelectKeyFile(login.IdentityFileName);
				_verifiedPassphrase = login.PasswordOrPassphrase; //verified when the login was made
			}
			if (rp != null)
				_resultRenderProfile = rp;
		}

		/// <summary>
		/// Prepares a child dialog opened from OnHopServerListChanged: it shows the tag controls as
		/// the command field and appends the hop suffix to the title.
		/// </summary>
		public void AdjustUIForHopServer() {
			_editRenderProfileButton.Hidden = false;
			_editTerminalSettingsButton.Hidden = false;
			_useHopServerBox.Hidden = false;
			_hopServerList.Hidden = true; //SetupConnectionParameter takes the command on the hop server when the list is hidden
			_starwarsCheck.Hidden = false;
			_tagLabel.Hidden = false;
			_tagBox.Hidden = false;
			_tagLabel.StringValue = SR.NewConnectionDialog_CommandOnHopServer;
			_tagBox.StringValue = "ssh -A [ACCOUNT]@[HOSTNAME]";
			Title += SR.NewConnectionDialog_HopTitle;
		}

		/// <summary>
		/// Accounts are de-duplicated (two entries for one account give one row), but hosts are
		/// not. _hopList is not sorted, so its order matches the rows added below.
		/// </summary>
		private void FillHostNameList() {
			List<string> ssh_list = new List<string>();
			List<string> telnet_list = new List<string>();
			List<string> user_list = new List<string>();
			_hopList = new List<string>();

			MRUList mru = SelvotiaRoot.Preferences.MRU;
			for (int i = 0; i < mru.Count; i++) {
				MRUItem item = mru.FindOrNull(i);
				SSHLoginParameter slogin = item.connectionParameter as SSHLoginParameter;
				if (slogin != null) {
					ssh_list.Add(slogin.Destination);
					if (!user_list.Contains(slogin.Account))
						user_list.Add(slogin.Account);
				}
				if (item.connectionParameter is TelnetLoginParameter)
					telnet_list.Add(item.connectionParameter.Destination);
				// Read for every MRU item, whatever its login type.
				string via = item.connectionParameter.HopServer;
				if (!string.IsNullOrEmpty(via))
					_hopList.Add(via);
			}
			ssh_list.Sort();
			telnet_list.Sort();
			user_list.Sort();


			foreach (string s in ssh_list)
				_hostNameBox.Add(new NSString(s));
			foreach (string u in user_list)
				_accountBox.Add(new NSString(u));
			foreach (string via in _hopList)
				_hopServerList.Add(new NSString(via));
			// Added after all _hopList entries so it is always the last row.
			_hopServerList.Add(new NSString(SR.NewConnectionDialog_AddHopServer)); //add as editable elmemnt at last
		}

		private void OnOK(object sender, EventArgs a) {
			if(SetupConnectionParameter(false)) {
				if (_starwarsCheck.State == NSCellStateValue.On) {
					// Keeps only the font key of the current profile and takes caret resource 0
					// and background resource 1, replacing any profile chosen in the editor.
					_resultRenderProfile = new StarWarsRenderProfile(_resultRenderProfile.FontBitmap.Key, SelvotiaRoot.RenderingResource.GetID(RenderingResource.Kind.Caret,0));
					_resultRenderProfile.Background.name = SelvotiaRoot.RenderingResource.GetID(RenderingResource.Kind.Background,1);
					_resultRenderProfile.Background.alpha = 0.8f; //just a HACK
					_resultRenderProfile.TransitionName = "FadeInOut";
                }
				// The modal session ends before ConnectAction runs, so the action sees a closed
				// dialog with its results set.
				TerminateModal();
				if(_connectAction!=null)
					_connectAction();
			}
		}

		/// <summary>
		/// With silent true, no checks or message boxes run and the port is never parsed, so Port
		/// stays 0; OnEditTerminalSettingsButton uses this to build a preview parameter. Returns
		/// false only after a warning.
		/// </summary>
		private bool SetupConnectionParameter(bool silent) {
			int port = 0;

			if (_method == ConnectionMethod.SSH2) {
				//hostname
				string msg; 
				// The EC2 login, when present, takes priority over the text shown in the host box.
				string dest = _ec2LoginParameter != null ? _ec2LoginParameter.Destination : _hostNameBox.StringValue;

				if (!silent) { 
					// Checks the box text even in EC2 mode, where the box holds the EC2 name.
					if (string.IsNullOrEmpty(_hostNameBox.StringValue)) {
						GEnv.Platform.MessageBox.ShowWarningMessageBox(this, SR.NewConnectionDialog_MsgHostIsEmpty);
						return false;
					}
					// The name lookup runs only when the hop checkbox is off.
					if (_useHopServerBox.State == NSCellStateValue.Off && !TryResolveName(dest, out  msg)) { //lookup the host if not hop
						GEnv.Platform.MessageBox.ShowWarningMessageBox(this, msg); //the reason the name did not resolve
						return false;
					}
					//account
					if (string.IsNullOrEmpty(_accountBox.StringValue)) {
						GEnv.Platform.MessageBox.ShowWarningMessageBox(this, SR.NewConnectionDialog_MsgAccountIsEmpty);
						return false;
					}
				}
				SSHLoginParameter sshlogin = new SSHLoginParameter();
				sshlogin.Destination = dest;

				//port
				if (!silent && !TryParsePortUI(_portBox.StringValue, out port))
					return false;
				// 0 in silent mode, or the value checked by TryParsePortUI.
				sshlogin.Port = port;
				sshlogin.Account = _accountBox.StringValue;
				sshlogin.Method = Granados.SSHProtocol.SSH2;

				//hop server
				if (_hopServerList.Hidden) {
					sshlogin.FirstCommandOnHop = _tagBox.StringValue;
				}
				else if (_useHopServerBox.State == NSCellStateValue.On && _hopServerList.SelectedIndex >= 0) {  //i.e. hopping is on and a Hop Server combo row is selected
					// Valid only while row i pairs with _hopList[i].
					sshlogin.HopServer = _hopList[(int)_hopServerList.SelectedIndex];
				}

				//authentication method
				if (_usePasswordButton.State == NSCellStateValue.On) {
					sshlogin.AuthenticationType = Granados.AuthenticationType.Password;
					sshlogin.PasswordOrPassphrase = _passwordBox.StringValue;
				}
				else if (_useKeyboardInteractiveButton.State == NSCellStateValue.On) {
					sshlogin.AuthenticationType = Granados.AuthenticationType.KeyboardInteractive;
				}
				else { //private key
					// Reached when neither password nor keyboard-interactive is on.
					sshlogin.AuthenticationType = Granados.AuthenticationType.PublicKey;
					if (!silent) {
						if (_privateKeyFile.SelectedIndex == -1) {
							GEnv.Platform.MessageBox.ShowWarningMessageBox(this, SR.NewConnectionDialog_MsgKeyIsEmpty);
							return false;
						}
						if (_verifiedPassphrase==null) {
							GEnv.Platform.MessageBox.ShowWarningMessageBox(this, SR.NewConnectionDialog_MsgPassphraseError);
							return false;
						}
						// The row index maps straight to the full path because the rows and
						// _keyList are kept aligned.
						sshlogin.IdentityFileName = _keyList[(int)_privateKeyFile.SelectedIndex];
					}
					else { //silent==true; this is for EditTerminalSettingsButton to parse the selected paramters in advance
						// Gives an empty path instead of failing when no key row is selected.
						sshlogin.IdentityFileName = _privateKeyFile.SelectedIndex >= 0 ? _keyList[(int)_privateKeyFile.SelectedIndex] : string.Empty;
					}
					// May be null in silent mode when no key has been verified.
					sshlogin.PasswordOrPassphrase = _verifiedPassphrase;
				}
				_resultConnectionParameter = sshlogin;
				return true;
			}else if (_method == ConnectionMethod.LOCAL) {
                // Returns success without building a parameter, so _resultConnectionParameter
                // keeps its earlier value.
                return true;
            }

			// Any other method reaches this warning and fails.
			GEnv.Platform.MessageBox.ShowWarningMessageBox(this, SR.NewConnectionDialog_MsgAuthIsEmpty);
			return false;
		}

		/// <summary>
		/// Clearing the result makes ShowDialog return false.
		/// </summary>
		private void OnCancel(object sender, EventArgs a) {
			_resultConnectionParameter = null;
			TerminateModal();
		}

		private void OnPrivateKeyButtonChecked(object sender, EventArgs args) {
			if(_usePrivateKeyButton.State == NSCellStateValue.On) {
			}
		}

		/// <summary>
		/// Hides the verification mark first, so it reappears only after a successful check. A
		/// failed check or a cancelled panel deselects the row, which leaves nothing for
		/// SetupConnectionParameter to accept.
		/// </summary>
		private void OnKeyFileBoxChanged(object sender, EventArgs args) {
			if (_blockUI)
				return;
			_blockUI = true;
			try {
				_verifyPassphraseLabel.Hidden = true;
				_verifyPassphraseImage.Hidden = true;
				if (_privateKeyFile.SelectedIndex == _privateKeyFile.Count-1) { //last row is always "add key file..."
					NSOpenPanel panel = new NSOpenPanel();
					// The open panel accepts only these two extensions.
					panel.AllowedFileTypes = new string[] { "pem", "ppk" };
					nint res = panel.RunModal();
					if (res == 1) {  //1:IDOK, 0:IDCANCEL
						_verifiedPassphrase = String.Empty;
						if (GEnv.GlobalCommands.CheckPassphraseOfSSHPrivateKey(this, panel.Filename, out _verifiedPassphrase)) {  //this will update _passphrase as well. 
							SelectKeyFile(panel.Filename);
							_verifyPassphraseLabel.Hidden = false;
							_verifyPassphraseImage.Hidden = false;
						} else //error message has already been shown by CheckPassphraseOfSSHPrivateKey
							_privateKeyFile.DeselectItem(_privateKeyFile.SelectedIndex);
					}
					else //user could cancel the above open panel
						_privateKeyFile.DeselectItem(_privateKeyFile.SelectedIndex);
				}

				else if (_privateKeyFile.SelectedIndex >= 0) { //an existing row is foundd selected
					// The out argument replaces _verifiedPassphrase whether or not the check
					// passes.
					if (!GEnv.GlobalCommands.CheckPassphraseOfSSHPrivateKey(this, _keyList[(int)_privateKeyFile.SelectedIndex], out _verifiedPassphrase)) {  //this will update _passphrase as well. 
						_privateKeyFile.DeselectItem(_privateKeyFile.SelectedIndex); //invalidate the selection if failed
					}
					else {
						_verifyPassphraseLabel.Hidden = false;
						_verifyPassphraseImage.Hidden = false;
					}
				}
			}
			catch (Exception ex) {
				RuntimeUtil.ReportException(ex);
			}
			finally {
				_blockUI = false;
			}
		}

		/// <summary>
		/// Keeps rows and _keyList aligned by inserting a new path at index 0 in both. For example,
		/// with [a,b] and the new path c, the rows become c, a, b, Browse and _keyList becomes
		/// [c,a,b]. Browse stays last.
		/// </summary>
		private void SelectKeyFile(string filename) {
			int i =_keyList.IndexOf(filename);
			if (i >= 0)  //existing item
				_privateKeyFile.SelectItem(i);
			else {
				_privateKeyFile.Insert(new NSString(ToFileNameBody(filename)), 0);  //this means NSComboxBox doesn't maintain its list ... it's my responsibility
				_keyList.Insert(0, filename);
				_privateKeyFile.SelectItem(0);
			}
		}

		/// <summary>
		/// The hop dialog is loaded from the same nib. hop_added is registered as its ConnectAction
		/// and is also called straight after ShowDialog; if no result exists yet at that point, the
		/// "add" row is deselected.
		/// </summary>
		private void OnHopServerListChanged(object sender, EventArgs args) {
			if (_blockUI)
				return;
			_blockUI = true;
			try {
				if (_hopServerList.SelectedIndex == _hopServerList.Count-1) { //last:new item "add hop server..."
					NewConnectionDialog hopDialog = (NewConnectionDialog)new NSWindowController("NewConnectionDialog").Window;
					hopDialog.AdjustUIForHopServer();					
					//ShowDialog returns at once: the hop server is added when the hop dialog's OK runs ConnectAction
					VoidVoidDelegate hop_added = delegate() {
						if(hopDialog.ResultConnectionParameter!=null) {
							ConnectionParameter p = hopDialog.ResultConnectionParameter;
							// Records the new hop login in the MRU list together with its render
							// profile, stored as JSON, and its terminal settings.
							SelvotiaRoot.Preferences.MRU.Update(p, hopDialog.ResultRenderProfile.ToJSONString(), hopDialog.ResultTerminalSettings);
							// Matches on Destination, so a known hop is selected again instead of
							// being added twice.
							int i =_hopList.IndexOf(p.Destination);
							if (i >= 0)  //existing item
								_hopServerList.SelectItem(i);
							else {
								_hopServerList.Insert(new NSString(p.Destination), 0);  //this means NSComboxBox doesn't maintain its list ... it's my responsibility
								_hopList.Insert(0, p.Destination);
								_hopServerList.SelectItem(0);
							}
						}else { //user cansel the dialog
							_hopServerList.DeselectItem(_hopServerList.SelectedIndex);
						}
					};
					hopDialog.ConnectAction = hop_added;
					hopDialog.ShowDialog();
					hop_added();
				}
				else { //existing rows can be selected
				}
			}
			finally {
				_blockUI = false;
			}
		}

		//////////////// Re-open since a button click on another dialog

		private void OnEditRenderProfileButton(object sender, EventArgs args) {
			try {
				// Reuses an open gallery when TryReOpen succeeds; otherwise a new gallery writes
				// its result back only through OKAction.
				if (!SelvotiaDialog.TryReOpen(RenderProfileGallery.instance, this)) {
					RenderProfileGallery dlg = new RenderProfileGalleryController(_resultRenderProfile).Window;
					dlg.OKAction = () => { 
						_resultRenderProfile = dlg.ResultRenderProfile;
					};
					dlg.ShowDialog();
				}
			} catch (Exception ex) {
				RuntimeUtil.ReportException(ex);
			}
		}

		private void OnEditTerminalSettingsButton(object sender, EventArgs args) {
			try {
				// The return value is ignored, so the editor gets whatever parameter is current,
				// possibly one from an earlier call.
				SetupConnectionParameter(true);
				TerminalSettingsEditor dlg = new TerminalSettingsEditorController(_resultConnectionParameter, _resultTerminalSettings).Window;
				dlg.ShowDialog();
				// Only an accepted editor replaces the settings.
				if (dlg.DialogResult)
					_resultTerminalSettings = dlg.ResultTerminalSettings;
			} catch (Exception ex) {
				RuntimeUtil.ReportException(ex);
			}
		}

		private bool TryParsePortUI(string text, out int port) {
			// Accepts only 1 to 65535: "22" passes, while "0", "70000" and "abc" show the bad-port
			// warning.
			if (!Int32.TryParse(text, out port) || port <= 0 || port > 65535) {
				GEnv.Platform.MessageBox.ShowWarningMessageBox(this, String.Format(SR.NewConnectionDialog_MsgBadPort, text));
				return false;
			}
			return true;
		}

		private string ToFileNameBody(string path) {
			// "/keys/id_rsa.pem" becomes "id_rsa.pem"; a string with no slash is returned
			// unchanged.
			int i = path.LastIndexOf('/');
			return i == -1 ? path : path.Substring(i + 1);
		}

		//IPAddress.TryParse doesn't block.GeteHostEntry internally calls IPAddress.TryParse() ... but a blocki could happen.
		private bool TryResolveName(string name, out string msg) {
			// A literal IP address passes without a lookup; otherwise the platform resolver is
			// called, and any exception message it throws becomes msg for the warning.
			msg = null;
			IPAddress ipa;
			if (IPAddress.TryParse(name, out ipa))
				return true;
			try {
				GEnv.Platform.OS.ResolveDns(name);
				return true;
			}
			catch (Exception ex) {
				msg = ex.Message;
				return false;
			}
		}

	}
}
