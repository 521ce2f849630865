/*
 * Assembles the platform object that shared code reads its services through. The constructor takes
 * the message-box, window and dialog services from the caller and creates the OpenGL and OS
 * services itself. Each property then hands out that same instance for the object's lifetime. The
 * resource, font, caret, texture-cache, server and serial-connection factories return null here.
 * CLM holds process-wide static flags that control whether a forced garbage collection runs.
 */
using System;

using Selvotia;
using Selvotia.Application;
using Selvotia.Protocols;
using Selvotia.TerminalEmulator;
using Travis.IO;
using System.Net.Sockets;

namespace Selvotia.ClientOSX
{
	public class SelvotiaPlatformImpl : ISelvotiaPlatform
	{
		private IOpenTK _openTK;
		private ISelvotiaMessageBoxService _messageBox;
		private ISelvotiaWindowService _windowService;
		private ISelvotiaDialogFactory _dialogFactory;
		private ISelvotiaOSService _osService;
		/// <summary>
		/// One OpenTKImpl and one SelvotiaOSService are built per platform object. Callers share
		/// them through the GL and OS properties.
		/// </summary>
		public SelvotiaPlatformImpl(ISelvotiaMessageBoxService mb, ISelvotiaWindowService ws, ISelvotiaDialogFactory df)
		{
			_openTK = new OpenTKImpl();
			_messageBox = mb;
			_windowService = ws;
			_dialogFactory = df;
			_osService = new SelvotiaOSService();
		}
		public IOpenTK GL {
			get {
				return _openTK;
			}
		}
		public ISelvotiaMessageBoxService MessageBox {
			get {
				return _messageBox;
			}
		}
		public ISelvotiaWindowService WindowService {
			get {
				return _windowService;
			}
		}
		public ISelvotiaDialogFactory DialogFactory {
			get {
				return _dialogFactory;
			}
		}
		public ISelvotiaOSService OS {
			get {
				return _osService;
			}
		}


		public SelvotiaBitmap LoadBitmap(string resourceName) {
			return null;
		}

		public AbstractFontBitmap CreateFontBitmap(FontKey fontkey, bool clearCache) {
			return null;
		}

		public AbstractCaretProfile CreateCaretProfile(string resourceName) {
			return null;
		}

		public Selvotia.TerminalEmulator.NonAsciiCharacterTextureCache CreateCharacterTextureCache(string fontName, Size pitch) {
			return null;
		}

		Selvotia.Core.PreferenceBase _preferences;
		/// <summary>
		/// Nothing in this class assigns _preferences, so this property yields null.
		/// </summary>
		public Selvotia.Core.PreferenceBase Preferences {
			get {
				return _preferences;
			}
		}
		public Travis.IO.JSONObject SelvotiaServerPost(string method, Travis.IO.JSONObject input, out string errorMessage) {
			// An out parameter must be assigned on every path before the method returns.
			errorMessage = "";
			return null;
		}

		public string CurrentCultureLang {
			get {
				// The language code is fixed and does not follow the system locale.
				return "en_US";
			}
		}

		public ITerminalConnection CreateNewSerialConnection(ISelvotiaMainWindow window, SerialConnectionParam cp, SerialTerminalSettings settings) {
			return null;
		}
	}

	//CoLlection Manager
	public class CLM
	{
		/// <summary>
		/// Static and shared by the whole process. While it stays false, Collect does nothing.
		/// </summary>
		public static bool Collectible = false;
		public static bool Reduce = false;
		/// <summary>
		/// Forces a full collection only when Collectible has been set to true.
		/// </summary>
		public static void Collect() {
			if(Collectible)
				GC.Collect();
		}
		/// <summary>
		/// Sets Reduce to true; nothing in this class sets it back to false.
		/// </summary>
		public static void Reduced() {
			Reduce = true;
		}
	}
}
