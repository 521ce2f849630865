// Replaces the Travis JSON library (org.json style API), which no package registry serves.
using System;

namespace Travis.IO {
	// Thrown by the get* accessors on a missing key or a value of the wrong type, and by parse errors.
	public class JSONException : Exception {
		public JSONException(string message) : base(message) {
		}
		public JSONException(string message, Exception inner) : base(message, inner) {
		}
	}
}
