/*
 * Carries out window-level session operations: building a session in a compartment's terminal
 * view, asking for connection details, and starting SSH, Telnet, serial or hopped SSH connections.
 * It also switches, closes, disconnects, configures and pastes into sessions. A new connection
 * usually runs CreateDisconnectedSession and then ConnectSession, which sizes the terminal
 * document, records the start time the opening effect measures from, and dispatches to
 * SingleConnect or HoppingConnect. SSH and Telnet finish in the AsyncConnectResult callbacks,
 * which call InternalStart at the next idle moment. Many public entry points catch exceptions,
 * pass them to CrashReport and return null or false.
 */
using System;
using System.Collections.Generic;
using Selvotia.Protocols;
using Selvotia.Core;
using System.IO;

using Selvotia.TerminalEmulator;

namespace Selvotia.Application {
	public class WindowCommand {
		private ISelvotiaMainWindow _window;
		public WindowCommand(ISelvotiaMainWindow w) {
			_window = w;
		}
		/// <summary>
		/// Creates and registers a session in the compartment at loc, above whatever was shown
		/// there. It returns null after reporting if anything throws, so callers must check for
		/// null.
		/// </summary>
		public TerminalSession CreateDisconnectedSession(ConnectionParameter tp, RenderProfile renderProfile, TerminalSettings settings, CompartmentPointer loc) {
			try {
				ISelvotiaCompartment cp0 = _window.FindCompartment(loc);
				TerminalSession old = cp0.Terminal.DetachSession();

				// The destination becomes the caption only when no caption is set and the
				// connection does not go through a hop server.
				if (string.IsNullOrEmpty(settings.Caption) && string.IsNullOrEmpty(tp.HopServer)) {
					settings.Caption = tp.Destination;
				}

				TerminalSession newsession = new TerminalSession(tp, settings);
				newsession.UserCompartmentPtr = loc;
				newsession.CurrentCompartmentPtr = loc;
				// The new session takes the detached session's Z-order plus one, putting it on
				// top: 3 gives 4, and an empty compartment gives 0.
				newsession.ZOrder = old == null ? 0 : old.ZOrder + 1;
				newsession.InternalAttachView(cp0.Terminal);
				newsession.OpenCloseEffect = TerminalSessionOpenCloseEffect.Create(newsession, renderProfile);
				newsession.SetRenderProfile(renderProfile);

				// Shell assist is switched off in the given settings when the connection parameter
				// says it cannot be configured.
				if (tp.ShellAssistConfigurable == false) {
					settings.EnableShellAssist = false;
				}

				GEnv.SessionManager.AddSession(newsession);

				_window.ResetCurrentCompartmentPointers();
				_window.RefreshTab();

				return newsession;
			}
			catch (Exception ex) {
				GEnv.Platform.OS.CrashReport(ex, String.Empty);
				return null;
			}
		}

