/*
 * Runs the preferences dialog. After the nib loads, it wires the button handlers, fills the combo
 * boxes with fixed choices and copies the shared preference object into the controls, turning
 * stored values into list indexes. OK checks the log directory, writes the controls back into that
 * same preference object, pushes it to runtime options, reloads each open terminal session and
 * schedules a save before closing. Cancel just closes. The history buttons clear a list after a
 * yes/no prompt, and the apply button pushes the edited render profile into the sessions at once.
 * Closing by either OK or Cancel disposes the embedded render profile editor.
 */
using System;
using System.Text;
using System.IO;
using Foundation;
using AppKit;
using Selvotia;
using Selvotia.TerminalEmulator;
using Selvotia.Core;
using Selvotia.Application;
using Selvotia.Protocols;
using Selvotia.OSX;
using CoreGraphics;
namespace Selvotia {
	[Register("PreferenceEditor")]
	public class PreferenceEditor : SelvotiaDialog, ISelvotiaPreferenceEditor {
		/// <summary>
		/// Static handle to the dialog. It is set only by the handle constructor, so an instance
		/// built from a coder does not replace it.
		/// </summary>
		public static PreferenceEditor instance;

		/// <summary>
		/// The combo box index and the IME key share this table: item i of _imeBoxKey stands for
		/// _imeKeyChars[i]. Loading searches it and OK indexes into it, so reordering it changes
		/// which key a saved preference selects.
		/// </summary>
		private static readonly char[] _imeKeyChars = new char[] { 'j', '`' };

		//Do NOT remove. Called via Nib.
		public PreferenceEditor(IntPtr handle) : base (handle)
		{
			// Each nib load overwrites the previous reference, so the field tracks the most
			// recently created dialog.
			instance = this;
		}

		// Called when created from unmanaged code
		[Export("initWithCoder:")]
		public PreferenceEditor(NSCoder coder) : base(coder) {
		}

		private void Initialize() {
		}
		/// <summary>
		/// Construct runs before ApplyText. Any exception from either step, or from the base call,
		/// goes to the crash report instead of propagating out of nib loading.
		/// </summary>
		public override void AwakeFromNib() {
			try {
				base.AwakeFromNib();

				Construct();

				ApplyText();
			}
			catch (Exception ex) {
				GEnv.Platform.OS.CrashReport(ex, "");
			}
		}

