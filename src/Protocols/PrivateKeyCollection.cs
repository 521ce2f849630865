/*
 * The key files the user has chosen, most recent first, and the passphrases the user asked to
 * keep. Only the paths are persisted (the "privatekeys" array of the preference file); a
 * passphrase stays in memory for RETAIN_PASSWORD_MINUTES (ShortPeriod) or until the program ends
 * (UntilTerminate). Built in GEnv.Init before the platform exists, so it touches nothing else
 * until it is used.
 */
using System;
using System.Collections.Generic;

using Granados;
using Granados.SSH2;
using Selvotia.Core;
using Travis.IO;

namespace Selvotia.Protocols {
    /// <summary>
    /// <speirv lang="ja">秘密鍵ファイルの履歴と、保持を指示されたパスフレーズ</speirv>
    /// </summary>
    public class PrivateKeyCollection {
        private class VerifiedKey {
            public string passphrase;
            public SSH2UserAuthKey key;
            public DateTime expiration;
        }

        private List<string> _paths;
        private Dictionary<string, VerifiedKey> _verified;

        public PrivateKeyCollection() {
            _paths = new List<string>();
            _verified = new Dictionary<string, VerifiedKey>();
        }

        public List<string> ToPathList() {
            lock (this) {
                return new List<string>(_paths);
            }
        }

        /// <summary>
        /// OK with the key and its passphrase when the file opens without one or with a kept one,
        /// PassphraseRequired when the user must type it, FileError with a message when the file
        /// is no key. A readable key file goes to the top of the list.
        /// </summary>
        public VerifyPathResult VerifyPath(string path, out SSH2UserAuthKey key, out string errorMessage, out string passphrase) {
            key = null;
            errorMessage = null;
            passphrase = null;

            string[] lines;
            string format;
            try {
                lines = PlatformSpecific.OpenPrivateKeyFile(path);
            }
            catch (Exception ex) {
                errorMessage = ex.Message;
                return VerifyPathResult.FileError;
            }
            if (!SSH2UserAuthKey.GuessFormat(lines, out format)) {
                errorMessage = Common.Granados.strings.BrokenKeyFile;
                return VerifyPathResult.FileError;
            }

            lock (this) {
                AddPath(path);
                VerifiedKey v;
                if (_verified.TryGetValue(path, out v)) {
                    if (v.expiration > DateTime.Now) {
                        key = v.key;
                        passphrase = v.passphrase;
                        return VerifyPathResult.OK;
                    }
                    _verified.Remove(path);
                }
            }

            try {
                key = SSH2UserAuthKey.FromFile(lines, string.Empty);
                passphrase = string.Empty;
                return VerifyPathResult.OK;
            }
            catch (Exception) {
                key = null;
                return VerifyPathResult.PassphraseRequired;
            }
        }

        public void AddVerifiedPassphrase(string path, string passphrase, SSH2UserAuthKey key, RetainPassphraseType retain) {
            lock (this) {
                AddPath(path);
                if (retain == RetainPassphraseType.None)
                    return;
                VerifiedKey v = new VerifiedKey();
                v.passphrase = passphrase;
                v.key = key;
                v.expiration = retain == RetainPassphraseType.ShortPeriod ? DateTime.Now.AddMinutes(SelvotiaRuntimeOpts.RETAIN_PASSWORD_MINUTES) : DateTime.MaxValue;
                _verified[path] = v;
            }
        }

        public void Clear() {
            lock (this) {
                _paths.Clear();
                _verified.Clear();
            }
        }

        /// <summary>
        /// Reads the paths written by WriteToJSONWriter, keeping their order.
        /// </summary>
        public void Fill(JSONArray array) {
            lock (this) {
                for (int i = 0; i < array.length(); i++) {
                    string path = array.optString(i);
                    if (!string.IsNullOrEmpty(path) && !_paths.Contains(path))
                        _paths.Add(path);
                }
            }
        }

        /// <summary>
        /// Writes one JSON array of at most maxCount paths, the most recent first; never a
        /// passphrase.
        /// </summary>
        public void WriteToJSONWriter(JSONWriter jw, int maxCount) {
            lock (this) {
                jw.array();
                for (int i = 0; i < _paths.Count && i < maxCount; i++)
                    jw.value(_paths[i]);
                jw.endArray();
            }
        }

        private void AddPath(string path) {
            _paths.Remove(path);
            _paths.Insert(0, path);
        }
    }
}
