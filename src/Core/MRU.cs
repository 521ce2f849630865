/*
 * Keeps the most-recently-used connection list with its JSON persistence and the lookups used to
 * find entries again. MRUList holds MRUItem entries in use order, newest first, plus the MaxSize
 * and StartMenuSize settings. Update is the main path: it drops the old entry for the same
 * destination and port, puts the new one at the front, trims the list, then asks the platform to
 * refresh the MRU window and schedule a save of preferences. Each MRUItem pairs a connection and
 * terminal settings with render-profile JSON that is parsed lazily.
 */
using System;
using System.Collections.Generic;

using Selvotia.Protocols;
using Travis.IO;
using Selvotia.TerminalEmulator;

namespace Selvotia.Core {
    /// <summary>
    /// 最近使用したエントリのリストと関連する設定情報
    /// </summary>
    public class MRUList {

        private List<MRUItem> _items;

        public int MaxSize;         //最大保存数
        public int StartMenuSize;   //スタートメニューの表示数

        public MRUList() {
            _items = new List<MRUItem>();
            MaxSize = 50;
            StartMenuSize = 4;
        }

        /// <summary>
        /// Returns null for out-of-range indexes instead of throwing.
        /// </summary>
        public MRUItem FindOrNull(int index) {
            if (index < 0 || index >= _items.Count)
                return null;
            else
                return _items[index];
        }

        public int Count { get { return _items.Count; } }

        public void Add(MRUItem item) {
            _items.Add(item);
        }
        public void Clear() {
            _items.Clear();
        }

        /// <summary>
        /// Returns a copy, so callers can change it without affecting the stored order.
        /// </summary>
        public List<MRUItem> ToList() {
            return new List<MRUItem>(_items);
        }

        /// <summary>
        /// Appends to the existing items rather than replacing them. A missing list is skipped, and
        /// missing sizes fall back to 50 and 4.
        /// </summary>
        public void Load(JSONObject jo) {
            MaxSize = jo.optInt("MaxSize", 50);
            StartMenuSize = jo.optInt("StartMenuSize", 4);

            JSONArray arr = jo.optJSONArray("list");
            if (arr != null) {
                for (int i = 0; i < arr.length(); i++) {
                    _items.Add(MRUItem.Deserialize(arr.getJSONObject(i)));
                }
            }
        }

        public void WriteTo(JSONWriter jw) {
            jw.beginObject();
            jw.key("MaxSize").value(MaxSize);
            jw.key("StartMenuSize").value(StartMenuSize);
            jw.key("list");
            jw.array();
            foreach (MRUItem e in _items) {
                e.WriteTo(jw);
                jw.ln();
            }
            jw.endArray();
            jw.endObject();
        }

        /// <summary>
        /// MRUシートの内容を更新し、保存の予約をする
        /// </summary>
        public void Update(ConnectionParameter cp, string renderProfileSource, TerminalSettings settings) {

            //重複排除
            for (int i = 0; i < _items.Count; i++) {
                MRUItem ce = _items[i];
                if (ce.connectionParameter.Destination == cp.Destination && ce.connectionParameter.Port == cp.Port) {
                    _items.RemoveAt(i);
                    break;
                }
            }
            _items.Insert(0, new MRUItem(cp, renderProfileSource, settings));
            // Trims against the platform preferences' MRU.MaxSize, and removes one item at most
            // per call.
            if (_items.Count > GEnv.Platform.Preferences.MRU.MaxSize)
                _items.RemoveAt(_items.Count - 1);
            cp.LastUseTime = DateTime.Now;
            GEnv.PlatformEvents.RefereshMRUWindow();
            GEnv.Platform.Preferences.ReserveSavePreference();
        }

        /// <summary>
        /// 指定したコネクションパラメータに対応するMRUItemを返す
        /// </summary>
        public MRUItem FindFromConnectionParameter(ConnectionParameter cp) {
            foreach (MRUItem i in _items) {
                if (i.connectionParameter.Destination == cp.Destination && i.connectionParameter.Port == cp.Port)
                    return i;
            }
            return null;
        }

        public MRUItem FindByDestination(string destination) {
            foreach (MRUItem i in _items) {
                if (i.connectionParameter.Destination == destination)
                    return i;
            }
            return null;
        }


        /// <summary>
        /// 接続パラメータのリストから位置を探す
        /// </summary>
        public int FindIndex(ConnectionParameter cp) {
            // Stricter than FindFromConnectionParameter: the ConnectionParameter subclass must
            // also match, so two protocols on the same host and port give different indexes.
            // Returns -1 when nothing matches.
            for (int i = 0; i < _items.Count; i++) {
                MRUItem item = _items[i];
                if (cp.GetType() == item.connectionParameter.GetType() //プロトコルが同じ
                    && cp.Destination == item.connectionParameter.Destination
                    && cp.Port == item.connectionParameter.Port)
                    return i;

            }
            return -1;
        }
    }

    /// <summary>
    /// MRUListの１エントリ＝ひとつの接続設定
    /// </summary>
    public class MRUItem {
        public ConnectionParameter connectionParameter;
        public TerminalSettings terminalSettings;

        /// <summary>
        /// JSON text that is kept as given; WriteTo inserts it raw, so it must already be a valid
        /// JSON value.
        /// </summary>
        private string _renderProfileSource;
        /// <summary>
        /// Parsed form cached from _renderProfileSource; null means it has not been parsed yet.
        /// </summary>
        private JSONObject _renderProfileJSON;


        public MRUItem() {
        }
        public MRUItem(ConnectionParameter cp, string rps, TerminalSettings ts) {
            this.connectionParameter = cp;
            this.terminalSettings = ts;
            _renderProfileSource = rps;
            _renderProfileJSON = null;
        }

        public void WriteTo(JSONWriter jw) {
            jw.beginObject();
            jw.key("target");
            connectionParameter.WriteTo(jw);
            jw.key("rendering").appendDirect(_renderProfileSource);
            jw.key("settings");
            terminalSettings.WriteTo(jw);
            jw.endObject();
        }

        public string RenderProfileSource {
            get { return _renderProfileSource; }
            // Clears the cached parse so the next GetRenderProfileJSON reads the new text.
            set {
                _renderProfileSource = value;
                _renderProfileJSON = null;
            }
        }

        /// <summary>
        /// Parses on first use and returns the same object after that, so changes to it are shared
        /// by every caller.
        /// </summary>
        public JSONObject GetRenderProfileJSON() {
            if (_renderProfileJSON == null)
                _renderProfileJSON = new JSONObject(_renderProfileSource);
            return _renderProfileJSON;
        }

        public static MRUItem Deserialize(JSONObject obj) {
            MRUItem m = new MRUItem();
            m.connectionParameter = ConnectionParameter.Deserialize(obj.getJSONObject("target"));
            m.terminalSettings = TerminalSettings.Deserialize(obj.optJSONObject("settings"));
            // Keeps the parsed object as the cache and rebuilds the source text from it, so both
            // views start out consistent.
            m._renderProfileJSON = obj.getJSONObject("rendering");
            m._renderProfileSource = m._renderProfileJSON.ToString();

            return m;
        }
    }
}