		/// <summary>
		/// Sets only the localized captions of tabs, labels, check boxes and buttons. No control
		/// values change here.
		/// </summary>
		private void ApplyText() {
			Title = SR.PreferenceEditor_Title;

			_initialRenderProfileMenu.Label = SR.PreferenceEditor_InitialRenderProfileLabel;
			_terminalMenu.Label = SR.PreferenceEditor_TerminalLabel;
			_networkMenu.Label = SR.PreferenceEditor_NetworkLabel;
			_historyMenu.Label = SR.PreferenceEditor_HistoryLabel;
			_aboutMenu.Label = SR.PreferenceEditor_AboutLabel;

			_InitialRenderProfileExplanation.StringValue = SR.PreferenceEditor_InitialRenderProfileExplanation;
			_applyRenderProfileButton.Title = SR.PreferenceEditor_ApplyRenderProfileButton;
			_NonAsciiCharacterFontLabel.StringValue = SR.PreferenceEditor_NonAsciiCharacterFont;
			_LogDirectoryLabel.StringValue = SR.PreferenceEditor_LogDirectory;

			_useAppModeEffectBox.Title = SR.PreferenceEditor_UseAppModeEffectBox;
			_saveSessionBox.Title = SR.PreferenceEditor_SaveSessionBox;
						
			_wheelAmountLabel.StringValue = SR.PreferenceEditor_WheelAmountLabel;
			_IMEBoxKeyLabel.StringValue = SR.PreferenceEditor_IMEBoxKey;
			_CaretIntervalBoxLabel.StringValue = SR.PreferenceEditor_CaretIntervalBox;
			_LineFeedEffectIntervalBoxLabel.StringValue = SR.PreferenceEditor_LineFeedEffectIntervalBox;
			_enableShellAssist.Title = SR.PreferenceEditor_EnableShellAssist;

			_IPVersionPriorityLabel.StringValue = SR.PreferenceEditor_IPVersionPriorityBox;
			_TimeToDisplayConnectionDelayWarningLabel.StringValue = SR.PreferenceEditor_TimeToDisplayConnectionDelayWarning;
			_useSocksBox.Title = SR.PreferenceEditor_UseSocks;
			_proxyTypeLabel.StringValue = SR.PreferenceEditor_ProxyType;
			_SocksServerLabel.StringValue = SR.PreferenceEditor_SocksServer;
			_SocksAccountLabel.StringValue = SR.PreferenceEditor_SocksAccount;
			_SocksPortLabel.StringValue = SR.PreferenceEditor_SocksPort;
			_SocksPasswordLabel.StringValue = SR.PreferenceEditor_SocksPassword;
			_SocksNANetworkLabel.StringValue = SR.PreferenceEditor_SocksNANetwork;
			_KeepAliveIntervalLabel.StringValue = SR.PreferenceEditor_KeepAliveIntervalBox;
			_showKnownHostMessageBox.Title = SR.PreferenceEditor_ShowKnownHostMessageBox;
			_enableECDHBox.Title = SR.PreferenceEditor_EnableECDH;

			_MRUMaxSizeLabel.StringValue = SR.PreferenceEditor_MRUMaxSize;
			_MRUStartMenuSizeLabel.StringValue = SR.PreferenceEditor_MRUStartMenuSize;
			_PrivateKeyRetainCountLabel.StringValue = SR.PreferenceEditor_PrivateKeyRetainCountBox;
			_clearMRUButton.Title = SR.PreferenceEditor_ClearMRUButton;
			_clearPrivateKeyButton.Title = SR.PreferenceEditor_ClearPrivateKeyButton;
			_clearBackgroundImageButton.Title = SR.PreferenceEditor_ClearBackgroundImageButton;

			_Version.StringValue = SR.PreferenceEditor_Version;
			_Copyright.StringValue = SR.PreferenceEditor_Copyright;
			_License.StringValue = SR.PreferenceEditor_License;
			_Library.StringValue = SR.PreferenceEditor_Library;
			_WebSite.StringValue = SR.PreferenceEditor_WebSite;
			_CopyrightValue.StringValue = SR.PreferenceEditor_CopyrightValue;

			_cancelButton.Title = SR.Common_Cancel;
		}
		/// <summary>
		/// The combo boxes are filled before LoadFromPreference runs, because loading finds the
		/// stored values by scanning the combo items. With empty boxes every lookup would fall back
		/// to its default index.
		/// </summary>
		private void Construct() {
			_applyRenderProfileButton.Activated += ApplyRenderProfileToCurrentSessions;

			_okButton.Activated += OnOK;
			// Cancel closes the dialog without touching preferences, and _dialogResult is not set.
			_cancelButton.Activated += delegate(object sender, EventArgs args) {
				TerminateModal();
			};

			_clearMRUButton.Activated += OnClearMRU;
			_clearPrivateKeyButton.Activated += OnClearPrivateKey;
			_clearBackgroundImageButton.Activated += OnClearBackgroundImage;

			_useSocksBox.Activated += OnUseSocksChanged;

			// The numeric choices are turned into strings with the current culture. FindIndexMS
			// later parses them back with the same culture, so a list such as 0.05 round-trips.
			FillComboBox(_nonAsciiCharacterFont, new string[] { "Osaka" });
			FillComboBox(_lineFeedEffectIntervalBox, new double[] { 0, 0.05, 0.1 } );
			FillComboBox(_wheelAmountBox, new int[] { 1, 2, 3, 4, 5 });
			FillComboBox(_caretIntervalBox, new double[] { 0.2, 0.5, 0.7 } );
			// Values here are compared as text on load and parsed as integers on OK, so each item
			// must be a plain integer string.
			FillComboBox(_keepAliveInternalBox, new int[] { 0, 60, 120, 600 });
			FillComboBox(_mruMaxSize, new int[] { 0, 10, 50, 100 });
			FillComboBox(_privateKeyRetainCountBox, new int[] { 0, 5, 10, 30 });
			FillComboBox(_mruStartMenuSize, new int[] { 4, 6, 8, 10, 12 });

			FillComboBox(_imeBoxModifier, new string[] { "Command" });
			FillIMEKeyComboBox(_imeBoxKey, _imeKeyChars);

			// The order of these three items must match the IPVersionPriority enum, because the
			// selected index is cast directly to and from that enum.
			FillComboBox(_ipVersionPriorityBox, new string[] { SR.PreferenceEditor_IPV4V6, SR.PreferenceEditor_V4Only, SR.PreferenceEditor_V6Only });
			FillComboBox(_timeToShowConnectionDelayBox, new string[] { "3", "5", "10", "20" });

			FillComboBox(_proxyTypeBox, new string[] { "HTTP", "Socks" });

			// Control values are loaded last, after handlers and item lists exist.
			LoadFromPreference();			
		}


		private void OnClearMRU(object sender, EventArgs args) {
			AskUserAndAction(SR.PreferenceEditor_MsgClearMRU, delegate() {
				SelvotiaRoot.Preferences.MRU.Clear();
			});
		}
		private void OnClearPrivateKey(object sender, EventArgs args) {
			AskUserAndAction(SR.PreferenceEditor_MsgClearPrivateKeyHistory, delegate() {
				GEnv.PrivateKeyCollection.Clear();
			});
		}
		private void OnClearBackgroundImage(object sender, EventArgs args) {
			AskUserAndAction(SR.PreferenceEditor_MsgClearBGImageHistory, delegate() {
				SelvotiaRoot.Preferences.backgroundPictureFileHistory.Clear();
			});
		}

		/// <summary>
		/// Runs the action and schedules a preference save only when the user answers yes. A no
		/// answer leaves the list and the stored preferences unchanged.
		/// </summary>
		private void AskUserAndAction(string text, VoidVoidDelegate action) {
			if(GEnv.Platform.MessageBox.ShowYesNoMessageBox(text)) {
				action();
				SelvotiaRoot.Preferences.ReserveSavePreference();
			}
		}

