/*
 * Login passwords the user asked to keep, by host and account, in memory only: for
 * RETAIN_PASSWORD_MINUTES (ShortPeriod) or until the program ends (UntilTerminate). Nothing is
 * ever written to a file. Built in GEnv.Init before the platform exists.
 */
using System;
using System.Collections.Generic;

using Selvotia.Core;

namespace Selvotia.Protocols {
    /// <summary>
    /// <speirv lang="ja">保持を指示されたログインパスワード</speirv>
    /// </summary>
    public class PasswordCollection {
        private class RetainedPassword {
            public string password;
            public DateTime expiration;
        }

        private Dictionary<string, RetainedPassword> _passwords;

        public PasswordCollection() {
            _passwords = new Dictionary<string, RetainedPassword>();
        }

        public void AddPassword(string host, string account, string password, RetainPassphraseType retain) {
            lock (this) {
                if (retain == RetainPassphraseType.None) {
                    _passwords.Remove(ToKey(host, account));
                    return;
                }
                RetainedPassword r = new RetainedPassword();
                r.password = password;
                r.expiration = retain == RetainPassphraseType.ShortPeriod ? DateTime.Now.AddMinutes(SelvotiaRuntimeOpts.RETAIN_PASSWORD_MINUTES) : DateTime.MaxValue;
                _passwords[ToKey(host, account)] = r;
            }
        }

        /// <summary>
        /// OK with the kept password, or PassphraseRequired when none is kept or it has expired.
        /// </summary>
        public VerifyPathResult VerifyPassword(string host, string account, out string password) {
            lock (this) {
                RetainedPassword r;
                string key = ToKey(host, account);
                if (_passwords.TryGetValue(key, out r)) {
                    if (r.expiration > DateTime.Now) {
                        password = r.password;
                        return VerifyPathResult.OK;
                    }
                    _passwords.Remove(key);
                }
                password = null;
                return VerifyPathResult.PassphraseRequired;
            }
        }

        public void RemovePassword(string host, string account) {
            lock (this) {
                _passwords.Remove(ToKey(host, account));
            }
        }

        private static string ToKey(string host, string account) {
            return host + "\n" + account;
        }
    }
}
