/*
 * Groups application-wide actions: saving preferences as JSON, moving a terminal session to
 * another window or pane, finding windows and panes, and collecting SSH passwords or key
 * passphrases before a connection. Windows are found by number through the platform window
 * service, and panes through their window. Each credential check first asks the stored key or
 * password collection, falls back to a dialog, and then writes the secret into the login
 * parameters. CheckPasswordOrPassphrase repeats this for the hop server found in the MRU list.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;

using Selvotia.Core;
using Selvotia.TerminalEmulator;
using Selvotia.Protocols;
using Granados;
using Granados.SSH;
using Granados.SSH2;
using Selvotia.ShellAssist;

namespace Selvotia.Application {
    /// <summary>
    /// グローバルな機能を集約したインスタンスがGlobalCommandクラスです。
    /// </summary>
    public class SelvotiaGlobalCommand {
        public SelvotiaGlobalCommand() {
        }

        public void StorePreference() {
            // Overwrites the preference file (append is false) with UTF-8 without a byte order
            // mark.
            StreamWriter output = new StreamWriter(GEnv.Platform.Preferences.PreferenceFilePath, false, new System.Text.UTF8Encoding(false)); //BOMをつけたくない
            StorePreference(output);
        }
        private void StorePreference(TextWriter wr) {
            Travis.IO.JSONWriter writer = new Travis.IO.JSONWriter(wr);
            GEnv.Platform.Preferences.WriteTo(writer);
            // The writer passed in is closed here, which also flushes it and closes its file.
            wr.Close();
        }

        /// <summary>
        /// 他のWindow/Compartmentに移動する
        /// </summary>
        public void MoveSession(TerminalSession session, CompartmentPointer destination) {
            // Nothing changes when the requested pane equals the session's user compartment.
            if (session.UserCompartmentPtr == destination)
                return; //not changed

            CompartmentPointer src_ptr = session.CurrentCompartmentPtr;
            ISelvotiaMainWindow src_window = this.FindWindowByIndex(src_ptr.windowIndex);
            ISelvotiaMainWindow dst_window = this.FindWindowByIndex(destination.windowIndex);
            ISelvotiaCompartment  src_comp = src_window.FindCompartment(src_ptr);

            //空ではないウィンドウの場合、切り離しと付け替えが発生
            if (src_comp.Terminal.CurrentSession == session) {
                TerminalSession next_session = null;
                List<ISession> list = GEnv.SessionManager.GetSessionListByZOrder(src_ptr);
                list.Remove(session);
                if (list.Count > 0)
                    next_session = (TerminalSession)list[0];

                session.InternalDetachView(src_comp.Terminal);
                if (next_session != null)
                    next_session.InternalAttachView(src_comp.Terminal);
            }
            ISelvotiaCompartment dst_comp = dst_window.FindCompartment(destination);
            // Whatever the destination pane was showing is detached. The moved session gets that
            // session's ZOrder plus 1 (3 becomes 4), or 0 when the pane was empty.
            TerminalSession old_session = dst_comp.Terminal.DetachSession();

            session.UserCompartmentPtr = destination;
            session.ZOrder = (old_session == null ? 0 : old_session.ZOrder + 1);
            session.InternalAttachView(dst_comp.Terminal);

            src_window.ResetCurrentCompartmentPointers();
            src_window.RefreshTab();
            // Both windows reset their pointers and tabs, and a move within one window refreshes
            // it only once.
            if (src_window != dst_window) {
                dst_window.ResetCurrentCompartmentPointers();
                dst_window.RefreshTab();
            }

            dst_comp.Terminal.ManualFocus();
        }

        /// <summary>
        /// Returns null when no open window has this number; the callers in this class use the
        /// result without checking.
        /// </summary>
        public ISelvotiaMainWindow FindWindowByIndex(int window_index) {
            foreach (ISelvotiaMainWindow w in GEnv.Platform.WindowService.MainWindowArray)
                if (w.SelvotiaWindowNumber == window_index)
                    return w;
            return null;
        }

        /// <summary>
        /// Searches every pane of every window for the control and returns null when it is not
        /// shown anywhere.
        /// </summary>
        public CompartmentPointer CompartmentPointerFromControl(IPlatformTerminalControl control) {
            foreach (ISelvotiaMainWindow w in GEnv.Platform.WindowService.MainWindowArray)
                foreach (ISelvotiaCompartment c in w.CompartmentList)
                    if (c.Terminal == control)
                        return c.CompartmentPointer;
            return null;
        }

        public ISelvotiaCompartment FindCompartment(TerminalSession session) {
            CompartmentPointer p = session.CurrentCompartmentPtr;
            return this.FindWindowByIndex(p.windowIndex).FindCompartment(p);
        }

        public bool CheckPassphraseOfSSHPrivateKey(ISelvotiaForm owner, string filename, out string verifiedPassphrase) {
            SSH2UserAuthKey key;
            string error_msg, passphrase;
            // Three outcomes: a file error shows a warning and fails, success returns the stored
            // passphrase, and any other result asks the user.
            VerifyPathResult r = GEnv.PrivateKeyCollection.VerifyPath(filename, out key, out error_msg, out passphrase);
            if (r == VerifyPathResult.FileError) {
                GEnv.Platform.MessageBox.ShowWarningMessageBox(owner, error_msg);
                verifiedPassphrase = null;
                return false;
            }
            else if (r == VerifyPathResult.Sucess) {
                verifiedPassphrase = passphrase;
                return true;
            }
            else {
                // The account argument is empty because a key passphrase belongs to a file, not a
                // user.
                IInputPassphraseDialog d = GEnv.Platform.DialogFactory.CreateInputPassphraseDialog(owner, AuthenticationType.PublicKey, filename, string.Empty);
                if (d.ShowDialog() == true) {
                    verifiedPassphrase = d.ResultPassphrase;
                    return true;
                }
                else {
                    verifiedPassphrase = null;
                    return false;
                }
            }
        }

        public bool CheckPasswordOfSSHHost(ISelvotiaForm owner, SSHLoginParameter login, out string verifiedPassword) {
            string passphrase;
            // Any result other than success, not just a missing entry, opens the password dialog.
            VerifyPathResult r = GEnv.PasswordCollection.VerifyPassword(login.Destination, login.Account, out passphrase);
            if (r != VerifyPathResult.Sucess) {
                IInputPassphraseDialog d = GEnv.Platform.DialogFactory.CreateInputPassphraseDialog(owner, AuthenticationType.Password, login.Destination, login.Account);
                if (d.ShowDialog() == true) {
                    verifiedPassword = d.ResultPassphrase;
                    return true;
                }
                else {
                    verifiedPassword = null;
                    return false;
                }
            }
            else {
                verifiedPassword = passphrase;
                return true;
            }
        }

        public bool CheckPasswordOrPassphrase(ISelvotiaMainWindow owner, TerminalSession session) {
            SSHLoginParameter sshp = session.ConnectionParameter as SSHLoginParameter;
            // Connections that are not SSH need no secret, so they pass.
            if (sshp == null)
                return true;

            if (!CheckSSHPasswordOrPassphrase(owner, sshp))
                return false;

            string hopserver = sshp.HopServer;
            if (!string.IsNullOrEmpty(hopserver)) {
                //SSHの二段ログインの場合
                MRUItem item = GEnv.Platform.Preferences.MRU.FindByDestination(hopserver);
                if (item != null) {
                    SSHLoginParameter hostparam = item.connectionParameter as SSHLoginParameter;
                    if (!CheckSSHPasswordOrPassphrase(owner, hostparam))
                        return false;
                }
            }

            return true;
        }

        private bool CheckSSHPasswordOrPassphrase(ISelvotiaMainWindow owner, SSHLoginParameter sshp) {
            string pownpass;
            // Only public-key and password authentication ask for anything; every other type
            // passes unchanged.
            if (sshp.AuthenticationType == AuthenticationType.PublicKey) {
                if (this.CheckPassphraseOfSSHPrivateKey(owner, sshp.IdentityFileName, out pownpass)) {
                    // The secret is stored on the parameter object itself, so a later connection
                    // with these parameters reads it from there.
                    sshp.PasswordOrPassphrase = pownpass;
                    return true;
                }
                else
                    return false;
            }
            else if (sshp.AuthenticationType == AuthenticationType.Password) {
                if (this.CheckPasswordOfSSHHost(owner, sshp, out pownpass)) {
                    sshp.PasswordOrPassphrase = pownpass;
                    return true;
                }
                else
                    return false;
            }
            else
                return true;
        }
    }
}
