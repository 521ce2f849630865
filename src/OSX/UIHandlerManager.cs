using System;
using System.Collections.Generic;
using Selvotia.TerminalEmulator;

namespace Selvotia.OSX {
	/// <summary>
	/// Hands key or mouse events to a chain of handlers. Handlers are asked in the order added until one answers
	/// something other than Pass. A handler that answers Capture gets the following events first, until it answers
	/// EndCapture or, for button events, until the next button event (the release) has been handled.
	/// </summary>
	public abstract class UIHandlerManager<THandler, TArg, TButtonArg> where THandler : class, IUIHandler {
		public delegate UIHandleResult HandlerDelegate(THandler handler, TArg args);
		public delegate UIHandleResult HandlerButtonDelegate(THandler handler, TButtonArg args);

		private readonly List<THandler> _handlers = new List<THandler>();
		private THandler _capturingHandler;

		public void AddLastHandler(THandler handler) {
			_handlers.Add(handler);
		}

		public THandler CapturingHandler {
			get {
				return _capturingHandler;
			}
		}

		public UIHandleResult Process(HandlerDelegate action, TArg args) {
			return Dispatch(delegate(THandler h) { return action(h, args); }, false);
		}

		public UIHandleResult ProcessButton(HandlerButtonDelegate action, TButtonArg args) {
			return Dispatch(delegate(THandler h) { return action(h, args); }, true);
		}

		private UIHandleResult Dispatch(Func<THandler, UIHandleResult> action, bool button) {
			THandler capturing = _capturingHandler;
			if (capturing != null) {
				UIHandleResult r = action(capturing);
				//the button event after the one that began the capture (the release) ends it
				if (button || r == UIHandleResult.EndCapture)
					_capturingHandler = null;
				if (r != UIHandleResult.Pass)
					return r;
			}
			foreach (THandler h in _handlers) {
				if (h == capturing)
					continue;
				UIHandleResult r = action(h);
				if (r == UIHandleResult.Pass)
					continue;
				if (r == UIHandleResult.Capture)
					_capturingHandler = h;
				return r;
			}
			return UIHandleResult.Pass;
		}
	}
}
