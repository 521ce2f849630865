// Replaces the Travis utility library, which no package registry serves.
using System;
using System.Collections.Generic;

namespace Travis {
	// values are made by the factory on the first Get of their key and kept until removed
	public class SimpleCache<TKey, TValue> {
		private readonly Dictionary<TKey, TValue> _values = new Dictionary<TKey, TValue>();
		private readonly Func<TKey, TValue> _factory;

		public SimpleCache(Func<TKey, TValue> factory) {
			_factory = factory;
		}

		public TValue Get(TKey key) {
			lock (_values) {
				TValue v;
				if (!_values.TryGetValue(key, out v)) {
					v = _factory(key);
					_values.Add(key, v);
				}
				return v;
			}
		}
		public void Remove(TKey key) {
			lock (_values) {
				_values.Remove(key);
			}
		}
	}
}
