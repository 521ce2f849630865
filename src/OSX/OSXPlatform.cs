/*
 * Supplies the macOS platform services: the OpenTK wrapper, message boxes, OS service, window
 * service, dialog factory and preferences, plus factory methods for carets, fonts, bitmaps and
 * non-ASCII character textures. Fonts, bitmaps, built-in animation carets and character texture
 * caches come from keyed caches, each given a function that builds a value from its key.
 * OSXWindowService lists main windows, queues tab refreshes for the next idle pass, draws session
 * images with AppKit text drawing and asks the main window controller to refresh the Touch Bar.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Selvotia.Core;
using Selvotia.Protocols;
using Selvotia.TerminalEmulator;
using Travis;

namespace Selvotia.OSX
{
	public class OSXPlatform : ISelvotiaPlatform
	{

		private OpenTKWrapper _openTKWrapper;
		private OSXMessageBox _messageboxes;
		private OSXService _os;
		private OSXWindowService _windowService;
		private OSXDialogFactory _dialogs;
		private SimpleCache<FontKey, FontBitmap> _fonts;
		private SimpleCache<string, SelvotiaBitmap> _bitmaps;
		private SimpleCache<string, BuiltInAnimationCaret> _carets;
		private SimpleCache<OSXNonAsciiCharacterTextureCache.Tag, OSXNonAsciiCharacterTextureCache> _nonAsciiCharacterTextureCaches;

		public OSXPlatform()
		{
			_openTKWrapper = new OpenTKWrapper();
			_os = new OSXService();
			_messageboxes = new OSXMessageBox();
			_windowService = new OSXWindowService();
			_dialogs = new OSXDialogFactory();

			// Entries are built from the key alone: a FontKey, a file or resource name, a caret
			// resource name, or a font name with a pitch.
			_fonts = new SimpleCache<FontKey, FontBitmap>((FontKey tag) => {
				return new FontBitmap(tag);
			});
			_bitmaps = new SimpleCache<string, SelvotiaBitmap>(OSXSelvotiaBitmap.FromFileOrResource);
			_carets = new SimpleCache<string, BuiltInAnimationCaret>((string resourceName) => {
				return new BuiltInAnimationCaret(resourceName);
			});
			_nonAsciiCharacterTextureCaches = new SimpleCache<OSXNonAsciiCharacterTextureCache.Tag, OSXNonAsciiCharacterTextureCache>((OSXNonAsciiCharacterTextureCache.Tag tag) => {
				return new OSXNonAsciiCharacterTextureCache(tag);
			});
		}

		//ISelvotiaPlatform
		public string CurrentCultureLang
		{
			get
			{
				// Culture names starting with "ja", such as "ja-JP", map to "ja"; every other
				// culture, including the invariant one with its empty name, maps to "en".
				string lang = System.Globalization.CultureInfo.CurrentCulture.Name;
				if (lang.StartsWith("ja")) return "ja";
				return "en";
			}
		}

		public Application.ISelvotiaDialogFactory DialogFactory
		{
			get
			{
				return _dialogs;
			}
		}


		public IOpenTK GL
		{
			get
			{
				return _openTKWrapper;
			}
		}


		public ISelvotiaMessageBoxService MessageBox
		{
			get
			{
				return _messageboxes;
			}
		}


		public ISelvotiaOSService OS
		{
			get
			{
				return _os;
			}
		}


		public PreferenceBase Preferences
		{
			get
			{
				return SelvotiaRoot.Preferences;
			}
		}


		public ISelvotiaWindowService WindowService
		{
			get
			{
				return _windowService;
			}
		}


		public AbstractCaretProfile CreateCaretProfile(string resourceName)
		{
			// Built-in animation names come from the caret cache. Other names are split at the
			// first hyphen: "rect-blink" gives RectCaret("blink"), and any other prefix, such as
			// "underline-blink", gives UnderlineCaret with the text after the hyphen. A name with
			// no hyphen gives RectCaret("blink").
			if (BuiltInAnimationCaret.NAMES.Contains(resourceName))
				return _carets.Get(resourceName);
			int i = resourceName.IndexOf('-');
			if (i == -1)
				return new RectCaret("blink");
			string part1 = resourceName.Substring(0, i);
			string part2 = resourceName.Substring(i + 1);
			if (part1 == "rect")
				return new RectCaret(part2);
			else
				return new UnderlineCaret(part2);
		}

		public NonAsciiCharacterTextureCache CreateCharacterTextureCache(string fontName, Size pitch)
		{
			// A null or empty font name is replaced by the default before the cache key is built,
			// so both cases share one cache entry.
			if (string.IsNullOrEmpty(fontName))
				fontName = SelvotiaRuntimeOpts.DefaultNonAsciiCharacterFontName; //use same default font to font backend
			return _nonAsciiCharacterTextureCaches.Get(new OSXNonAsciiCharacterTextureCache.Tag(fontName, pitch));
		}

		public AbstractFontBitmap CreateFontBitmap(FontKey key, bool clearCache)
		{
			// With clearCache set, the entry for key is removed before Get, so the bitmap comes
			// from the factory again rather than from an earlier entry.
			if (clearCache)
				_fonts.Remove(key);
			return _fonts.Get(key);
		}

		public ITerminalConnection CreateNewSerialConnection(Application.ISelvotiaMainWindow window, SerialConnectionParam cp, SerialTerminalSettings settings)
		{
			throw new NotImplementedException();
		}

		public SelvotiaBitmap LoadBitmap(string resourceName)
		{
			return _bitmaps.Get(resourceName);
		}

		public Travis.IO.JSONObject SelvotiaServerPost(string method, Travis.IO.JSONObject input, out string errorMessage)
		{
			return Application.SelvotiaUserService.Post(method, input, out errorMessage);
		}
	}

	class OSXWindowService : ISelvotiaWindowService
	{

		public OSXWindowService()
		{
		}

		public Application.ISelvotiaMainWindow[] MainWindowArray
		{
			get
			{
				return MainWindow.instances.ReadOnlyArray;
			}
		}

		public void ControlConnectionInterruptDialog(TerminalSession session, bool show)
		{
		}


		public void ReserveRefreshTabBar(TerminalSession session)
		{
			// Finds the window by the session's current compartment window index and skips a
			// missing or closing window. The refresh is queued with AtNextIdle, so it runs during
			// the next FlushIdleTasks in a rendering pass.
			MainWindow w = GEnv.GlobalCommands.FindWindowByIndex(session.CurrentCompartmentPtr.windowIndex) as MainWindow;
			if (w != null && !w.IsClosing)
			{
				GEnv.Platform.OS.AtNextIdle(delegate () {
					w.RefreshTab();
				});
			}

		}

		public SelvotiaBitmap CreateDisconnectedSessionImage(TerminalSession session)
		{
			string s = session.ConnectionParameter.Destination;
			NSDictionary attrs = NSDictionary.FromObjectsAndKeys(new NSObject[] {
				NSFont.FromFontName("Courier", 40f),
				NSColor.FromRgb(173, 216, 230)
			}, new NSObject[] {
				NSStringAttributeKey.Font,
				NSStringAttributeKey.ForegroundColor
			});

			// A null or empty destination is drawn as an empty string.
			string text = (string.IsNullOrEmpty(s) ? string.Empty : s);
			CGSize size = NSStringDrawing.StringSize(text, attrs);
			// Sizes are in points: 3 is added to the measured text width, then 20 across and 10
			// down for the frame. A 200 by 48 measurement gives a 223 by 58 frame, and with both
			// dpi ratios at 2.0 the image is created at 446 by 116.
			int textWidth = (int)(size.Width) + 3;
			int textHeight = (int)(size.Height);
			int width = textWidth + 20;
			int height = textHeight + 10;
			int actualWidth = (int)(width * SelvotiaRoot.Preferences.Fixed.dpiXRatio);
			int actualHeight = (int)(height * SelvotiaRoot.Preferences.Fixed.dpiYRatio);

			NSImage image = new NSImage(new CoreGraphics.CGSize(actualWidth, actualHeight));
			image.LockFocus();
			CGContext ctx = NSGraphicsContext.CurrentContext.CGContext;

			// The rounded rectangle is inset by 1 on each side of the unscaled frame, with corner
			// radii of 8; it is filled dark blue and stroked light blue, and the text is placed at
			// an offset of 10, 5.
			NSBezierPath path = NSBezierPath.FromRoundedRect(new CGRect(1.0f, 1.0f, width - 2, height - 2),8,8);

			ctx.SetFillColor(NSColor.FromRgb(0, 0, 139).CGColor);
			path.Fill();
			path.LineWidth=1.5f;
			ctx.SetStrokeColor(NSColor.FromRgb(173, 216, 230).CGColor);
			path.Stroke();


			NSStringDrawing.DrawInRect(text, new CGRect(10, 5, textWidth, textHeight), attrs);

            image.UnlockFocus();

            return new OSXSelvotiaBitmap(image);
		}

		public SelvotiaBitmap CreateSessionImage_LongTimeAgo()
		{
			NSColor color = NSColor.FromRgb(64, 158, 160);
			NSFont font = NSFont.FromFontName("Arial", 48f);
			NSDictionary attrs = NSDictionary.FromObjectsAndKeys(new NSObject[] {
				font,
				color,
				color
			}, new NSObject[] {
				NSStringAttributeKey.Font,
				NSStringAttributeKey.ForegroundColor,
				NSStringAttributeKey.StrokeColor
			});

			string s = "A long time ago in a galaxy far,\nfar away....";
			CGSize size = NSStringDrawing.StringSize(s, attrs);
			// The image is sized from the measured text scaled by the dpi ratios, while the text
			// is drawn into the unscaled measured rectangle starting at the origin.
			int actualWidth = (int)(size.Width * SelvotiaRoot.Preferences.Fixed.dpiXRatio);
			int actualHeight = (int)(size.Height * SelvotiaRoot.Preferences.Fixed.dpiYRatio);

			NSImage image = new NSImage(new CGSize(actualWidth, actualHeight));
			image.LockFocus();
			NSColor.FromRgba(0,0,0,255).SetFill();
			NSStringDrawing.DrawInRect(s, new CGRect(CGPoint.Empty, size), attrs);
			image.UnlockFocus();

			return new OSXSelvotiaBitmap(image);
		}

		public SelvotiaBitmap CreateSessionImage_StarwarsHostName(TerminalSession session)
		{
			string s = session.ConnectionParameter.Destination;
			// Splits the destination into two lines at half its length, rounded down:
			// "example.com" (11 characters) becomes "examp" and "le.com".
			s = s.Insert(s.Length / 2, "\n");
			NSColor color = NSColor.FromRgb(255, 215, 0);
			NSDictionary attrs = NSDictionary.FromObjectsAndKeys(new NSObject[] {
				NSFont.FromFontName("Arial", 120f),
				NSColor.Black,
				color,
				new NSNumber(3f)
			}, new NSObject[] {
				NSStringAttributeKey.Font,
				NSStringAttributeKey.ForegroundColor,
				NSStringAttributeKey.StrokeColor,
				NSStringAttributeKey.StrokeWidth
			});

			CGSize size = NSStringDrawing.StringSize(s, attrs);
			int actualWidth = (int)(size.Width * SelvotiaRoot.Preferences.Fixed.dpiXRatio);
			int actualHeight = (int)(size.Height * SelvotiaRoot.Preferences.Fixed.dpiYRatio);

			NSImage image = new NSImage(new CGSize(actualWidth, actualHeight));
			image.LockFocus();
			NSColor.FromRgba(0,0,0,255).SetFill();
			NSStringDrawing.DrawInRect(s, new CGRect(CGPoint.Empty, size), attrs);
			image.UnlockFocus();
			return new OSXSelvotiaBitmap(image);
		}
			
		public void UpdateCommandCandidates(TerminalSession session, ShellAssist.WordTree wt, string[] current_cmd, bool refresh_required)
		{
			if (refresh_required)
			{
				// Only refresh_required triggers a rebuild, which goes through the last
				// constructed MainWindowController and runs on the UI thread.
				MainWindowController.instance.RefreshTouchBar ();
			}
		}

	}
}