		/// <summary>
		/// Maps each preference to a control. Lists use FindIndex or FindIndexMS with a fallback
		/// index, so a stored value that is not among the fixed choices selects the fallback
		/// instead of failing.
		/// </summary>
		private void LoadFromPreference() {
			Selvotia.OSX.Preferences pref = SelvotiaRoot.Preferences;

			//RenderProfile
			RenderProfileEditor ed = new RenderProfileEditorController().View;
			// A fresh editor view is initialized with the stored initial profile. It then takes
			// the place of the nib's placeholder view at the same frame.
			ed.Init(this, pref.InitialRenderProfile);
			var oldframe = _renderProfileEditor.Frame;
			_renderProfileEditor.Superview.ReplaceSubviewWith(_renderProfileEditor, ed);
			ed.Frame = oldframe;
			// The outlet now points at the new editor, so CreateRenderProfile in OK and apply, and
			// the dispose in TerminateModal, all act on this instance.
			_renderProfileEditor = ed;
			
			//Terminal
			TerminalPreference term = pref.Terminal;

			// Only on versus off is kept here. OK stores 200 for on and 0 for off, so any nonzero
			// stored time shows as checked.
			_useAppModeEffectBox.State = pref.Effects.AppModeSwitchTime != 0 ? NSCellStateValue.On : NSCellStateValue.Off;
			// The stored time is in milliseconds and the items are in seconds. For example, 50
			// matches the item 0.05 at index 1, and an unmatched value selects index 0.
			_lineFeedEffectIntervalBox.SelectItem(FindIndexMS(_lineFeedEffectIntervalBox, pref.Effects.LinefeedAnimationUnitTime, 0));
			_saveSessionBox.State = term.SaveSessionList ? NSCellStateValue.On : NSCellStateValue.Off;

			_nonAsciiCharacterFont.SelectItem(FindIndex(_nonAsciiCharacterFont, term.NonAsciiCharacterFontName, 0));
			_caretIntervalBox.SelectItem(FindIndexMS(_caretIntervalBox, term.CaretInterval, 1));
			_logDirectoryBox.StringValue = term.LogDirectory;
			// Wheel amounts 1 to 5 sit at indexes 0 to 4. A stored 3 selects index 2, and OK adds
			// 1 back.
			_wheelAmountBox.SelectItem(term.WheelAmount - 1);
			_enableShellAssist.State = term.InitialEnableShellAssist ? NSCellStateValue.On : NSCellStateValue.Off;

			//Network
			NetworkPreference net = pref.Network;
			_ipVersionPriorityBox.SelectItem((int)net.ipVersionPriority);
			// The stored integer is compared as text with the items 3, 5, 10 and 20. A stored 7
			// matches nothing and selects index 0.
			_timeToShowConnectionDelayBox.SelectItem(FindIndex(_timeToShowConnectionDelayBox, "" + net.timeToShowConnectionDelayBox, 0));
			_useSocksBox.State = net.useSocks ? NSCellStateValue.On : NSCellStateValue.Off;
			// HTTP maps to index 0 and every other proxy type to index 1, which OK reads back as
			// Socks.
			_proxyTypeBox.SelectItem(net.proxyType == ProxyType.HTTP ? 0 : 1);
			_socksServerBox.StringValue = net.socksServer;
			_socksAccountBox.StringValue = net.socksAccount;
			_socksPasswordBox.StringValue = net.socksPassword;
			_socksPortBox.StringValue = "" + net.socksPort;
			_socksNANetworkBox.StringValue = net.socksNANetworks;
			// Setting State in code does not raise Activated. The handler is called directly so
			// the proxy fields' enabled state matches the loaded check box.
			OnUseSocksChanged(_useSocksBox, null);

			_keepAliveInternalBox.SelectItem(FindIndex(_keepAliveInternalBox, pref.SSH.KeepAliveInterval.ToString(), 0));
			_showKnownHostMessageBox.State = pref.SSH.ShowKnownHostMessage ? NSCellStateValue.On : NSCellStateValue.Off;
			_enableECDHBox.State = pref.SSH.enableECDH ? NSCellStateValue.On : NSCellStateValue.Off;
			// The fallback index 2 selects the item 10 when the stored count is not 0, 5, 10 or
			// 30.
			_privateKeyRetainCountBox.SelectItem(FindIndex(_privateKeyRetainCountBox, pref.SSH.privateKeyRetainCount.ToString(), 2));

			//MRU
			_mruMaxSize.SelectItem(FindIndex(_mruMaxSize, pref.MRU.MaxSize.ToString(), 1));
			// A start menu size outside 4 to 12 in steps of 2 falls back to index 0, the item 4.
			_mruStartMenuSize.SelectItem(FindIndex(_mruStartMenuSize, pref.MRU.StartMenuSize.ToString(), 0));

			//IME Control
			_imeBoxModifier.SelectItem(0); //Command is only choice
			// The last matching key wins. A stored key that is not in the table leaves index 0.
			int kidx = 0;
			for(int i = 0; i < _imeKeyChars.Length; i++) {
				if(_imeKeyChars[i] == pref.Terminal.IMEKeyBody)
					kidx = i;
			}
			_imeBoxKey.SelectItem(kidx);

			//About
			_versionLabel.StringValue = TProductInfo.VersionForDisplay + " (MacOSX Edition)";
			// Shows the account summary built from the user info preference, or the trial message
			// when the user is anonymous.
			_licenseLabel.StringValue = FormatUserIDLabelContent();
			_libraryLabel.StringValue = SR.PreferenceEditor_LibraryContent;
			string url = GetWebURL();
			// The link target and the shown text start from the same URL. Only the text may gain a
			// language suffix.
			string text = GetWebURL();
			if(SelvotiaRoot.Preferences.Lang=="ja")
				text += "(日本語版)";

			// The link and the blue colour cover only the first url.Length characters, so an
			// appended suffix stays plain text.
			NSMutableAttributedString ns = new NSMutableAttributedString(text);
			ns.SetAttributes(NSMutableDictionary.FromObjectsAndKeys(
				new NSObject[]{new NSString(url),NSColor.Blue}, 
				new NSObject[]{NSStringAttributeKey.Link, NSStringAttributeKey.ForegroundColor}),
			             new NSRange(0,url.Length));

			_WebSiteValue.AttributedStringValue = ns;
			LoadLogo(true);
			
		}
		/// <summary>
		/// Exact text match against each item's string form, returning the first matching index.
		/// For example, "10" in the items 0, 10, 50, 100 gives 1, and no match returns defindex.
		/// </summary>
		private int FindIndex(NSComboBox c, string value, int defindex) {
			for(int i = 0; i<c.Count; i++) {
				if(c[i].ToString() == value)
					return i;
			}
			return defindex;
		}
		/// <summary>
		/// Each item is parsed as seconds and scaled to milliseconds, then compared with the stored
		/// millisecond value within 0.1. For example, item "0.7" becomes 700 and matches a stored
		/// 700.
		/// </summary>
		private int FindIndexMS(NSComboBox c, int value, int defindex) {
			for(int i = 0; i < c.Count; i++) {
				double d = Double.Parse(c[i].ToString()) * 1000;
				if(Math.Abs(d-value) < 0.1)
					return i;
			}
			return defindex;
		}