		/// <summary>
		/// Shows the new-connection dialog for the given method. Both the dialog's own connect
		/// action and an OK close go through the private overload, so either way the session is
		/// created and connected the same way.
		/// </summary>
		public bool OpenNewSessionWithDialog(ConnectionMethod method) {
			const bool ok = true; //DialogResult.OK
			try {
				//ユーザに接続情報を聞いて TerminalSession を作成し、接続を開始する
				INewConnectionDialog dlg = GEnv.Platform.DialogFactory.CreateNewConnectionDialog(_window, method);
				((NewConnectionDialog)dlg).ConnectAction = delegate() { OpenNewSessionWithDialog(dlg, ok); };
				return OpenNewSessionWithDialog(dlg, dlg.ShowDialog());
			}
			catch (Exception ex) {
				GEnv.Platform.OS.CrashReport(ex, String.Empty);
				return false;
			}
		}
		private bool OpenNewSessionWithDialog(INewConnectionDialog dlg, bool? dialogResult) {
			const bool ok = true; //DialogResult.OK
			try {
				// Only an OK result that carries a connection parameter proceeds. A cancel, a null
				// result or a missing parameter returns false.
				if (dialogResult == ok && dialogResult.HasValue && dlg.ResultConnectionParameter != null) {
					ConnectionParameter tp = dlg.ResultConnectionParameter;
					RenderProfile rp = dlg.ResultRenderProfile;
					// The session goes to the compartment the window chooses for new connections.
					// The profile is applied to both the session and that compartment's terminal
					// before connecting.
					TerminalSession newsession = CreateDisconnectedSession(tp, rp, dlg.ResultTerminalSettings, _window.CompartmentPointerForNewConnection());
					if (newsession != null) {
						newsession.SetRenderProfile(rp);
						ISelvotiaCompartment cp = _window.FindCompartment(newsession.CurrentCompartmentPtr);
						cp.Terminal.ApplyRenderProfile(rp);
						this.ConnectSession(newsession);
						return true;
					}
				}
				return false;
			}
			catch (Exception ex) {
				GEnv.Platform.OS.CrashReport(ex, String.Empty);
				return false;
			}
		}
		/// <summary>
		/// Creates a session from known parameters and connects it. For SSH without a usable
		/// password or passphrase, it returns after the session is created and registered, leaving
		/// it unconnected.
		/// </summary>
		public void CreateSessionAndConnect(ConnectionParameter tp, RenderProfile rp, TerminalSettings settings) {
			try {
				TerminalSession newsession = CreateDisconnectedSession(tp, rp, settings, _window.CompartmentPointerForNewConnection());
                
				if (newsession != null) {
					// パスワードが設定されていない場合
					if (tp is SSHLoginParameter && !GEnv.GlobalCommands.CheckPasswordOrPassphrase(_window, newsession)) {
						return;
					}

					newsession.SetRenderProfile(rp);
					ISelvotiaCompartment cp = _window.FindCompartment(newsession.CurrentCompartmentPtr);
					cp.Terminal.ApplyRenderProfile(newsession.RenderProfile);
					this.ConnectSession(newsession);
				}
			}
			catch (Exception ex) {
				GEnv.Platform.OS.CrashReport(ex, String.Empty);
			}
		}
		/// <summary>
		/// Runs connect_action according to the parameter type. Non-SSH connects at once and
		/// returns true. SSH after a failed attempt reopens a pre-filled SSH2 dialog, and returns
		/// false. That dialog's connect action stores the new parameter and profile before
		/// connecting. Otherwise, SSH connects only if the password check passes.
		/// </summary>
		public bool VerifyConnectionParameter(TerminalSession session, VoidVoidDelegate connect_action) {
			if (session.ConnectionParameter is SSHLoginParameter) {
				if (session.StatusInfo.LastConnectionIsFailed) {
					INewConnectionDialog dlg = GEnv.Platform.DialogFactory.CreateNewConnectionDialog(this._window, ConnectionMethod.SSH2);
					dlg.FillExistingLoginParameter(((SSHLoginParameter)session.ConnectionParameter), session.RenderProfile);
					((NewConnectionDialog)dlg).ConnectAction = delegate() {
						session.SetConnectionParameter(dlg.ResultConnectionParameter);
						session.SetRenderProfile(dlg.ResultRenderProfile);
						connect_action();
					};
					dlg.ShowDialog();
				}
				else if (GEnv.GlobalCommands.CheckPasswordOrPassphrase(this._window, session)) {
					connect_action();
					return true;
				}
				return false;
			}
			else {
				connect_action();
				return true;
			}
		}

		/// <summary>
		/// Brings the session to the front of its compartment. If it is not already shown, the
		/// current session is detached and this one gets the next Z-order, is attached and becomes
		/// the focused compartment. The profile and keyboard focus are applied in both cases.
		/// </summary>
		public void ActivateSession(TerminalSession session) {
			ISelvotiaCompartment cp = _window.FindCompartment(session.CurrentCompartmentPtr);
			TerminalSession current = cp.Terminal.CurrentSession;
			if (current != session) {
				TerminalSession old = cp.Terminal.DetachSession();
				session.ZOrder = old == null ? 0 : old.ZOrder + 1;

				session.InternalAttachView(cp.Terminal);
				_window.ResetCurrentCompartmentPointers();

				_window.RefreshTab();

				_window.FocusedCompartmentPointer = session.CurrentCompartmentPtr;
			}
			cp.Terminal.ApplyRenderProfile(session.RenderProfile);
			cp.Terminal.ManualFocus();
		}

