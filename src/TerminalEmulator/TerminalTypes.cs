/*
 * Holds the option enums and host contracts of the terminal emulator. Settings enums cover
 * encodings, line ends, terminal types, logging and mouse actions. The host interfaces tie a
 * terminal to its settings, transmission, session, connection and control, and UIHandleResult
 * tells the caller how a handler answered a key or mouse event.
 */
using System;
using Selvotia.Core;
using Selvotia.Protocols;

namespace Selvotia.TerminalEmulator
{
	public enum AltKeyAction {
		Menu,
		ESC,
		Meta,
	}

	public enum AuthType {
		Password,
		PublicKey,
		KeyboardInteractive,
	}

	public enum ColorType {
		DefaultBack,
		DefaultText,
		Custom,
	}

	public enum ConnectionMethod {
		Telnet,
		SSH1,
		SSH2,
		LOCAL,
	}

	/// <summary>
	/// Values are explicit and not in declaration order: UTF8_Latin is 8 and OEM850 is 9. A stored
	/// number maps back by value, so changing a number alters the meaning of saved data.
	/// </summary>
	public enum EncodingType {
		ISO8859_1 = 0,
		UTF8 = 1,
		UTF8_Latin = 8,
		EUC_JP = 2,
		SHIFT_JIS = 3,
		GB2312 = 4,
		BIG5 = 5,
		EUC_CN = 6,
		EUC_KR = 7,
		OEM850 = 9,
	}

	public interface IAbstractTerminalHost {
		TerminalSettings TerminalSettings { get; }
		TerminalTransmission TerminalTransmission { get; }
		ISession ISession { get; }
		ITerminalConnection TerminalConnection { get; }
		IPlatformTerminalControl TerminalControl { get; }
		/// <summary>
		/// Tells the views that new data has arrived, together with a note describing the update.
		/// </summary>
		void NotifyViewsDataArrived(DocumentUpdateNote update_note);
		void Cleanup(string msg);
	}

	internal interface ICharDecoder {
		/// <summary>
		/// Takes raw fragments and decodes them with the current encoding; Reset switches to
		/// another encoding.
		/// </summary>
		void OnReception(ByteDataFragment data);
		void Reset(EncodingProfile enc);
		EncodingProfile CurrentEncoding { get; }
	}

	public interface IDynamicCaptionFormatter {
		/// <summary>
		/// Builds a caption from the connection, the settings and the window title the terminal
		/// received.
		/// </summary>
		string FormatCaptionUsingWindowTitle(ConnectionParameter param, TerminalSettings settings, string windowTitle);
	}

	public interface ISelectionListener {
		void OnSelectionStarted();
		void OnSelectionFixed();
	}

	public interface ITerminalControlHost {
		TerminalSettings TerminalSettings { get; }
		ITerminalConnection TerminalConnection { get; }
		AbstractTerminal Terminal { get; }
		TerminalTransmission TerminalTransmission { get; }
		TerminalUserInput TerminalUserInput { get; }
	}

	public interface IUIHandler {
		string Name { get; }
	}

	public enum ImageStyle {
		Scaled,
		Center,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
	}

	public enum LineFeedRule {
		Normal,
		LFOnly,
		CROnly,
	}

	public enum LogFileCheckResult {
		Create,
		Append,
		Cancel,
		Error,
	}

	public enum LogType {
		None,
		Char,
		Binary,
		XML,
	}

	public enum MouseButtonAction {
		None,
		ContextMenu,
		Paste,
		Nothing = None,
	}

	public enum MouseButtons {
		None,
		Left,
		Right,
		Middle,
	}

	public enum NewLine {
		CR,
		LF,
		CRLF,
	}

	public enum ProcessCharResult {
		Processed,
		Unsupported,
		Escaping,
	}

	public enum PromptRecogState {
		Unknown,
		Prompt,
		CommandInput,
		CommandModify,
	}

	public enum RangeType {
		Char,
		Word,
		Line,
	}

	public enum SelectionState {
		Empty,
		Pivot,
		Expansion,
		Fixed,
	}

	/// <summary>
	/// Members run in lifecycle order, from Standby through two opening stages, Running, and two
	/// closing stages to Terminated. Standby comes first, so it is also the default of an unset
	/// status field; NoConnection is another name for it.
	/// </summary>
	public enum SessionStatus {
		Standby,
		OpeningStage1,
		OpeningStage2,
		Running,
		ClosingStage1,
		ClosingStage2,
		Terminated,
		Error,
		NoConnection = Standby,
	}

	public enum TerminalMode {
		Normal,
		Application,
	}

	public enum TerminalMouseAction {
		ButtonDown,
		ButtonUp,
		MouseMove,
		WheelUp,
		WheelDown,
	}

	public enum TerminalType {
		VT100,
		XTerm,
		KTerm,
	}

	public enum TextFormatOption {
		Default,
		AsLook,
	}

	/// <summary>
	/// Key and mouse handlers return one of these: pass the event on, stop it, or start or end a
	/// mouse capture.
	/// </summary>
	public enum UIHandleResult {
		Pass,
		Stop,
		Capture,
		EndCapture,
	}

	public enum WarningOption {
		Ignore,
		MessageBox,
	}
}