		/// <summary>
		/// A null profile from the editor aborts before any session changes. Otherwise every
		/// session receives the profile, but only a compartment whose current session is that
		/// session redraws its terminal with it.
		/// </summary>
		private void ApplyRenderProfileToCurrentSessions(object sender, EventArgs args) {
			try {
				RenderProfile r = _renderProfileEditor.CreateRenderProfile();
				if(r==null)
					return;
				foreach(TerminalSession s in GEnv.SessionManager.SessionList) {
					s.SetRenderProfile(r);
					ISelvotiaCompartment c = GEnv.GlobalCommands.FindCompartment(s);
					if(c.Terminal.CurrentSession==s)
						c.Terminal.ApplyRenderProfile(r);
				}
				// A save is scheduled because the edited profile reaches the sessions here, even
				// though the preferences are not written.
				SelvotiaRoot.Preferences.ReserveSavePreference();
			}
			catch(Exception ex) {
				RuntimeUtil.ReportException(ex);
			}
		}

		/// <summary>
		/// The proxy type, server, account, password, port and network fields follow the check box
		/// together. Their values stay as entered while disabled and are still saved by OK.
		/// </summary>
		private void OnUseSocksChanged(object sender, EventArgs args) {
			bool b = _useSocksBox.State == NSCellStateValue.On;
			_proxyTypeBox.Enabled = b;
			_socksServerBox.Enabled = b;
			_socksAccountBox.Enabled = b;
			_socksPasswordBox.Enabled = b;
			_socksPortBox.Enabled = b;
			_socksNANetworkBox.Enabled = b;
		}