		public void ConnectSession(TerminalSession session) {
			try {
				// The dump path is consumed by the first session that connects. After its writer
				// is opened the option is cleared, so later sessions get no dump.
				if (!string.IsNullOrEmpty(SelvotiaRuntimeOpts.TRANSIENT_DOCUMENT_DUMP_PATH) && session.TransientDocumentList.DumpStream == null) {
					session.TransientDocumentList.DumpStream = new StreamWriter(SelvotiaRuntimeOpts.TRANSIENT_DOCUMENT_DUMP_PATH);
					SelvotiaRuntimeOpts.TRANSIENT_DOCUMENT_DUMP_PATH = null;
				}

				RenderProfile renderProfile = session.RenderProfile;

				ISelvotiaCompartment cp = _window.FindCompartment(session.CurrentCompartmentPtr);
				double height = cp.Terminal.ActualHeight;
				// When shell assist needs room, one character row plus 6 is taken off the height:
				// 600 with a pitch height of 16 leaves 578.
				if (session.ShellAssistSpaceRequired(height)) {
					height -= renderProfile.Pitch.Height + 6;
				}

				// This size is also handed to the connect methods, which set it on the SSH or
				// Telnet parameter, so the document and the login request agree.
				SizeI terminalSize = renderProfile.CalcTerminalSize((int)cp.Terminal.ActualWidth, (int)height);
				TerminalDocument tdoc = session.Terminal.GetDocument();
				tdoc.Resize(terminalSize.Width, terminalSize.Height); //先にサイズを設定しておく
				renderProfile.InitialTerminalSize = terminalSize;

				renderProfile.FontBitmap.Load();

				//At First "StartConnecting" sequence
				session.StatusInfo.MarkConnectionStartTime(GEnv.Platform.OS.RenderingNow, session.OpenCloseEffect.OpeningEffectTimeSec);
				// The start time recorded above is the base the opening effects measure elapsed
				// time from. The effect is then told the connection has started.
				session.OpenCloseEffect.OnConnectionStart();

				// A non-empty hop server routes the connection through HoppingConnect, and
				// everything else goes through SingleConnect.
				if (!string.IsNullOrEmpty(session.ConnectionParameter.HopServer)) {
					HoppingConnect(session, cp, terminalSize);
				}
				else {
					SingleConnect(session, cp, terminalSize);
				}
			}
			catch (Exception ex) {
				GEnv.Platform.OS.CrashReport(ex, String.Empty);
			}
		}
		/// <summary>
		/// SSH and Telnet connect asynchronously and finish in AsyncConnectResult. Any other
		/// parameter is treated as serial and opened at once. LastConnector keeps the connector on
		/// the session.
		/// </summary>
		private void SingleConnect(TerminalSession session, ISelvotiaCompartment cp, SizeI initial_size) {
			SSHLoginParameter sshParam = session.ConnectionParameter as SSHLoginParameter;
			TelnetLoginParameter tParam = session.ConnectionParameter as TelnetLoginParameter;
			if (sshParam != null) {
				sshParam.SetTerminalSize(initial_size.Width, initial_size.Height);
				SSHConnector con = new SSHConnector(sshParam, null);
				session.LastConnector = con;
				con.AsyncConnect(new AsyncConnectResult(sshParam, session, cp, this._window), sshParam);
			}
			else if (tParam != null) {
				tParam.SetTerminalSize(initial_size.Width, initial_size.Height);
				TelnetConnector con = new TelnetConnector(tParam);
				session.LastConnector = con;
				con.AsyncConnect(new AsyncConnectResult(tParam, session, cp, this._window), tParam);
			}
			else {
				SerialConnectionParam serialParam = session.ConnectionParameter as SerialConnectionParam;
				ITerminalConnection con = GEnv.Platform.CreateNewSerialConnection(this._window, serialParam, (SerialTerminalSettings)session.TerminalSettings);
				// A null connection from the platform counts as a failed start: the status records
				// the failure and the effect runs its failure handling.
				if (con != null) {
					session.InternalStart(con, GEnv.Platform.OS.RenderingNow);
					cp.Terminal.ManualFocus();
				} else {
					session.StatusInfo.FailConnectionStarted(GEnv.Platform.OS.RenderingNow);
					session.OpenCloseEffect.OnConnectionFail();
				}
			}
		}
		/// <summary>
		/// Connects through an SSH hop. The hop's parameters come from the most-recently-used entry
		/// whose destination matches the hop server name, and the session's own parameter is the
		/// final destination. If either is missing, a warning is shown and the method returns.
		/// </summary>
		private void HoppingConnect(TerminalSession session, ISelvotiaCompartment cp, SizeI initial_size) {
			string hopServer = session.ConnectionParameter.HopServer;
			SSHLoginParameter firstParam = GEnv.Platform.Preferences.MRU.FindByDestination(hopServer).connectionParameter as SSHLoginParameter;
			SSHLoginParameter secondParam = session.ConnectionParameter as SSHLoginParameter;
			if (firstParam == null) {
				GEnv.Platform.MessageBox.ShowWarningMessageBox(_window, "SSH Hop Settings is null");
				return;
			}
			if (secondParam == null) {
				GEnv.Platform.MessageBox.ShowWarningMessageBox(_window, "SSH Destination Settings is null");
				return;
			}

			firstParam.SetTerminalSize(initial_size.Width, initial_size.Height);

			// hopエージェント認証ではtrue
			if (secondParam.AuthenticationType == Granados.AuthenticationType.PublicKey) {
				// エージェント転送用のエージェント
				firstParam.AgentForward = new Granados.SimpleAgentForward(
					Granados.SSH2.SSH2UserAuthKey.FromFile(Granados.PlatformSpecific.OpenPrivateKeyFile(secondParam.IdentityFileName), secondParam.PasswordOrPassphrase)
				);
			}

			// When the destination uses public-key authentication, its key file and passphrase
			// feed an agent forwarder on the hop parameter above. Only the hop is connected here,
			// with a host-key verifier, and the callback carries the destination parameter for the
			// follow-up.
			SSHConnector con = new SSHConnector(firstParam, new Selvotia.TerminalEmulator.HostKeyVerifier());
			session.LastConnector = con;
			con.AsyncConnect(new AsyncConnectResultForHopping(firstParam, secondParam, session, cp, this._window), firstParam);
		}

