/*
 * Declares the contracts between shared terminal code and each platform. ISelvotiaPlatform is the
 * root: it exposes drawing (IOpenTK), message boxes, windows, dialogs and OS services, plus
 * factories for bitmaps, fonts and connections. The file also holds small option enums and the
 * delegate used for idle-time callbacks.
 */
using System;
using Selvotia.Application;
using Selvotia.ShellAssist;
using Selvotia.TerminalEmulator;

namespace Selvotia
{
	/// <summary>
	/// A distinct type from System.Net.Sockets.AddressFamily, so the two must be converted
	/// explicitly.
	/// </summary>
	public enum AddressFamily {
		InterNetwork,
		InterNetworkV6,
	}

	public enum CharGroup {
		LatinHankaku,
		CJKHankaku,
		CJKZenkaku,
	}

	public enum EOLType {
		Continue,
		CRLF,
		CR,
		LF,
	}

	public enum GenericResult {
		Succeeded,
		Failed,
	}

	/// <summary>
	/// The point arrays follow OpenTKImpl's layout: DrawTexture reads two source corners and four
	/// destination corners, while the draw calls read four corners in order around the shape.
	/// </summary>
	public interface IOpenTK {
		void CheckError(string head);
		void Color4(float r, float g, float b, float a);
		void DrawTexture(int textureID, PointF[] src, PointF[] dest);
		void DrawQuads(PointF[] dest);
		void DrawLineLoop(PointF[] dest);
		void BlendFunc(bool reverse_color);
		int CreateTexture(SelvotiaBitmap bmp);
		void DeleteTexture(int tid);
	}

	/// <summary>
	/// AttachSession and DetachSession move a TerminalSession on and off this control;
	/// DetachSession returns the session it removed.
	/// </summary>
	public interface IPlatformTerminalControl {
		Size RenderSize { get; }
		bool Selvotia_IsFocused { get; }
		void SetScrollBarStatus(ScrollBarValues values);
		TerminalSession CurrentSession { get; }
		void AttachSession(TerminalSession session);
		TerminalSession DetachSession();
		void ApplyRenderProfile(RenderProfile rp);
		double ActualWidth { get; }
		double ActualHeight { get; }
		void ManualFocus();
		void DataArrived();
	}

	public interface ISelvotiaMessageBoxService {
		void ShowInformationMessageBox(string text);
		bool ShowYesNoMessageBox(string text);
		void ShowWarningMessageBox(string message);
		void ShowWarningMessageBox(ISelvotiaForm owner, string message);
	}

	public interface ISelvotiaOSService {
		void CopyTextToClipboard(string text);
		void PlaySound(string resource_or_file);
		void CrashReport(Exception error, string logfile);
		void EnsureDirectory(string path);
		DateTime RenderingNow { get; }
		DateTime AppStartTime { get; }
		PointD DivDPI(PointD pt);
		IPAddress[] ResolveDns(string host);
		/// <summary>
		/// The connected socket comes back through result. On the Mac implementation this returns
		/// false and leaves result null.
		/// </summary>
		bool ConnectSocket(IPAddress addr, int port, int timeout, out PSocket result);
		void InvokeOnUIThread(Delegate dg, object[] args);
		/// <summary>
		/// Takes a parameterless callback; see VoidVoidDelegate.
		/// </summary>
		void AtNextIdle(VoidVoidDelegate action);
	}

	/// <summary>
	/// Shared code reaches every platform service through this one object; SelvotiaPlatformImpl
	/// provides it on the Mac.
	/// </summary>
	public interface ISelvotiaPlatform {
		IOpenTK GL { get; }
		ISelvotiaMessageBoxService MessageBox { get; }
		ISelvotiaWindowService WindowService { get; }
		ISelvotiaDialogFactory DialogFactory { get; }
		ISelvotiaOSService OS { get; }
		SelvotiaBitmap LoadBitmap(string resourceName);
		AbstractFontBitmap CreateFontBitmap(FontKey fontkey, bool clearCache);
		AbstractCaretProfile CreateCaretProfile(string resourceName);
		NonAsciiCharacterTextureCache CreateCharacterTextureCache(string fontName, Size pitch);
		Selvotia.Core.PreferenceBase Preferences { get; }
		Travis.IO.JSONObject SelvotiaServerPost(string method, Travis.IO.JSONObject input, out string errorMessage);
		string CurrentCultureLang { get; }
		Selvotia.Protocols.ITerminalConnection CreateNewSerialConnection(ISelvotiaMainWindow window, Selvotia.Protocols.SerialConnectionParam cp, Selvotia.Protocols.SerialTerminalSettings settings);
	}

	public interface ISelvotiaPlatformEvents {
		void RefereshMRUWindow();
	}

	/// <summary>
	/// Gives access to every open main window, and produces images that stand for sessions, such as
	/// a disconnected one.
	/// </summary>
	public interface ISelvotiaWindowService {
		ISelvotiaMainWindow[] MainWindowArray { get; }
		void ControlConnectionInterruptDialog(TerminalSession session, bool show);
		void ReserveRefreshTabBar(TerminalSession src);
		void UpdateCommandCandidates(TerminalSession session, WordTree wt, string[] current_cmd, bool refresh_required);
		SelvotiaBitmap CreateDisconnectedSessionImage(TerminalSession session);
		SelvotiaBitmap CreateSessionImage_LongTimeAgo();
		SelvotiaBitmap CreateSessionImage_StarwarsHostName(TerminalSession session);
	}

	/// <summary>
	/// Each member is a distinct bit, so modifiers combine with OR; for example, Control|Shift
	/// equals 3 and None tests as 0.
	/// </summary>
	[Flags]
	public enum ModifierKeys {
		None = 0,
		Control = 1,
		Shift = 2,
		Alt = 4,
	}

	public enum MouseOrTouchEventDevice {
		None,
		ButtonLeft,
		ButtonRight,
		ButtonMiddle,
		Touch,
		Unknown = None, MouseLeftButton = ButtonLeft, MouseRightButton = ButtonRight, MouseOtherButton = ButtonMiddle,
	}

	/// <summary>
	/// The callback shape used by AtNextIdle.
	/// </summary>
	public delegate void VoidVoidDelegate();
}