		private void OnOK(object sender, EventArgs args) {
			// The check runs before anything is written. A missing directory shows a warning and
			// returns with the dialog still open and preferences unchanged.
			if(!Directory.Exists(_logDirectoryBox.StringValue)) {
				GEnv.Platform.MessageBox.ShowWarningMessageBox(_logDirectoryBox.StringValue + SR.PreferenceEditor_MsgLogDirNotFound);
				return;
			}
			if(_imeBoxModifier.SelectedIndex == 2 && _imeKeyChars[_imeBoxKey.SelectedIndex] != ' ') {
				GEnv.Platform.MessageBox.ShowWarningMessageBox(SR.PreferenceEditor_MsgIMEKeyCombination);
				return;
			}

			Selvotia.OSX.Preferences pref = SelvotiaRoot.Preferences;
			// The initial render profile is replaced by whatever the editor builds now, even if
			// the user did not press apply.
			pref.InitialRenderProfile = _renderProfileEditor.CreateRenderProfile();

			NetworkPreference net = pref.Network;
			// The selected index is cast straight back to the enum, which is the reverse of the
			// cast used when loading.
			net.ipVersionPriority = (IPVersionPriority)(int)_ipVersionPriorityBox.SelectedIndex;
			// ParseUtil.ParseInt keeps the current value when the typed text is not a number. The
			// port below falls back to 0 instead.
			net.timeToShowConnectionDelayBox = ParseUtil.ParseInt(_timeToShowConnectionDelayBox.StringValue, net.timeToShowConnectionDelayBox);
			net.useSocks = _useSocksBox.State == NSCellStateValue.On;
			net.proxyType = _proxyTypeBox.SelectedIndex==0 ? ProxyType.HTTP : ProxyType.Socks;
			net.socksServer = _socksServerBox.StringValue;
			net.socksAccount = _socksAccountBox.StringValue;
			net.socksPassword = _socksPasswordBox.StringValue;
			net.socksPort = ParseUtil.ParseInt(_socksPortBox.StringValue, 0);
			net.socksNANetworks = _socksNANetworkBox.StringValue;

			// The effect is stored as a fixed 200 when checked and 0 when unchecked. The loader
			// turns any nonzero value back into checked.
			pref.Effects.AppModeSwitchTime = _useAppModeEffectBox.State== NSCellStateValue.On ? 200 : 0;
			pref.Effects.LinefeedAnimationUnitTime = ComboBoxToMS(_lineFeedEffectIntervalBox, pref.Effects.LinefeedAnimationUnitTime);

			pref.Terminal.SaveSessionList = _saveSessionBox.State == NSCellStateValue.On;
			pref.Terminal.NonAsciiCharacterFontName = _nonAsciiCharacterFont.StringValue;
			// The seconds text becomes milliseconds, for example 0.5 becomes 500. Text that is not
			// a number keeps the previous caret interval.
			pref.Terminal.CaretInterval = ComboBoxToMS(_caretIntervalBox, pref.Terminal.CaretInterval);
			pref.Terminal.LogDirectory = _logDirectoryBox.StringValue;
			pref.Terminal.IMEKeyModifier = _imeBoxModifier.SelectedIndex == 2 ? "Shift" :_imeBoxModifier.SelectedIndex == 1 ? "Ctrl" : "Alt";
			// The selected index is mapped through the same table that filled the box, so index 1
			// stores the second key character.
			pref.Terminal.IMEKeyBody = _imeKeyChars[_imeBoxKey.SelectedIndex];
			// Index 0 to 4 becomes a wheel amount of 1 to 5, the inverse of the load step.
			pref.Terminal.WheelAmount = (int)_wheelAmountBox.SelectedIndex + 1;
			pref.Terminal.InitialEnableShellAssist = _enableShellAssist.State == NSCellStateValue.On;

			pref.SSH.KeepAliveInterval = ParseUtil.ParseInt(_keepAliveInternalBox.StringValue, pref.SSH.KeepAliveInterval);
			pref.SSH.ShowKnownHostMessage = _showKnownHostMessageBox.State == NSCellStateValue.On;
			pref.SSH.privateKeyRetainCount = ParseUtil.ParseInt(_privateKeyRetainCountBox.StringValue, pref.SSH.privateKeyRetainCount);
			pref.SSH.enableECDH = _enableECDHBox.State == NSCellStateValue.On;

			pref.MRU.MaxSize = ParseUtil.ParseInt(_mruMaxSize.StringValue, pref.MRU.MaxSize);
			pref.MRU.StartMenuSize = ParseUtil.ParseInt(_mruStartMenuSize.StringValue, pref.MRU.StartMenuSize);

			// Every field above is assigned before the values are pushed to runtime options.
			// Sessions reload only after that push, and the save is scheduled last.
			pref.CopyToRuntimeOpts();

			foreach(TerminalSession s in GEnv.SessionManager.SessionList) {
				s.ReloadPreference();
			}

			pref.ReserveSavePreference();
			// The result flag is set only on this path, so cancelling leaves it unset.
			_dialogResult = true;
			TerminateModal();
		}

		//text that is no number answers def, the value before
		private int ComboBoxToMS(NSComboBox cb, int def) {
			double v;
			// The value is truncated toward zero after scaling, so 0.0504 seconds becomes 50
			// milliseconds.
			return Double.TryParse(cb.StringValue, out v) ? (int)(v*1000) : def;
		}

		/// <summary>
		/// Each overload adds its values in the given order, so the item index equals the array
		/// index that the load and save mappings rely on.
		/// </summary>
		private static void FillComboBox(NSComboBox c, params string[] items) {
			foreach(string i in items)
				c.Add(new NSString(i));
		}
		private static void FillComboBox(NSComboBox c, params int[] items) {
			foreach(int i in items)
				c.Add(new NSString("" + i));
		}
		private static void FillComboBox(NSComboBox c, params double[] items) {
			foreach(double i in items)
				c.Add(new NSString("" + i));
		}
		/// <summary>
		/// A space character is shown as the word Space. Any other character is shown as a
		/// one-character string.
		/// </summary>
		private static void FillIMEKeyComboBox(NSComboBox c, params char[] items) {
			foreach(char i in items)
				c.Add(new NSString(i==' '? "Space" : new string(i,1)));
		}


		/// <summary>
		/// For a named user, the ID comes first. The name, licence count and expiry date follow
		/// only when the server response was OK, so otherwise the label holds just the ID. An
		/// anonymous user gets the trial message instead.
		/// </summary>
		private string FormatUserIDLabelContent() {
			StringBuilder bld = new StringBuilder();
			UserInfoPreference p = SelvotiaRoot.Preferences.UserInfo;
			if(!p.IsAnonymous) {
				bld.Append(p.ID);
				if(p.ServerResponseOK) {
					bld.Append("(").Append(p.UserName).Append(")\n");
					bld.Append(SR.PreferenceEditor_LicenseCount).Append(p.LicenseCount).Append(SR.PreferenceEditor_ExpireDate).Append(p.LicenseExpireDate);
				}
			}
			else {
				bld.Append(SR.PreferenceEditor_MsgTrialUse);
			}
			return bld.ToString();
		}

