/*
 * Caches one texture per non-ASCII character, with separate tables for regular and bold glyphs.
 * Textures are created through the abstract methods a subclass supplies. Each lookup stamps the
 * entry with the caller's time. On a miss, if the table holds more than 100 entries, entries
 * unused for longer than the configured hold time are deleted from the GL context and removed
 * before the new texture is added. Dispose releases every texture in both tables.
 */
using System.Collections.Generic;
using System;
using Selvotia.Core;

namespace Selvotia.TerminalEmulator {
    /// <summary>
    /// Provides cache for non-ascii characters.
    /// </summary>
    public abstract class NonAsciiCharacterTextureCache {
        /// <summary>
        /// A texture handle plus the time it was last returned, used for age-based eviction.
        /// </summary>
        public class TexData {
            public int textureID;
            public DateTime lastUseTime;

        }
        protected Dictionary<char, TexData> _data;

        // keep a second dictionary for the bold fonts. GL texture dimensions aren't the same so they can't be shared imho
        protected Dictionary<char, TexData> _boldData;

        protected abstract int CreateCharacterTexture(char ch, CharGroup grp);
        protected abstract int CreateBoldCharTexture(char ch, FontKey font);
        public NonAsciiCharacterTextureCache() {
            _data = new Dictionary<char, TexData>(100);
            _boldData = new Dictionary<char, TexData>();
        }


        /// <summary>
        /// The table is keyed by character alone, so grp is used only when the texture is first
        /// created. A cached character is returned whatever group is passed later.
        /// </summary>
        public int Get(char ch, CharGroup grp, DateTime now) {
            TexData t;
            if (!_data.TryGetValue(ch, out t)) {
                ClearOldData(_data, ch, now);

                t = new TexData();
                t.textureID = CreateCharacterTexture(ch, grp);

                _data.Add(ch, t);
            }

            t.lastUseTime = now;

            return t.textureID;
        }

        /// <summary>
        /// Also keyed by character alone, so the font key matters only on the first request for
        /// each character.
        /// </summary>
        public int GetBoldFont(char ch, FontKey fontkey, DateTime now)
        {
            TexData t;
            if (!_boldData.TryGetValue(ch, out t ))
            {
                ClearOldData(_boldData, ch, now);

                t = new TexData();
                t.textureID = CreateBoldCharTexture(ch, fontkey);

                _boldData.Add(ch, t);
            }

            t.lastUseTime = now;

            return t.textureID;
        }
        private void ClearOldData(Dictionary<char, TexData> dic, char ch, DateTime now) {
            // Eviction starts only above 100 entries and removes only stale ones, so a table whose
            // entries are all recent keeps growing.
            if (dic.Count > 100) {
                //clear old
                Dictionary<char, TexData>.Enumerator iter = dic.GetEnumerator();
                // Keys are collected here and removed after the loop, because a Dictionary cannot
                // be modified while it is being enumerated.
                List<char> obsoletes = new List<char>();

                while (iter.MoveNext()) {
                    TexData td = iter.Current.Value;
                    if (now.Subtract(td.lastUseTime).TotalSeconds > SelvotiaRuntimeOpts.NonAsciiCharacterTextureHoldTime) {
                        obsoletes.Add(iter.Current.Key);

                        GEnv.Platform.GL.DeleteTexture(td.textureID);
                    }
                }
                foreach (char c in obsoletes)
                    dic.Remove(c);
            }
        }

        public void Dispose() {
            foreach (NonAsciiCharacterTextureCache.TexData t in _data.Values) {
                GEnv.Platform.GL.DeleteTexture(t.textureID);
            }
            _data.Clear();
            foreach (NonAsciiCharacterTextureCache.TexData t in _boldData.Values) {
                GEnv.Platform.GL.DeleteTexture(t.textureID);
            }
            _boldData.Clear();
        }
    }


}
