/*
 * Checks an SSH server's host key against the MD5 fingerprint stored in the history entry that
 * matches the login parameters. On a first connection it stores the fingerprint in the parameters
 * and queues an informational message through AtNextIdle. On a mismatch it queues a yes/no prompt
 * the same way, blocks the calling thread until it is answered, and saves the new fingerprint when
 * accepted. A matching fingerprint, or the preference that turns these messages off, lets the
 * connection continue at once.
 */
using Granados;
using Selvotia.Core;
using Selvotia.Properties;
using Selvotia.Protocols;
using System.Text;
using System.Threading;

namespace Selvotia.TerminalEmulator {
    public class HostKeyVerifier : ISSHHostKeyVerifier {
        public HostKeyVerifier() {}

        public bool Verify(SSHLoginParameter param, SSHConnectionInfo info) {
            // With the preference off, every key is accepted without being compared or stored.
            if (!GEnv.Platform.Preferences.SSH.ShowKnownHostMessage)
                return true;

            StringBuilder bld = new StringBuilder();
            byte[] a = info.HostKeyMD5FingerPrint();
            // Each byte becomes two lowercase hex digits joined by colons, so bytes 0x0a and 0xff
            // give "0a:ff".
            for (int i = 0; i < a.Length; i++) {
                if (bld.Length > 0)
                    bld.Append(':');
                bld.Append(a[i].ToString("x2"));
            }

            // Fingerprint to string
            string fingerprint_str = bld.ToString();

            // Search SSH history
            MRUItem item = GEnv.Platform.Preferences.MRU.FindFromConnectionParameter(param);

            // The 1st connection
            if (item == null || string.IsNullOrEmpty(item.connectionParameter.KnownHostHash)) {
                // Set fingerprint to SSHLoginParameter
                param.KnownHostHash = fingerprint_str;

                GEnv.Platform.OS.AtNextIdle(delegate {
                    // Notify Host Key or Fingerprint on 1st connection
                    string s = SR.HostKeyVirifier_RegisterKnownHost; 
                    GEnv.Platform.MessageBox.ShowInformationMessageBox(string.Format(s, param.Destination, fingerprint_str));
                });
            } else if (item.connectionParameter.KnownHostHash != fingerprint_str) {
                // Update Fingerprint?
                bool accepted = false;
                // The finally sets the event even if the prompt throws, releasing the waiting
                // thread; accepted is only read after the wait, so it sees the prompt's answer.
                using (ManualResetEvent answered = new ManualResetEvent(false)) {
                    GEnv.Platform.OS.AtNextIdle(delegate {
                        try {
                            string s = SR.HostKeyVirifier_AskTrustServerFingerprint;
                            s = string.Format(s, param.Destination, fingerprint_str, item.connectionParameter.KnownHostHash);
                            if (GEnv.Platform.MessageBox.ShowYesNoMessageBox(s)) {
                                accepted = true;
                                // Update Fingerprint
                                this.UpdateFingerPrint(item, fingerprint_str);
                            }
                        } finally {
                            answered.Set();
                        }
                    });
                    // Wait for the user's answer before continuing the connection
                    answered.WaitOne();
                }
                // false makes the caller refuse the new host key; the stored fingerprint is left
                // unchanged.
                return accepted;
            }

            return true;
        }

        private void UpdateFingerPrint(MRUItem item, string fingerprint_str) {
            // Set & Save preference
            item.connectionParameter.KnownHostHash = fingerprint_str;
            // The save is requested rather than done here; the new fingerprint is already in the
            // history entry in memory.
            GEnv.Platform.Preferences.ReserveSavePreference();
        }
    }
}