		/// <summary>
		/// Wraps an already-open connection in a new session whose destination comes from the
		/// connection. It is sized without the shell-assist adjustment, recorded in the MRU list
		/// and started synchronously.
		/// </summary>
		public void CreateSessionWithNewConnection(ITerminalConnection con, RenderProfile rp, TerminalSettings settings) {
			try {
				TerminalSession newsession = CreateDisconnectedSession(con.Destination, rp, settings, _window.CompartmentPointerForNewConnection());
				if (newsession == null)
					return; //CreateDisconnectedSessionが報告済み
				//接続の開始
				ISelvotiaCompartment cp = _window.FindCompartment(newsession.CurrentCompartmentPtr);
				SizeI terminalSize = rp.CalcTerminalSize((int)cp.Terminal.ActualWidth, (int)cp.Terminal.ActualHeight);
				TerminalDocument tdoc = newsession.Terminal.GetDocument();
				tdoc.Resize(terminalSize.Width, terminalSize.Height); //先にサイズを設定しておく
				rp.InitialTerminalSize = terminalSize;
				rp.FontBitmap.Load();

				//At First "StartConnecting" sequence
				newsession.StatusInfo.MarkConnectionStartTime(GEnv.Platform.OS.RenderingNow, newsession.OpenCloseEffect.OpeningEffectTimeSec);
				newsession.OpenCloseEffect.OnConnectionStart();

				GEnv.Platform.Preferences.MRU.Update(con.Destination, newsession.RenderProfile.ToJSONString() ,settings);

				newsession.InternalStart(con, GEnv.Platform.OS.RenderingNow);
				cp.Terminal.ManualFocus();
			}
			catch (Exception ex) {
				GEnv.Platform.OS.CrashReport(ex, String.Empty);
			}
		}
		/// <summary>
		/// Removes a session. If it is the one shown in its compartment, the first other entry of
		/// that compartment's Z-order list is attached after cleanup; otherwise the view is left
		/// alone. The effect is disposed before the session is cleaned up.
		/// </summary>
		public void TerminateSession(TerminalSession session) {
			TerminalSession newSession = null;

			ISelvotiaCompartment cp = _window.FindCompartment(session.CurrentCompartmentPtr);
			TerminalSession current = cp.Terminal.CurrentSession;
			if (current == session) {
				List<ISession> L = GEnv.SessionManager.GetSessionListByZOrder(session.CurrentCompartmentPtr);
				L.Remove(session);
				if (L.Count > 0) {
					newSession = (TerminalSession)L[0];
				}
				cp.Terminal.DetachSession();
			}

			GEnv.SessionManager.RemoveSession(session);
			session.OpenCloseEffect.Dispose();
			session.Cleanup(String.Empty);

			if (newSession != null) {
				newSession.InternalAttachView(cp.Terminal);
				cp.Terminal.ManualFocus();
			}
			_window.RefreshTab();
		}

