/*
 * Keeps up to ten font keys, newest first, and checks membership with Equals. It saves and
 * restores them through the JSON writer and array types. Saving keeps only the five newest, and
 * restoring replays the entries oldest first through Add so the saved order comes back.
 */
using System;
using System.Collections.Generic;
using Travis.IO;

namespace Selvotia.Core {
	/// <summary>
	/// Most-Recently-Used list of font keys.
	/// </summary>
	public class MRUFontList {
		private List<FontKey> _data;

		public MRUFontList() {
			_data = new List<FontKey>();
		}
		public void Add(FontKey key) {
			_data.Insert(0, key);
			while (_data.Count > 10) { //最大10個
				_data.RemoveAt(_data.Count - 1);
			}
		}
		public bool Contains(FontKey key) {
			foreach (FontKey k in _data)
				if (k.Equals(key))
					return true;
			return false;
		}
		public int Count {
			get {
				return _data.Count;
			}
		}
		public FontKey[] Keys {
			get {
				return _data.ToArray();
			}
		}

		public void WriteTo(JSONWriter wr) {
			wr.array();
			for (int i = Math.Min(5, _data.Count), n = 0; n < i; n++) //Recent 5
				_data[n].WriteToJSONWriter(wr);
			wr.endArray();
		}

		public static MRUFontList Deserialize(JSONArray ja) {
			MRUFontList m = new MRUFontList();
			// E.g. a saved [A, B, C] is added as C, B, A, which leaves [A, B, C].
			for (int i = ja.length() - 1; i >= 0; i--) { //WriteToは新しい順、Addは先頭へ
				m.Add(FontKey.Deserialize(ja.getJSONObject(i)));
			}
			return m;
		}

		//初期設定
		public static MRUFontList Default() {
			MRUFontList m = new MRUFontList();
			string[] fontNames = new string[] {
					"Menlo Regular", //デフォルトフォント
					"Courier" //デフォルトフォントがNGの時のサポート
				};
			float size = 14;
			foreach (string nm in fontNames) {
				FontKey k = new FontKey();
				k.fontType = FontKey.FontType.SystemInstalled;
				k.ID = nm;
				k.size = size;
				// Each Add goes to the front, so the second name in the array ends up at index 0.
				m.Add(k);
			}
			return m;
		}
	}
}
