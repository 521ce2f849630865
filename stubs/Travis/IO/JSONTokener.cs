// Replaces the Travis JSON library (org.json style API), which no package registry serves.
// The parsing itself is handed to Newtonsoft.Json.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Travis.IO {
	public class JSONTokener {
		private readonly TextReader _reader;

		public JSONTokener(string text) : this(new StringReader(text ?? string.Empty)) {
		}
		public JSONTokener(TextReader reader) {
			_reader = reader;
		}

		internal JObject NextObject() {
			try {
				// dates stay plain strings, as in the text
				JsonTextReader r = new JsonTextReader(_reader) { DateParseHandling = DateParseHandling.None };
				return JObject.Load(r);
			}
			catch (JsonException e) {
				throw new JSONException(e.Message, e);
			}
		}
	}
}
