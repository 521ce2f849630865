/*
 * Tracks open sessions in a synchronized list and answers two lookups: the sessions sharing a
 * compartment pointer, topmost first, and the sessions whose user compartment is in a given
 * window. SessionList returns the list's read-only array.
 */
using System;
using System.Collections.Generic;

using Selvotia.TerminalEmulator;

using Travis;

namespace Selvotia.Core {
	/// <summary>
	/// Management of existing sessions
	/// </summary>
	public class SessionManager {
		
		private SynchronizedList<ISession> _sessions;
		
		public SessionManager() {
			_sessions = new SynchronizedList<ISession>();
		}
		
		public void AddSession(ISession session) {
			_sessions.Add(session);
		}

		public void RemoveSession(ISession session) {
			_sessions.Remove(session);
		}

		/// <summary>
		/// This method is used in the situation that we need the topmostsession in a tab
		/// </summary>
		public List<ISession> GetSessionListByZOrder(CompartmentPointer ptr) {
			List<ISession> list = new List<ISession>();
			foreach (ISession s in _sessions.ReadOnlyArray) {
				if (s.CurrentCompartmentPtr == ptr)
					list.Add(s);
			}
			// Sorts by descending ZOrder, so index 0 holds the session with the highest ZOrder;
			// e.g. ZOrder 1, 4, 2 sorts to 4, 2, 1.
			list.Sort(delegate(ISession s1, ISession s2) { return s2.ZOrder - s1.ZOrder; });
			return list;
		}
		//Tabのindex順に取り出し
		public List<ISession> GetSessionListByTabOrder(int window_number) {
			List<ISession> list = new List<ISession>();
			foreach (ISession s in _sessions.ReadOnlyArray) {
				if (s.UserCompartmentPtr.windowIndex == window_number)
					list.Add(s);
			}
			return list;
		}

		public ISession[] SessionList {
			get {
				return _sessions.ReadOnlyArray;
			}
		}
		
	}
	
}
