/*
 * Builds and runs a modeless launcher panel placed above a main window's start button. It offers a
 * new SSH connection, recent-connection entries, preferences, feedback, license entry and news
 * lines. On waking from the nib it installs a global left-click monitor and calls Construct, which
 * grows the panel by the number of history entries, adds one panel per entry and fills the license
 * and news areas from stored preferences. Action handlers close the menu through TerminateModal
 * before reopening an existing dialog or creating a new one. Sessions from a dialog or from
 * history go through OpenNewSession, which creates a disconnected session, applies its render
 * profile and connects it.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Travis.IO;
using Selvotia.Core;
using Selvotia.Protocols;
using Selvotia.TerminalEmulator;
using Selvotia.OSX;

using Foundation;
using AppKit;
using CoreGraphics;

namespace Selvotia {
	[Register("StartMenu")]
	public class StartMenu : SelvotiaDialog {
		[Outlet]
		SelvotiaButton _newSSHConnection { get; set; }
		[Outlet]
		SelvotiaButton _openPreferenceDialogButton { get; set; }
		[Outlet]
		SelvotiaButton _feedbackButton { get; set; }
		[Outlet]
		NSTextField _historyLabel { get; set; }
		[Outlet]
		SelvotiaButton _licenseButton { get; set; }
		[Outlet]
		NSTextField _infoLabel { get; set; }
		[Outlet]
		NSButton _moreHistoryButton { get; set; }
		[Outlet]
		NSTextField _newConnectionLabel { get; set; }
		[Outlet]
		NSBox _newsBox { get; set; }
		[Outlet]
		NSTextField _newsLabel1 { get; set; }
		[Outlet]
		NSTextField _newsLabel2 { get; set; }
		[Outlet]
		NSTextField _newsLabel3 { get; set; }

		/// <summary>
		/// Main window whose frame positions the menu and whose command object creates and connects
		/// sessions; set in Construct.
		/// </summary>
		private MainWindow _window;
		/// <summary>
		/// Token from the global mouse monitor; TerminateModal passes it to RemoveMonitor.
		/// </summary>
		private NSObject _mouseDownEventKey;

		private const int MRU_COUNT_PER_PAGE = 4;
		/// <summary>
		/// Compartment of the session last connected from this menu; TerminateModal gives its
		/// terminal focus when it is non-null.
		/// </summary>
		private Compartment _toGiveFocus;

		/// <summary>
		/// Static reference to the most recently constructed menu, assigned in Construct.
		/// </summary>
		public static StartMenu instance;

		public StartMenu(IntPtr handle)
			: base(handle)
		{
			// Only this constructor sets the modeless style; the coder constructor keeps the base
			// default.
			_dialogStyle = Style.Modeless;
		}

		[Export("initWithCoder:")]
		public StartMenu(NSCoder coder)
			: base(coder)
		{
		}

		public override void AwakeFromNib() {
			base.AwakeFromNib();
			// AppKit global monitors receive only events sent to other applications, so a left
			// click outside this app closes the menu.
			_mouseDownEventKey = NSEvent.AddGlobalMonitorForEventsMatchingMask(NSEventMask.LeftMouseDown, (e) =>
			{
				TerminateModal();
			});
			// Construct reads this window's frame and start button, so a last activated main
			// window must exist when the nib wakes.
			Construct(MainWindow.LastActivatedWindow);
			ApplyText();
		}
		private void ApplyText() {
			_newConnectionLabel.StringValue = SR.StartMenu_NewConnection;
			_historyLabel.StringValue = SR.StartMenu_ConnectionFromHistory;
			_moreHistoryButton.Title = SR.StartMenu_MoreHistory;
			_infoLabel.StringValue = SR.StartMenu_Information;
		}
		public void Construct(MainWindow window) {
			_window = window;
			instance = this;

			_newSSHConnection.SetTitle("SSH", "ssh_icon");
			_newSSHConnection.UseRoundedRectBorder = true;
			_openPreferenceDialogButton.SetTitle(SR.StartMenu_PreferenceDialog, "config");
			_openPreferenceDialogButton.Layout = SelvotiaButton.LayoutT.ImageIsTop;
			_openPreferenceDialogButton.UseSmallText = true;
			_openPreferenceDialogButton.UseRoundedRectBorder = true;
			_feedbackButton.SetTitle(SR.StartMenu_Feedback, "mail");
			_feedbackButton.Layout = SelvotiaButton.LayoutT.ImageIsTop;
			_feedbackButton.UseSmallText = true;
			_feedbackButton.UseRoundedRectBorder = true;
			
			_newSSHConnection.Activated += (sender, args) => {
				OpenNewConnectionDialog(ConnectionMethod.SSH2);
			};
			_feedbackButton.Activated += (sender, args) => {
				OpenFeedbackDialog();
			};
			_openPreferenceDialogButton.Activated += OnOpenPreferenceEditorButton;
			MRUList mru = SelvotiaRoot.Preferences.MRU;
			//下方サイズ調整
			float history_item_height = 40;
			// Each history entry adds 40 points, e.g. StartMenuSize 3 gives extend 120, and every
			// view below the history area is passed 120 to MoveBottom.
			float extend = history_item_height * mru.StartMenuSize;
			foreach(NSView v in new NSView[]{_moreHistoryButton, _infoLabel, _feedbackButton, _openPreferenceDialogButton, _licenseButton, _newsBox }) {
				OSXUtil.MoveBottom(v, extend);
			}
			CGSize size = this.ContentView.Bounds.Size;
			// The panel's top sits 2 points above the start button in screen coordinates;
			// subtracting the grown height places the origin so the panel extends downward from
			// there.
			CGPoint origin = new CGPoint(window.Frame.Location.X, window.Frame.Location.Y + window.StartButton.Frame.Location.Y + 2 - size.Height - extend);
			CGSize new_size = new CGSize(size.Width, size.Height + extend);
			SetContentSize(new_size);
			SetFrame(new CGRect(origin, new_size), true);

			//mruボタン
			float y = (float)_historyLabel.Frame.Y - history_item_height;
			// Panels stack downward from the history label: with the label at y 300 and three
			// entries, they sit at 260, 220 and 180.
			for(int i = 0; i < mru.StartMenuSize; i++) {
				MRUItemPanel mrupanel = new MRUItemPanel();
				CGRect rect = new CGRect(8, y, 312, history_item_height);
				mrupanel.SetFrameOrigin(rect.Location);
				mrupanel.SetFrameSize(rect.Size);
				mrupanel.MRUOpenEvent = CreateMRUEventHandler(i);
				// FindOrNull may return null when the history holds fewer entries than
				// StartMenuSize, and AdjustCaption receives that null.
				mrupanel.AdjustCaption(i, mru.FindOrNull(i));
				y -= history_item_height;
				ContentView.AddSubview(mrupanel);
			}
			//情報欄
			if(SelvotiaRoot.Preferences.UserInfo.IsAnonymous) {
				_licenseButton.SetTitle(SR.StartMenu_Trial, "person");
			}
			else {
				_licenseButton.SetTitle(FormatUserIDLabelContent(), "person");
			}
			_licenseButton.UseRoundedRectBorder = true;
			_licenseButton.UseSmallText = true;
			//お知らせ欄
			_moreHistoryButton.Activated += OnOpenMRUWindow;
			_licenseButton.Activated += OnInputLicenseButton;
			// A new version is announced only when the server answered and the build's version
			// date compares lower than the latest date reported.
			bool has_new_version = SelvotiaRoot.Preferences.UserInfo.ServerResponseOK && GConst.VersionDate.CompareTo(SelvotiaRoot.Preferences.UserInfo.LatestVersionDate) < 0;
			// With a new version, label 1 shows the download link and news items 0 and 1 go to
			// labels 2 and 3; otherwise items 0, 1 and 2 fill labels 1 to 3.
			int newsstart = 0;
			if(has_new_version)
				_newsLabel1.AttributedStringValue = CreateNewVersionContent();
			else
				FormatNews(newsstart++, _newsLabel1);
			FormatNews(newsstart++, _newsLabel2);
			FormatNews(newsstart++, _newsLabel3);
			this.ContentView.NeedsLayout = true;
		}

		private void OpenNewConnectionDialog(ConnectionMethod method) {
			TerminateModal();
			OpenNewConnectionDialog(method, null);
		}
		private void OpenNewConnectionDialog(ConnectionMethod method, SSHLoginParameter login) {
			TerminateModal();
			if(!SelvotiaDialog.TryReOpen(NewConnectionDialog.instance, _window)) {
				NewConnectionDialog dlg = new NewConnectionDialogController().Window;
				dlg.ConnectAction = () => {
					if(login != null)
						dlg.FillExistingLoginParameter(login, null);
					if(dlg.ResultConnectionParameter != null)
						OpenNewSession(dlg.ResultConnectionParameter, dlg.ResultRenderProfile, dlg.ResultTerminalSettings, false);
				};
				dlg.ShowDialog();
			}
		}
		private void OpenFeedbackDialog() {
			TerminateModal();
			if(!SelvotiaDialog.TryReOpen(SendFeedbackDialog.instance, _window)) {
				SendFeedbackDialog dlg = new SendFeedbackDialogController().Window;
				dlg.ShowDialog();
			}
		}
		public override void KeyDown(NSEvent theEvent) {
			base.KeyDown(theEvent);
			// Key code 53 closes the menu after the base class has handled the key.
			if(theEvent.KeyCode == 53) {
				TerminateModal();
			}
		}
		public override bool AcceptsFirstResponder() {
			return true;
		}

		//ハンドラ群
		private EventHandler CreateMRUEventHandler(int index) {
			// The entry is looked up by index when clicked, not when built, so the handler sees
			// the history as it is at click time and does nothing if that slot is empty.
			return (sender, args) => {
				try {
					MRUItem mi = SelvotiaRoot.Preferences.MRU.FindOrNull(index);
					if(mi == null)
						return;
					TerminateModal();
					RenderProfile rp = null;
					try {
						rp = RenderingResource.CreateRenderProfile(mi.GetRenderProfileJSON());
					}
					catch(Exception) {
						rp = GEnv.DefaultRenderProfile;
					}
					OpenNewSession(mi.connectionParameter, rp, mi.terminalSettings, true);
				}
				catch(Exception ex) {
					RuntimeUtil.ReportException(ex);
				}
			};
		}
		private void OpenNewSession(ConnectionParameter tp, RenderProfile rp, TerminalSettings settings, bool from_mru) {
			//OpenNewSessionと相当部分を実装
			TerminalSession ses = _window.Command.CreateDisconnectedSession(tp, rp, settings, _window.CompartmentPointerForNewConnection());
			if(ses != null) {
				// The password or passphrase check runs only for SSH parameters opened from
				// history; if it fails, the session is left unconnected.
				if(tp is SSHLoginParameter && from_mru && !GEnv.GlobalCommands.CheckPasswordOrPassphrase(_window, ses)) {
					return;
				}
				ses.SetRenderProfile(rp);
				Compartment c = _window.FindCompartment(ses.CurrentCompartmentPtr);
				c.Terminal.ApplyRenderProfile(ses.RenderProfile);
				_window.Command.ConnectSession(ses);
				_toGiveFocus = c;
			}
		}
		private void OnOpenPreferenceEditorButton(object sender, EventArgs args) {
			TerminateModal();
			if(!SelvotiaDialog.TryReOpen(PreferenceEditor.instance, _window)) {
				_window.Command.OpenPreferenceEditor();
			}
		}
		private void OnInputLicenseButton(object sender, EventArgs args) {
			TerminateModal();
			new RegisterLicenseDialogController().Window.ShowDialog();
		}
		private void OnOpenMRUWindow(object sender, EventArgs args) {
			TerminateModal();
			if(!SelvotiaDialog.TryReOpen(MRUWindow.instance, _window)) {
				new MRUWindowController().Window.ShowDialog();
			}
		}
		/// <summary>
		/// The base close runs first; the monitor is then removed so outside clicks stop reaching
		/// this menu, and focus moves to the last connected compartment.
		/// </summary>
		public override void TerminateModal() {
			base.TerminateModal();
			NSEvent.RemoveMonitor(_mouseDownEventKey);
			if(_toGiveFocus != null)
				_toGiveFocus.Terminal.ManualFocus();
		}
		/// <summary>
		/// Gives the user ID, then a newline and the user name in parentheses once the server has
		/// answered; an anonymous user yields an empty string.
		/// </summary>
		private string FormatUserIDLabelContent() {
			StringBuilder b = new StringBuilder();
			UserInfoPreference info = SelvotiaRoot.Preferences.UserInfo;
			if(!info.IsAnonymous) {
				b.Append(info.ID);
				if(info.ServerResponseOK) {
					b.Append("\n(").Append(info.UserName).Append(")");
				}
			}
			return b.ToString();
		}
		/// <summary>
		/// Anonymous users get an empty string; otherwise the expiry date after its label, or the
		/// connecting text while the server has not answered.
		/// </summary>
		private string FormatLicenseInfoContent() {
			StringBuilder b = new StringBuilder();
			UserInfoPreference info = SelvotiaRoot.Preferences.UserInfo;
			if(!info.IsAnonymous) {
				if(info.ServerResponseOK) {
					b.Append(SR.StartMenu_ExpireDate).Append(info.LicenseExpireDate);
				}
				else {
					b.Append(SR.StartMenu_Connecting);
				}
			}
			return b.ToString();
		}
		/// <summary>
		/// Reads the news item at index; a missing array or item leaves the label with an empty
		/// string.
		/// </summary>
		private void FormatNews(int index, NSTextField label) {
			String line = String.Empty;
			NSMutableAttributedString mutable_attr = null;
			JSONArray information = SelvotiaRoot.Preferences.UserInfo.News;
			if(information != null) {
				JSONObject jo = information.optJSONObject(index);
				if(jo != null) {
					string date = jo.optString("date", string.Empty);
					string body = jo.optString("body", string.Empty);
					string href = jo.optString("href", string.Empty);
					line = date + " " + body;
					if(!String.IsNullOrEmpty(href)) {
						//ハイパーリンク化
						mutable_attr = new NSMutableAttributedString(line);
						NSMutableDictionary attr = NSMutableDictionary.FromObjectsAndKeys(new NSObject[] { new NSString(href), NSColor.Blue }, new NSObject[] { NSStringAttributeKey.Link, NSStringAttributeKey.ForegroundColor });
						// The link covers only the body, skipping the date and the space: a
						// 10-character date and 20-character body give range start 11, length 20.
						mutable_attr.SetAttributes(attr, new NSRange(date.Length + 1, body.Length ));
					}
				}
			}
			if(mutable_attr != null) {
				label.AttributedStringValue = mutable_attr;
			}
			else {
				label.StringValue = line;
			}
		}
		private const string DOWNLOAD_PLACE = "https://downloads.example/";
		/// <summary>
		/// The whole localized body becomes a blue link to the download place plus the file name;
		/// the date read here is not placed in the text.
		/// </summary>
		private NSMutableAttributedString CreateNewVersionContent() {
			string date = SelvotiaRoot.Preferences.UserInfo.LatestVersionDate;
			string body = SR.StartMenu_NewVersionAvailable;
			string uri = DOWNLOAD_PLACE + LatestMSIFile();
			NSMutableAttributedString result = new NSMutableAttributedString(body);
			NSMutableDictionary attr = NSMutableDictionary.FromObjectsAndKeys(new NSObject[] { new NSString(uri), NSColor.Blue }, new NSObject[] { NSStringAttributeKey.Link, NSStringAttributeKey.ForegroundColor });
			result.SetAttributes(attr, new NSRange(0, body.Length));
			return result;
		}
		/// <summary>
		/// The target path arrives as object and is cast to string; any failure, including a bad
		/// cast or network error, is shown as a message box.
		/// </summary>
		private void AsyncDownloadNewMSI(object filename_) {
			try {
				HttpWebRequest req = CreateHttpRequest(DOWNLOAD_PLACE + LatestMSIFile());
				using(WebResponse res = req.GetResponse())
				using(Stream reader = res.GetResponseStream())
				using(FileStream writer = new FileStream((String)filename_, FileMode.Create, FileAccess.Write)) {
					// Copies in 1 MB chunks until Read returns 0, writing only the bytes actually
					// read.
					byte[] buff = new byte[1024 * 1024];
					int r = 0;
					do {
						r = reader.Read(buff, 0, buff.Length);
						if(r > 0)
							writer.Write(buff, 0, r);
					}
					while(r > 0);
					writer.Close();
				}
				GEnv.Platform.MessageBox.ShowInformationMessageBox(SR.StartMenu_DownloadOK);
			}
			catch(Exception ex) {
				GEnv.Platform.MessageBox.ShowInformationMessageBox(ex.Message);
			}
		}
		private static HttpWebRequest CreateHttpRequest(string uri) {
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(uri);
			req.Method = "GET";
			// Redirects are not followed, and the 15000 ms timeout is 15 seconds.
			req.AllowAutoRedirect = false;
			req.ProtocolVersion = HttpVersion.Version11;
			req.KeepAlive = true;
			req.Timeout = 15000;
			req.Accept = "*";
			return req;
		}
		public static string LatestMSIFile() {
			return "selvotia_osx.dmg";
		}

		/// <summary>
		/// Disposes each outlet that is set and clears the property, leaving every outlet null.
		/// </summary>
		private void ReleaseDesignerOutlets() {
			if(_newSSHConnection != null) {
				_newSSHConnection.Dispose();
				_newSSHConnection = null;
			}
			if(_openPreferenceDialogButton != null) {
				_openPreferenceDialogButton.Dispose();
				_openPreferenceDialogButton = null;
			}
			if(_feedbackButton != null) {
				_feedbackButton.Dispose();
				_feedbackButton = null;
			}
			if(_historyLabel != null) {
				_historyLabel.Dispose();
				_historyLabel = null;
			}
			if(_licenseButton != null) {
				_licenseButton.Dispose();
				_licenseButton = null;
			}
			if(_infoLabel != null) {
				_infoLabel.Dispose();
				_infoLabel = null;
			}
			if(_moreHistoryButton != null) {
				_moreHistoryButton.Dispose();
				_moreHistoryButton = null;
			}
			if(_newConnectionLabel != null) {
				_newConnectionLabel.Dispose();
				_newConnectionLabel = null;
			}
			if(_newsBox != null) {
				_newsBox.Dispose();
				_newsBox = null;
			}
			if(_newsLabel1 != null) {
				_newsLabel1.Dispose();
				_newsLabel1 = null;
			}
			if(_newsLabel2 != null) {
				_newsLabel2.Dispose();
				_newsLabel2 = null;
			}
			if(_newsLabel3 != null) {
				_newsLabel3.Dispose();
				_newsLabel3 = null;
			}
		}
	}
}