		/// <summary>
		/// Disconnects only sessions in the Running state. Sessions still connecting or already
		/// closed are left as they are.
		/// </summary>
		public void DisconnectAllSessionList() {
			try {
				List<ISession> L = GEnv.SessionManager.GetSessionListByTabOrder(_window.SelvotiaWindowNumber);
				foreach (TerminalSession t in L) {
					if (t.StatusInfo.currentStatus == SessionStatus.Running) {
						t.InternalDisconnect();
					}
				}
				_window.RefreshTab();
			}
			catch (Exception ex) {
				GEnv.Platform.OS.CrashReport(ex, String.Empty);
			}
		}
		/// <summary>
		/// Detaches, unregisters, disposes and cleans up each session of this window in tab order,
		/// refreshing the tab bar once at the end.
		/// </summary>
		public void TerminateAllSessionList() {
			try {
				List<ISession> L = GEnv.SessionManager.GetSessionListByTabOrder(_window.SelvotiaWindowNumber);
				foreach (TerminalSession t in L) {
					ISelvotiaCompartment cp = _window.FindCompartment(t.CurrentCompartmentPtr);
					cp.Terminal.DetachSession();
					GEnv.SessionManager.RemoveSession(t);
					t.OpenCloseEffect.Dispose();
					t.Cleanup(String.Empty);
				}
				_window.RefreshTab();
			}
			catch (Exception ex) {
				GEnv.Platform.OS.CrashReport(ex, String.Empty);
			}
		}

		public void OpenPreferenceEditor() {
			ISelvotiaPreferenceEditor dlg = GEnv.Platform.DialogFactory.CreatePreferenceEditor(_window);
			dlg.ShowDialog();
		}

		public void OpenIMEAlternativeWindow(IPlatformTerminalControl control) {
			TerminalSession session = control.CurrentSession;

			ISelvotiaIMEDialog dialog = GEnv.Platform.DialogFactory.CrateIMEAlternative(this._window, session);
			dialog.AdjustLocation(control);
			dialog.ShowModeless(this._window);
			dialog.Activate();
		}

		/// <summary>
		/// The dialog is shown at the next idle moment. On OK, the settings are imported, logging
		/// and the terminal are reset, and the MRU entry is updated.
		/// </summary>
		public void OpenTerminalSettingsDialog(TerminalSession session) {
			ISelvotiaTerminalSettingsDialog dlg = GEnv.Platform.DialogFactory.CreateTerminalSettingsEditor(_window, session);
			GEnv.Platform.OS.AtNextIdle(delegate() {
				const bool ok = true; //DialogResult.OK
				bool? dialogResult = dlg.ShowDialog();
				if (dialogResult == ok && dialogResult.HasValue) {
					session.TerminalSettings.Import(dlg.ResultTerminalSettings);
					session.Terminal.LogService.Reset(session.ConnectionParameter, dlg.ResultTerminalSettings); //ログのリセットは常時ONかつユーザーが手動でしか行えない
					session.Terminal.Reset();
					UpdateMRU(session);
					_window.RefreshTab();
				}
			});
		}

		/// <summary>
		/// Copies the session's current settings and profile into its MRU entry and schedules a
		/// save. A session with no matching entry is skipped.
		/// </summary>
		public void UpdateMRU(TerminalSession session) {
			MRUItem mru = GEnv.Platform.Preferences.MRU.FindFromConnectionParameter(session.ConnectionParameter);
			if (mru != null) {
				mru.terminalSettings = session.TerminalSettings;
				mru.RenderProfileSource = session.RenderProfile.ToJSONString();
				GEnv.Platform.Preferences.ReserveSavePreference();
			}
		}

		/// <summary>
		/// Text is sent only while the connection is open; otherwise the paste is dropped.
		/// </summary>
		public void Paste(TerminalSession session, String text) {
			if (session.TerminalConnection != null && !session.TerminalConnection.IsClosed) {
				session.TerminalUserInput.SendCharArray(FormatCharArray(text));
			}
		}