		private static string GetWebURL() {
			// The ja language setting selects the first address, and any other value selects the
			// second.
			return SelvotiaRoot.Preferences.Lang=="ja" ? "https://ja.product-site.example/" : "https://www.product-site.example/";
		}

		/// <summary>
		/// Both OK and Cancel close through here, so the embedded render profile editor is disposed
		/// after every close.
		/// </summary>
		public override void TerminateModal() {
			base.TerminateModal();
			_renderProfileEditor.SelvotiaDispose();
		}

		private void LoadLogo(bool start) {
		}

		[Outlet]
		private NSTabViewItem _aboutMenu { get; set; }

		[Outlet]
		private NSButton _applyRenderProfileButton { get; set; }

		[Outlet]
		private NSButton _cancelButton { get; set; }

		[Outlet]
		private NSComboBox _caretIntervalBox { get; set; }

		[Outlet]
		private NSTextField _CaretIntervalBoxLabel { get; set; }

		[Outlet]
		private NSButton _clearBackgroundImageButton { get; set; }

		[Outlet]
		private NSButton _clearMRUButton { get; set; }

		[Outlet]
		private NSButton _clearPrivateKeyButton { get; set; }

		[Outlet]
		private NSTextField _Copyright { get; set; }

		[Outlet]
		private NSTextField _CopyrightValue { get; set; }

		[Outlet]
		private NSButton _enableECDHBox { get; set; }

		[Outlet]
		private NSButton _enableShellAssist { get; set; }

		[Outlet]
		private NSTabViewItem _historyMenu { get; set; }

		[Outlet]
		private NSComboBox _imeBoxKey { get; set; }

		[Outlet]
		private NSTextField _IMEBoxKeyLabel { get; set; }

		[Outlet]
		private NSComboBox _imeBoxModifier { get; set; }

		[Outlet]
		private NSTextField _InitialRenderProfileExplanation { get; set; }

		[Outlet]
		private NSTabViewItem _initialRenderProfileMenu { get; set; }

		[Outlet]
		private NSComboBox _ipVersionPriorityBox { get; set; }

		[Outlet]
		private NSTextField _IPVersionPriorityLabel { get; set; }

		[Outlet]
		private NSComboBox _keepAliveInternalBox { get; set; }

		[Outlet]
		private NSTextField _KeepAliveIntervalLabel { get; set; }

		[Outlet]
		private NSTextField _Library { get; set; }

		[Outlet]
		private NSTextField _libraryLabel { get; set; }

		[Outlet]
		private NSTextField _License { get; set; }

		[Outlet]
		private NSTextField _licenseLabel { get; set; }

		[Outlet]
		private NSComboBox _lineFeedEffectIntervalBox { get; set; }

		[Outlet]
		private NSTextField _LineFeedEffectIntervalBoxLabel { get; set; }

		[Outlet]
		private NSTextField _logDirectoryBox { get; set; }

		[Outlet]
		private NSTextField _LogDirectoryLabel { get; set; }

		[Outlet]
		private NSComboBox _mruMaxSize { get; set; }

		[Outlet]
		private NSTextField _MRUMaxSizeLabel { get; set; }

		[Outlet]
		private NSComboBox _mruStartMenuSize { get; set; }

		[Outlet]
		private NSTextField _MRUStartMenuSizeLabel { get; set; }

		[Outlet]
		private NSTabViewItem _networkMenu { get; set; }

		[Outlet]
		private NSComboBox _nonAsciiCharacterFont { get; set; }

		[Outlet]
		private NSTextField _NonAsciiCharacterFontLabel { get; set; }

		[Outlet]
		private NSButton _okButton { get; set; }

		[Outlet]
		private NSComboBox _privateKeyRetainCountBox { get; set; }

		[Outlet]
		private NSTextField _PrivateKeyRetainCountLabel { get; set; }

		[Outlet]
		private NSComboBox _proxyTypeBox { get; set; }

		[Outlet]
		private NSTextField _proxyTypeLabel { get; set; }

		/// <summary>
		/// This outlet first holds the nib's placeholder view. LoadFromPreference swaps that
		/// placeholder for a freshly initialized editor.
		/// </summary>
		[Outlet]
		private RenderProfileEditor _renderProfileEditor { get; set; }

		[Outlet]
		private NSButton _saveSessionBox { get; set; }

		[Outlet]
		private NSButton _showKnownHostMessageBox { get; set; }

		[Outlet]
		private NSTextField _socksAccountBox { get; set; }

		[Outlet]
		private NSTextField _SocksAccountLabel { get; set; }

		[Outlet]
		private NSTextField _socksNANetworkBox { get; set; }

		[Outlet]
		private NSTextField _SocksNANetworkLabel { get; set; }

		/// <summary>
		/// The secure field hides what is typed. Its text is still copied as plain text into the
		/// network preference on OK.
		/// </summary>
		[Outlet]
		private NSSecureTextField _socksPasswordBox { get; set; }

		[Outlet]
		private NSTextField _SocksPasswordLabel { get; set; }

		[Outlet]
		private NSTextField _socksPortBox { get; set; }

		[Outlet]
		private NSTextField _SocksPortLabel { get; set; }

