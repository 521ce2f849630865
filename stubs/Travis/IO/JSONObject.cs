// Replaces the Travis JSON library (org.json style API), which no package registry serves.
// A JSONObject or JSONArray holds a Newtonsoft.Json JObject or JArray.
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Travis.IO {
	public class JSONObject {
		private readonly JObject _obj;

		public JSONObject() {
			_obj = new JObject();
		}
		public JSONObject(string text) : this(new JSONTokener(text)) {
		}
		public JSONObject(JSONTokener tokener) {
			_obj = tokener.NextObject();
		}
		public JSONObject(JSONObject src) {
			_obj = (JObject)src._obj.DeepClone();
		}
		internal JSONObject(JObject obj) {
			_obj = obj;
		}

		public bool has(string key) {
			return _obj[key] != null;
		}

		public void put(string key, object value) {
			_obj[key] = ToToken(value);
		}

		public string optString(string key) {
			return optString(key, string.Empty);
		}
		public string optString(string key, string def) {
			return JSONValues.AsString(_obj[key]) ?? def;
		}
		public int optInt(string key, int def) {
			double d;
			return JSONValues.AsNumber(_obj[key], out d) ? (int)d : def;
		}
		public double optDouble(string key) {
			return optDouble(key, double.NaN);
		}
		public double optDouble(string key, double def) {
			double d;
			return JSONValues.AsNumber(_obj[key], out d) ? d : def;
		}
		public bool optbool(string key, bool def) {
			bool b;
			return JSONValues.AsBool(_obj[key], out b) ? b : def;
		}
		public JSONObject optJSONObject(string key) {
			JObject o = _obj[key] as JObject;
			return o == null ? null : new JSONObject(o);
		}
		public JSONArray optJSONArray(string key) {
			JArray a = _obj[key] as JArray;
			return a == null ? null : new JSONArray(a);
		}

		public string getString(string key) {
			JToken t = Get(key);
			if (t.Type == JTokenType.Null)
				return null;
			string s = JSONValues.AsString(t);
			if (s == null || t is JContainer)
				throw new JSONException("JSONObject[" + key + "] is not a string");
			return s;
		}
		public int getInt(string key) {
			double d;
			if (!JSONValues.AsNumber(Get(key), out d))
				throw new JSONException("JSONObject[" + key + "] is not a number");
			return (int)d;
		}
		public JSONObject getJSONObject(string key) {
			JObject o = Get(key) as JObject;
			if (o == null)
				throw new JSONException("JSONObject[" + key + "] is not a JSONObject");
			return new JSONObject(o);
		}
		public JSONArray getJSONArray(string key) {
			JArray a = Get(key) as JArray;
			if (a == null)
				throw new JSONException("JSONObject[" + key + "] is not a JSONArray");
			return new JSONArray(a);
		}

		private JToken Get(string key) {
			JToken t = _obj[key];
			if (t == null)
				throw new JSONException("JSONObject[" + key + "] not found");
			return t;
		}

		internal JObject Token {
			get {
				return _obj;
			}
		}

		private static JToken ToToken(object value) {
			if (value == null)
				return JValue.CreateNull();
			if (value is JSONObject)
				return ((JSONObject)value)._obj.DeepClone();
			if (value is JSONArray)
				return ((JSONArray)value).Token.DeepClone();
			if (value is string || value is bool || value is int || value is long || value is double || value is float || value is decimal)
				return new JValue(value);
			return new JValue(value.ToString()); //StringBuilder and the like
		}

		public override string ToString() {
			return _obj.ToString(Formatting.None);
		}
	}

	public class JSONArray {
		private readonly JArray _array;

		internal JSONArray(JArray array) {
			_array = array;
		}

		internal JArray Token {
			get {
				return _array;
			}
		}

		public int length() {
			return _array.Count;
		}

		public int getInt(int index) {
			double d;
			if (!JSONValues.AsNumber(Get(index), out d))
				throw new JSONException("JSONArray[" + index + "] is not a number");
			return (int)d;
		}
		public string getString(int index) {
			JToken t = Get(index);
			if (t.Type == JTokenType.Null)
				return null;
			string s = JSONValues.AsString(t);
			if (s == null || t is JContainer)
				throw new JSONException("JSONArray[" + index + "] is not a string");
			return s;
		}
		public JSONObject getJSONObject(int index) {
			JObject o = Get(index) as JObject;
			if (o == null)
				throw new JSONException("JSONArray[" + index + "] is not a JSONObject");
			return new JSONObject(o);
		}
		public JSONArray getJSONArray(int index) {
			JArray a = Get(index) as JArray;
			if (a == null)
				throw new JSONException("JSONArray[" + index + "] is not a JSONArray");
			return new JSONArray(a);
		}
		public JSONObject optJSONObject(int index) {
			JObject o = Opt(index) as JObject;
			return o == null ? null : new JSONObject(o);
		}
		public string optString(int index) {
			return JSONValues.AsString(Opt(index)) ?? string.Empty;
		}

		private JToken Opt(int index) {
			return index >= 0 && index < _array.Count ? _array[index] : null;
		}
		private JToken Get(int index) {
			JToken t = Opt(index);
			if (t == null)
				throw new JSONException("JSONArray[" + index + "] not found");
			return t;
		}

		public override string ToString() {
			return _array.ToString(Formatting.None);
		}
	}

	// value conversions shared by JSONObject and JSONArray, in the org.json manner
	internal static class JSONValues {
		// null for an absent value or JSON null
		public static string AsString(JToken t) {
			if (t == null || t.Type == JTokenType.Null)
				return null;
			if (t is JContainer)
				return t.ToString(Formatting.None);
			object v = ((JValue)t).Value;
			if (v is bool)
				return (bool)v ? "true" : "false";
			return Convert.ToString(v, CultureInfo.InvariantCulture);
		}
		public static bool AsNumber(JToken t, out double d) {
			d = 0;
			if (t == null)
				return false;
			if (t.Type == JTokenType.Integer || t.Type == JTokenType.Float) {
				d = t.Value<double>();
				return true;
			}
			if (t.Type == JTokenType.String)
				return double.TryParse((string)t, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
			return false;
		}
		public static bool AsBool(JToken t, out bool b) {
			b = false;
			if (t == null)
				return false;
			if (t.Type == JTokenType.Boolean) {
				b = (bool)t;
				return true;
			}
			if (t.Type == JTokenType.String)
				return bool.TryParse((string)t, out b);
			return false;
		}
	}
}
