// Replaces the Travis utility library, which no package registry serves.
using System;
using System.Collections.Generic;

namespace Travis {
	// a list that can be changed from several threads; ReadOnlyArray gives a copy to enumerate
	public class SynchronizedList<T> {
		private readonly List<T> _list = new List<T>();

		public void Add(T item) {
			lock (_list) {
				_list.Add(item);
			}
		}
		public void Remove(T item) {
			lock (_list) {
				_list.Remove(item);
			}
		}
		public int Count {
			get {
				lock (_list) {
					return _list.Count;
				}
			}
		}
		public T[] ReadOnlyArray {
			get {
				lock (_list) {
					return _list.ToArray();
				}
			}
		}
	}
}