		[Outlet]
		private NSTextField _socksServerBox { get; set; }

		[Outlet]
		private NSTextField _SocksServerLabel { get; set; }

		[Outlet]
		private NSTabViewItem _sshMenu { get; set; }

		[Outlet]
		private NSTabViewItem _terminalMenu { get; set; }

		[Outlet]
		private NSTextField _TimeToDisplayConnectionDelayWarningLabel { get; set; }

		/// <summary>
		/// This box shares one list of items with the load-time text lookup and the OK-time integer
		/// parse.
		/// </summary>
		[Outlet]
		private NSComboBox _timeToShowConnectionDelayBox { get; set; }

		[Outlet]
		private NSButton _useAppModeEffectBox { get; set; }

		[Outlet]
		private NSButton _useSocksBox { get; set; }

		[Outlet]
		private NSTextField _Version { get; set; }

		[Outlet]
		private NSTextField _versionLabel { get; set; }

		[Outlet]
		private NSTextField _WebSite { get; set; }

		[Outlet]
		private NSTextField _WebSiteValue { get; set; }

		[Outlet]
		private NSComboBox _wheelAmountBox { get; set; }

		[Outlet]
		private NSTextField _wheelAmountLabel { get; set; }

		/// <summary>
		/// Each outlet that is present is disposed and then set to null, so a second call skips the
		/// ones already released.
		/// </summary>
		private void ReleaseDesignerOutlets() {
			if(_proxyTypeLabel != null) {
				_proxyTypeLabel.Dispose();
				_proxyTypeLabel = null;
			}
			if(_proxyTypeBox != null) {
				_proxyTypeBox.Dispose();
				_proxyTypeBox = null;
			}
			if(_aboutMenu != null) {
				_aboutMenu.Dispose();
				_aboutMenu = null;
			}
			if(_applyRenderProfileButton != null) {
				_applyRenderProfileButton.Dispose();
				_applyRenderProfileButton = null;
			}
			if(_cancelButton != null) {
				_cancelButton.Dispose();
				_cancelButton = null;
			}
			if(_caretIntervalBox != null) {
				_caretIntervalBox.Dispose();
				_caretIntervalBox = null;
			}
			if(_CaretIntervalBoxLabel != null) {
				_CaretIntervalBoxLabel.Dispose();
				_CaretIntervalBoxLabel = null;
			}
			if(_clearBackgroundImageButton != null) {
				_clearBackgroundImageButton.Dispose();
				_clearBackgroundImageButton = null;
			}
			if(_clearMRUButton != null) {
				_clearMRUButton.Dispose();
				_clearMRUButton = null;
			}
			if(_clearPrivateKeyButton != null) {
				_clearPrivateKeyButton.Dispose();
				_clearPrivateKeyButton = null;
			}
			if(_Copyright != null) {
				_Copyright.Dispose();
				_Copyright = null;
			}
			if(_CopyrightValue != null) {
				_CopyrightValue.Dispose();
				_CopyrightValue = null;
			}
			if(_enableECDHBox != null) {
				_enableECDHBox.Dispose();
				_enableECDHBox = null;
			}
			if(_enableShellAssist != null) {
				_enableShellAssist.Dispose();
				_enableShellAssist = null;
			}
			if(_historyMenu != null) {
				_historyMenu.Dispose();
				_historyMenu = null;
			}
			if(_imeBoxKey != null) {
				_imeBoxKey.Dispose();
				_imeBoxKey = null;
			}
			if(_IMEBoxKeyLabel != null) {
				_IMEBoxKeyLabel.Dispose();
				_IMEBoxKeyLabel = null;
			}
			if(_imeBoxModifier != null) {
				_imeBoxModifier.Dispose();
				_imeBoxModifier = null;
			}
			if(_InitialRenderProfileExplanation != null) {
				_InitialRenderProfileExplanation.Dispose();
				_InitialRenderProfileExplanation = null;
			}
			if(_initialRenderProfileMenu != null) {
				_initialRenderProfileMenu.Dispose();
				_initialRenderProfileMenu = null;
			}
			if(_ipVersionPriorityBox != null) {
				_ipVersionPriorityBox.Dispose();
				_ipVersionPriorityBox = null;
			}
			if(_IPVersionPriorityLabel != null) {
				_IPVersionPriorityLabel.Dispose();
				_IPVersionPriorityLabel = null;
			}
			if(_keepAliveInternalBox != null) {
				_keepAliveInternalBox.Dispose();
				_keepAliveInternalBox = null;
			}
			if(_KeepAliveIntervalLabel != null) {
				_KeepAliveIntervalLabel.Dispose();
				_KeepAliveIntervalLabel = null;
			}
			if(_Library != null) {
				_Library.Dispose();
				_Library = null;
			}
			if(_libraryLabel != null) {
				_libraryLabel.Dispose();
				_libraryLabel = null;
			}
			if(_License != null) {
				_License.Dispose();
				_License = null;
			}
			if(_licenseLabel != null) {
				_licenseLabel.Dispose();
				_licenseLabel = null;
			}
			if(_lineFeedEffectIntervalBox != null) {
				_lineFeedEffectIntervalBox.Dispose();
				_lineFeedEffectIntervalBox = null;
			}
			if(_LineFeedEffectIntervalBoxLabel != null) {
				_LineFeedEffectIntervalBoxLabel.Dispose();
				_LineFeedEffectIntervalBoxLabel = null;
			}
			if(_logDirectoryBox != null) {
				_logDirectoryBox.Dispose();
				_logDirectoryBox = null;
			}
			if(_LogDirectoryLabel != null) {
				_LogDirectoryLabel.Dispose();
				_LogDirectoryLabel = null;
			}
			if(_mruMaxSize != null) {
				_mruMaxSize.Dispose();
				_mruMaxSize = null;
			}
			if(_MRUMaxSizeLabel != null) {
				_MRUMaxSizeLabel.Dispose();
				_MRUMaxSizeLabel = null;
			}
			if(_mruStartMenuSize != null) {
				_mruStartMenuSize.Dispose();
				_mruStartMenuSize = null;
			}
			if(_MRUStartMenuSizeLabel != null) {
				_MRUStartMenuSizeLabel.Dispose();
				_MRUStartMenuSizeLabel = null;
			}
			if(_networkMenu != null) {
				_networkMenu.Dispose();
				_networkMenu = null;
			}
			if(_nonAsciiCharacterFont != null) {
				_nonAsciiCharacterFont.Dispose();
				_nonAsciiCharacterFont = null;
			}
			if(_NonAsciiCharacterFontLabel != null) {
				_NonAsciiCharacterFontLabel.Dispose();
				_NonAsciiCharacterFontLabel = null;
			}
			if(_okButton != null) {
				_okButton.Dispose();
				_okButton = null;
			}
			if(_privateKeyRetainCountBox != null) {
				_privateKeyRetainCountBox.Dispose();
				_privateKeyRetainCountBox = null;
			}
			if(_PrivateKeyRetainCountLabel != null) {
				_PrivateKeyRetainCountLabel.Dispose();
				_PrivateKeyRetainCountLabel = null;
			}
			// This disposes whichever editor the outlet currently holds, which after loading is
			// the replacement view rather than the nib placeholder.
			if(_renderProfileEditor != null) {
				_renderProfileEditor.Dispose();
				_renderProfileEditor = null;
			}
			if(_saveSessionBox != null) {
				_saveSessionBox.Dispose();
				_saveSessionBox = null;
			}
			if(_showKnownHostMessageBox != null) {
				_showKnownHostMessageBox.Dispose();
				_showKnownHostMessageBox = null;
			}
			if(_socksAccountBox != null) {
				_socksAccountBox.Dispose();
				_socksAccountBox = null;
			}
			if(_SocksAccountLabel != null) {
				_SocksAccountLabel.Dispose();
				_SocksAccountLabel = null;
			}
			if(_socksNANetworkBox != null) {
				_socksNANetworkBox.Dispose();
				_socksNANetworkBox = null;
			}
			if(_SocksNANetworkLabel != null) {
				_SocksNANetworkLabel.Dispose();
				_SocksNANetworkLabel = null;
			}
			if(_socksPasswordBox != null) {
				_socksPasswordBox.Dispose();
				_socksPasswordBox = null;
			}
			if(_SocksPasswordLabel != null) {
				_SocksPasswordLabel.Dispose();
				_SocksPasswordLabel = null;
			}
			if(_socksPortBox != null) {
				_socksPortBox.Dispose();
				_socksPortBox = null;
			}
			if(_SocksPortLabel != null) {
				_SocksPortLabel.Dispose();
				_SocksPortLabel = null;
			}
			if(_socksServerBox != null) {
				_socksServerBox.Dispose();
				_socksServerBox = null;
			}
			if(_SocksServerLabel != null) {
				_SocksServerLabel.Dispose();
				_SocksServerLabel = null;
			}
			if(_sshMenu != null) {
				_sshMenu.Dispose();
				_sshMenu = null;
			}
			if(_terminalMenu != null) {
				_terminalMenu.Dispose();
				_terminalMenu = null;
			}
			if(_TimeToDisplayConnectionDelayWarningLabel != null) {
				_TimeToDisplayConnectionDelayWarningLabel.Dispose();
				_TimeToDisplayConnectionDelayWarningLabel = null;
			}
			if(_timeToShowConnectionDelayBox != null) {
				_timeToShowConnectionDelayBox.Dispose();
				_timeToShowConnectionDelayBox = null;
			}
			if(_useAppModeEffectBox != null) {
				_useAppModeEffectBox.Dispose();
				_useAppModeEffectBox = null;
			}
			if(_useSocksBox != null) {
				_useSocksBox.Dispose();
				_useSocksBox = null;
			}
			if(_Version != null) {
				_Version.Dispose();
				_Version = null;
			}
			if(_versionLabel != null) {
				_versionLabel.Dispose();
				_versionLabel = null;
			}
			if(_WebSite != null) {
				_WebSite.Dispose();
				_WebSite = null;
			}
			if(_WebSiteValue != null) {
				_WebSiteValue.Dispose();
				_WebSiteValue = null;
			}
			if(_wheelAmountBox != null) {
				_wheelAmountBox.Dispose();
				_wheelAmountBox = null;
			}
			if(_wheelAmountLabel != null) {
				_wheelAmountLabel.Dispose();
				_wheelAmountLabel = null;
			}
		}
	}

}
