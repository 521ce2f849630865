/*
 * Key and mouse handlers each carry a Name and answer every event with a UIHandleResult.
 */
using Selvotia.TerminalEmulator;

namespace Selvotia.OSX
{
	public interface IKeyHandler : IUIHandler {
		UIHandleResult OnKeyProcess(Key key);
	}

	public interface IMouseHandler : IUIHandler {
		UIHandleResult OnMouseDown(MouseOrTouchEventBase args);
		UIHandleResult OnMouseMove(MouseOrTouchEventBase args);
		UIHandleResult OnMouseUp(MouseOrTouchEventBase args);
	}
}