		/// <summary>
		/// Drops every carriage return and NUL, so "a\r\nb" becomes "a\nb".
		/// </summary>
		private static char[] FormatCharArray(string src) {
			List<char> dst = new List<char>();
			for (int i = 0; i < src.Length; i++) {
				char ch = src[i];
				if (ch == '\r' || ch == '\0') {
					continue; //until I implement support of new style newline of mac os, I think this is best way
				}
				dst.Add(ch);
			}
			return dst.ToArray();
		}

		/// <summary>
		/// Receives the outcome of an asynchronous SSH or Telnet connect for one session and its
		/// compartment.
		/// </summary>
		private class AsyncConnectResult : IInterruptableConnectorClient {
			protected ConnectionParameter _login;
			protected TerminalEmulator.TerminalSession _session;
			private ISelvotiaCompartment _cp;
			private ISelvotiaMainWindow _window;
			public AsyncConnectResult(ConnectionParameter login, TerminalEmulator.TerminalSession session, ISelvotiaCompartment cp, ISelvotiaMainWindow window) {
				_login = login;
				_session = session;
				_cp = cp;
				_window = window;
			}
			/// <summary>
			/// Marks the start as failed and runs the effect's failure handling. For
			/// password-authenticated SSH, the stored password for that destination and account is
			/// removed. The warning is shown at the next idle moment.
			/// </summary>
			public void ConnectionFailed(String message) {
				_session.StatusInfo.FailConnectionStarted(GEnv.Platform.OS.RenderingNow);
				_session.OpenCloseEffect.OnConnectionFail();

				// SSHの認証失敗はパスワードが間違っているなので、保存されているものを削除
				SSHLoginParameter ssh = _session.ConnectionParameter as SSHLoginParameter;
				if (ssh != null) {
					if (ssh.AuthenticationType == Granados.AuthenticationType.Password)
						GEnv.PasswordCollection.RemovePassword(ssh.Destination, ssh.Account);
				}

				GEnv.Platform.OS.AtNextIdle(delegate() {
					GEnv.Platform.MessageBox.ShowWarningMessageBox(_window, message);
				});
			}
			/// <summary>
			/// Defers the MRU update and InternalStart to the next idle moment, where exceptions
			/// are reported instead of propagating.
			/// </summary>
			public virtual void SuccessfullyExit(ITerminalConnection conn) {
				GEnv.Platform.OS.AtNextIdle(delegate() {
					try {
						//これは起動時に行う
						GEnv.Platform.Preferences.MRU.Update(_login, _session.RenderProfile.ToJSONString(), _session.TerminalSettings);
						_session.InternalStart(conn, GEnv.Platform.OS.RenderingNow);
						_cp.Terminal.ManualFocus();
					}
					catch (Exception ex) {
						GEnv.Platform.OS.CrashReport(ex, String.Empty);
					}
				});
			}
		}
		private class AsyncConnectResultForHopping : AsyncConnectResult {
			private SSHLoginParameter _second;
			public AsyncConnectResultForHopping(ConnectionParameter login, SSHLoginParameter second, TerminalEmulator.TerminalSession session, ISelvotiaCompartment cp, ISelvotiaMainWindow window)
				: base(login, session, cp, window) {
				_second = second;
			}
			/// <summary>
			/// The base call only schedules the start, so the destination's MRU update below runs
			/// before the session actually starts.
			/// </summary>
			public override void SuccessfullyExit(ITerminalConnection conn) {
				base.SuccessfullyExit(conn);
				GEnv.Platform.Preferences.MRU.Update(_second, _session.RenderProfile.ToJSONString(), _session.TerminalSettings);
				if (_second != null) {
					// ホッピングに成功した場合、アドレスを変更
					if (!string.IsNullOrEmpty(_login.FirstCommandOnHop)) {
						// [ACCOUNT] and [HOSTNAME] in the hop's first command are replaced with
						// the destination's account and host. For example, "ssh
						// [ACCOUNT]@[HOSTNAME]" with account admin and host db01 becomes "ssh
						// admin@db01", sent with a trailing newline. The caption changes to the
						// destination only when such a command is set.
						String firstCommand = _login.FirstCommandOnHop.Replace("[ACCOUNT]", _second.Account).Replace("[HOSTNAME]", _second.Destination);
						if (!string.IsNullOrEmpty(firstCommand))
							_session.FirstCommandOfShell = firstCommand + "\n";
						_session.TerminalSettings.Caption = _second.Destination;
					}
				}
			}
		}
	}
}
