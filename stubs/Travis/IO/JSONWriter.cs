// Replaces the Travis JSON library (org.json style API), which no package registry serves.
// A streaming writer: every call writes straight through to the TextWriter, with commas put in automatically.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace Travis.IO {
	public class JSONWriter {
		private readonly TextWriter _writer;
		//one entry per open object or array: true until its first member or element is written
		private readonly Stack<bool> _empty = new Stack<bool>();
		private bool _afterKey;

		public JSONWriter(TextWriter writer) {
			_writer = writer;
		}

		public JSONWriter beginObject() {
			BeginValue();
			_writer.Write('{');
			_empty.Push(true);
			return this;
		}
		public JSONWriter endObject() {
			return End('}');
		}
		public JSONWriter array() {
			BeginValue();
			_writer.Write('[');
			_empty.Push(true);
			return this;
		}
		public JSONWriter endArray() {
			return End(']');
		}

		public JSONWriter key(string name) {
			if (_afterKey)
				throw new JSONException("key follows key without a value: " + name);
			BeginValue();
			_writer.Write(JsonConvert.ToString(name));
			_writer.Write(':');
			_afterKey = true;
			return this;
		}

		public JSONWriter value(string v) {
			return Raw(JsonConvert.ToString(v));
		}
		public JSONWriter value(bool v) {
			return Raw(v ? "true" : "false");
		}
		public JSONWriter value(int v) {
			return Raw(v.ToString(CultureInfo.InvariantCulture));
		}
		public JSONWriter value(float v) {
			return Raw(v.ToString("R", CultureInfo.InvariantCulture));
		}
		public JSONWriter value(double v, string format) {
			return Raw(v.ToString(format, CultureInfo.InvariantCulture));
		}
		public JSONWriter value(JSONObject v) {
			return Raw(v == null ? "null" : v.ToString());
		}

		//already serialized JSON, written as the next value
		public JSONWriter appendDirect(string json) {
			return Raw(json);
		}

		public JSONWriter ln() {
			_writer.WriteLine();
			return this;
		}

		private JSONWriter Raw(string text) {
			BeginValue();
			_writer.Write(text);
			return this;
		}

		//comma before a member or element that is not the first; none right after a key
		private void BeginValue() {
			if (_afterKey) {
				_afterKey = false;
				return;
			}
			if (_empty.Count > 0) {
				if (!_empty.Pop())
					_writer.Write(',');
				_empty.Push(false);
			}
		}

		private JSONWriter End(char c) {
			if (_empty.Count == 0 || _afterKey)
				throw new JSONException("misplaced " + c);
			_empty.Pop();
			_writer.Write(c);
			return this;
		}
	}
}
