/*
 * A settings view edits a terminal render profile (font, caret, transition, background picture,
 * its alpha and placement) and shows the result live in a small preview terminal. Init fills the
 * combo boxes from the given profile and from the rendering resource collections, and builds a
 * preview-only session. Every selection change rebuilds a RenderProfile through
 * CreateRenderProfile and applies it to that session and its view. The _blockUI flag suppresses
 * these rebuilds while boxes are being filled or changed by code. A repeating timer animates text
 * in the preview, so SelvotiaDispose must be called to stop it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Foundation;
using Selvotia;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using Selvotia.TerminalEmulator;
using Selvotia.OSX;

namespace Selvotia
{
	[Register ("RenderProfileEditor")]
	public partial class RenderProfileEditor : NSView
	{
		/// <summary>
		/// Preview-only session whose document is drawn in _previewTerminal; it receives every
		/// rebuilt profile.
		/// </summary>
		private TerminalSession _transientSession;
		private NSTimer _timer;
		/// <summary>
		/// While true, selection-change handlers do nothing, so programmatic SelectItem calls don't
		/// trigger rebuilds or reenter the dialogs.
		/// </summary>
		private bool _blockUI = false;

		/// <summary>
		/// Parallel to the background combo box: entry i describes item i, and the trailing "select
		/// file" item has no entry.
		/// </summary>
		private List<RenderingResource.Tag> _backgroundPictureTagList;
		/// <summary>
		/// Parallel to the font combo box in the same way, with a trailing "select font" item.
		/// </summary>
		private List<FontKey> _fontKeyList;
		private Dictionary<string, string> _resourceFontDescriptions;
		private OSXTerminalControl _previewTerminal;
		
		//Called when created from unmanaged code
		public RenderProfileEditor (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		//initWithCoder:
		[Export ("initWithCoder:")]
		public RenderProfileEditor (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}


		private void ApplyText ()
		{
			_fontLabel.StringValue = SR.RenderProfileEditor_Font.WPFLabelTextToOSX ();
			_caretLabel.StringValue = SR.RenderProfileEditor_Caret.WPFLabelTextToOSX ();
			_transitionLabel.StringValue = SR.RenderProfileEditor_Transition.WPFLabelTextToOSX ();
			_backgroundLabel.StringValue = SR.RenderProfileEditor_Background.WPFLabelTextToOSX ();
			_imageStyleLabel.StringValue = SR.RenderProfileEditor_BackgroundLocation.WPFLabelTextToOSX ();
			_backgroundAlphaLabel.StringValue = SR.RenderProfileEditor_BackgroundAlpha.WPFLabelTextToOSX ();
			_simpleSettingButton.Title = SR.RenderProfileEditor_ResetToSimple.WPFLabelTextToOSX ();

			_previewLabel.StringValue = SR.RenderProfileEditor_Preview;
		}

		public OSXTerminalControl PreviewTerminal {
			get {
				return _previewTerminal;
			}
		}

		public void Init (NSWindow window, RenderProfile current)
		{
			// Kept true until every box is filled, because each FillComboBox attaches a handler
			// and then selects an item.
			_blockUI = true;

			//BackgroundBox
			_backgroundPictureTagList = CreateBackgroundList ();
			// Must run before the font box is filled, because it rebuilds
			// _resourceFontDescriptions, which FormatFontKey reads.
			_fontKeyList = CreateFontKeyList ();
			FillComboBox (_fontBox, _fontKeyList, current == null ? string.Empty : current.FontBitmap.Key.ID);
			if (_fontBox.SelectedIndex == -1)
				_fontBox.SelectItem (0);
			// Appended after the fonts so it is always the last item; OnFontChanged treats index
			// Count - 1 as a request for the font dialog, and CreateRenderProfile falls back to
			// FontKey.Default for it.
			_fontBox.Add (new NSString (SR.RenderProfileEditor_SelectFont));

			FillComboBox (this._backgroundBox, _backgroundPictureTagList, current == null || current.Background == null ? string.Empty : current.Background.name);
			_backgroundBox.Add (new NSString (SR.RenderProfileEditor_SelectFile));
			//TransitionBox
			FillComboBox (this._transitionBox, SelvotiaRoot.RenderingResource.CollectionOf (RenderingResource.Kind.Transition), current == null ? string.Empty : current.TransitionName);
			if (_transitionBox.SelectedIndex == -1)
				_transitionBox.SelectItem (0);
			//CaretBox
			FillComboBox (this._caretBox, SelvotiaRoot.RenderingResource.CollectionOf (RenderingResource.Kind.Caret), current == null ? string.Empty : current.CaretProfile.ID);
			if (_caretBox.SelectedIndex == -1)
				_caretBox.SelectItem (0);
			//Transparency
			FillComboBox (this._backgroundAlphaBox, Alpha_Descs, Alphas, current == null || current.Background == null ? 1 : current.Background.alpha);
			//BackgroundImageLocation
			FillComboBox (this._imageStyleBox, ImageStyle_Descs, string.Empty);
			// The enum value is used directly as the item index, so ImageStyle_Descs must follow
			// the ImageStyle order; CreateRenderProfile casts the index back the same way.
			_imageStyleBox.SelectItem (current == null || current.Background == null ? 0 : (int)current.Background.imageStyle);

			//Preview
			_previewTerminal = new OSXTerminalControl (new CGRect (_previewLabel.Frame.X, _previewLabel.Frame.Y - 150, 200, 150));
			AddSubview (_previewTerminal);
			_previewTerminal.CommonPart.Viewer.EnabledEx = false;
			_transientSession = new TerminalSession (null, new TerminalSettings ());
			_transientSession.IsPreviewMode = true;
			_transientSession.OpenCloseEffect = new Selvotia.Application.TerminalSessionOpenCloseEffect (_transientSession);
			_transientSession.StatusInfo.lastUserInputTime = DateTime.Now; //required 網掛け対策
			TerminalDocument doc = _transientSession.Terminal.GetDocument ();
			FillPreviewDocument (doc);

			_transientSession.InternalAttachView (_previewTerminal);

			_simpleSettingButton.Activated += new System.EventHandler (OnResetToSimpleSetting);

			DocumentUpdateNote note = new DocumentUpdateNote ();
			// An empty note makes the attached view draw the document filled above.
			_transientSession.NotifyViewsDataArrived (note);

			_blockUI = false;
			// Called only after the flag is cleared, because the guarded update would otherwise
			// return without doing anything.
			UpdateTransientSessionRenderProfile ();

			_timer = NSTimer.CreateRepeatingScheduledTimer (TimeSpan.FromSeconds (0.5), OnTimer);
			ApplyText ();
		}

		private List<RenderingResource.Tag> CreateBackgroundList ()
		{
			List<RenderingResource.Tag> list = new List<RenderingResource.Tag> ();
			// History pictures come first, keyed by full path and shown by file name, followed by
			// the built-in backgrounds.
			foreach (string path in SelvotiaRoot.Preferences.backgroundPictureFileHistory) {
				RenderingResource.Tag tag = new RenderingResource.Tag ();
				tag.id = path;
				tag.description = System.IO.Path.GetFileName (path);
				list.Add (tag);
			}
			list.AddRange (SelvotiaRoot.RenderingResource.CollectionOf (RenderingResource.Kind.Background));
			return list;
		}

		private List<FontKey> CreateFontKeyList ()
		{
			List<FontKey> keys = new List<FontKey> ();
			foreach (FontKey k in SelvotiaRoot.Preferences.Fonts.Keys) { //dictionaryのkeyと、listのkeyは別オブジェクト
				keys.Add (k);
			}
			_resourceFontDescriptions = new Dictionary<string, string> ();
			foreach (RenderingResource.Tag t in SelvotiaRoot.RenderingResource.CollectionOf (RenderingResource.Kind.Font)) {
				FontKey k = new FontKey ();
				k.fontType = FontKey.FontType.Resource;
				k.ID = t.id;
				keys.Add (k);
				// Dictionary.Add throws if two font resources share an id.
				_resourceFontDescriptions.Add (t.id, t.description);
			}
			return keys;
		}

		private void FillComboBox (NSComboBox cb, List<RenderingResource.Tag> elements, string current)
		{
			int selected = 0;
			int n = 0;
			foreach (RenderingResource.Tag t in elements) {
				cb.Add (new NSString (t.description));
				// With no match the first item stays selected; if several items match, the last
				// one wins.
				if (t.id == current)
					selected = n;
				n++;
			}
			cb.SelectItem (selected);
			// The background box gets its own handler because its last item opens a file panel.
			if (cb == _backgroundBox) {
				cb.SelectionChanged += new System.EventHandler (OnBackgroundBoxChanged);
			}
			else {
				cb.SelectionChanged += new System.EventHandler ((sender, args) => {
					UpdateTransientSessionRenderProfile ();
				});
			}
		}
		private void FillComboBox (NSComboBox cb, List<FontKey> fonts, string current)
		{
			int selected = 0;
			int n = 0;
			foreach (FontKey k in fonts) {
				cb.Add (new NSString (FormatFontKey (k)));
				// Only the ID is compared, so with one font at two sizes the later entry is
				// selected.
				if (k.ID == current)
					selected = n;
				n++;
			}
			cb.SelectItem (selected);
			cb.SelectionChanged += new System.EventHandler (OnFontChanged);
		}
		private void FillComboBox (NSComboBox cb, string[] descriptions, float[] values, float current)
		{
			int selected = -1;
			int n = 0;
			foreach (string s in descriptions) {
				cb.Add (new NSString (s));
				// values must be at least as long as descriptions; matching uses exact float
				// equality, and with no match nothing is selected.
				if (values[n] == current)
					selected = n;
				n++;
			}
			if (selected != -1)
				cb.SelectItem (selected);
			cb.SelectionChanged += new System.EventHandler ((sender, args) => {
				UpdateTransientSessionRenderProfile ();
			});
		}
		private void FillComboBox (NSComboBox cb, string[] descriptions, string current)
		{
			int selected = -1;
			int n = 0;
			foreach (string s in descriptions) {
				cb.Add (new NSString (s));
				if (descriptions[n] == current)
					selected = n;
				n++;
			}
			if (selected != -1)
				cb.SelectItem (selected);
			cb.SelectionChanged += new System.EventHandler ((sender, args) => {
				UpdateTransientSessionRenderProfile ();
			});
		}

		void OnBackgroundBoxChanged (object sender, EventArgs args)
		{
			if (_blockUI)
				return;
			_blockUI = true;
			try {
				// The last item is the "select file" entry. If the panel is cancelled the handler
				// returns without a rebuild, and the box stays on that entry.
				if (_backgroundBox.SelectedIndex == _backgroundBox.Count - 1) {
					NSOpenPanel op = new NSOpenPanel ();
					op.AllowedFileTypes = new string[] { "jpg", "png" };
					// 1 is the OK response of NSOpenPanel.RunModal.
					if (op.RunModal () == 1) {
						AddSelectedNewBackgroundPictureFile (op.Filename);
					}
					else
						return;
				}
				// Calls the unguarded update because this handler has set _blockUI itself.
				UpdateTransientSessionRenderProfile0 ();
			}
			finally {
				_blockUI = false;
			}
		}
		void OnFontChanged (object sender, EventArgs args)
		{
			if (_blockUI)
				return;
			_blockUI = true;
			try {
				if (_fontBox.SelectedIndex == _fontBox.Count - 1) {
					SelectFontDialog dlg = new SelectFontDialogController (
							_previewTerminal.GetRenderProfile ().FontBitmap.Key.ID).Window;
					// Only an explicit true accepts; false or null leaves the selection on the
					// "select font" item with no rebuild.
					bool? b = dlg.ShowDialog ();
					if (b == true) {
						AddFontList (dlg.ResultFontKey);
					}
					else
						return;
				}
				UpdateTransientSessionRenderProfile0 ();
			}
			finally {
				_blockUI = false;
			}
		}
		void OnResetToSimpleSetting (object sender, EventArgs args)
		{
			_blockUI = true;
			try {
				// Resets caret to item 1 and background, alpha (which becomes "0%") and transition
				// to item 0; font and image style stay as they are. Background item 0 is the
				// newest history picture when history is non-empty.
				_caretBox.SelectItem (1);
				_backgroundBox.SelectItem (0);
				_backgroundAlphaBox.SelectItem (0);
				_transitionBox.SelectItem (0);
				UpdateTransientSessionRenderProfile0 ();
			}
			finally {
				_blockUI = false;
			}
		}

		private void AddSelectedNewBackgroundPictureFile (string path)
		{
			RenderingResource.Tag tag = new RenderingResource.Tag ();
			tag.id = path;
			tag.description = System.IO.Path.GetFileName (path);
			// The same insert at index 0 on both the list and the box keeps them parallel.
			_backgroundPictureTagList.Insert (0, tag);
			_backgroundBox.Insert (new NSString (tag.description), 0);
			_backgroundBox.SelectItem (0);
			// Newest first; an existing copy of the path is not removed, so history can hold
			// duplicates.
			SelvotiaRoot.Preferences.backgroundPictureFileHistory.Insert (0, path);
			SelvotiaRoot.Preferences.ReserveSavePreference ();
		}

		private void AddFontList (FontKey key)
		{
			try {
				// IndexOf uses the key's equality. Removing the old entry from both the list and
				// the box keeps a re-chosen font from being listed twice.
				int index = _fontKeyList.IndexOf (key);
				if (index >= 0) {
					_fontKeyList.RemoveAt (index);
					_fontBox.RemoveAt (index);
				}

				_fontKeyList.Insert (0, key);
				_fontBox.Insert (new NSString (FormatFontKey (key)), 0);
				_fontBox.SelectItem (0);
				SelvotiaRoot.Preferences.Fonts.Add (key);
				SelvotiaRoot.Preferences.ReserveSavePreference ();
			}
			catch (Exception ex) {
				// Any exception is reported and swallowed, and steps done before it stay in place.
				RuntimeUtil.ReportException (ex);
			}
		}


		public void SelvotiaDispose ()
		{
			_timer.Invalidate (); //the run loop keeps a scheduled timer until it is invalidated
			_timer.Dispose ();
			_previewTerminal.DetachRenderingEvent ();
		}

		public RenderProfile CreateRenderProfile ()
		{
			// Out-of-range indexes yield an empty name; for example, with 3 tags the "select file"
			// item is index 3 and gives an empty string.
			string bgfilename = _backgroundBox.SelectedIndex < 0 || _backgroundBox.SelectedIndex >= _backgroundPictureTagList.Count ? string.Empty : _backgroundPictureTagList[(int)_backgroundBox.SelectedIndex].id;
			FontKey key = _fontBox.SelectedIndex < 0 || _fontBox.SelectedIndex >= _fontKeyList.Count ? FontKey.Default () : _fontKeyList[(int)_fontBox.SelectedIndex];
			// Caret and transition IDs are resolved by index, which works because those boxes were
			// filled in CollectionOf order.
			RenderProfile rp = new RenderProfile (key, SelvotiaRoot.RenderingResource.GetID (RenderingResource.Kind.Caret, (int)_caretBox.SelectedIndex));

			rp.Background.name = bgfilename;
			// With no alpha item selected the alpha is 0; otherwise index 2, for example, gives
			// 0.5.
			rp.Background.alpha = _backgroundAlphaBox.SelectedIndex == -1 ? 0 : Alphas[(long)_backgroundAlphaBox.SelectedIndex];
			rp.Background.imageStyle = (ImageStyle)(int)this._imageStyleBox.SelectedIndex;
			rp.TransitionName = SelvotiaRoot.RenderingResource.GetID (RenderingResource.Kind.Transition, (int)_transitionBox.SelectedIndex);

			try {
				rp.Background.Load ();
			}
			catch (Exception) {
				// A picture that fails to load is reported and cleared, so the profile is still
				// usable; errors from FontBitmap.Load are not caught.
				GEnv.Platform.MessageBox.ShowWarningMessageBox (string.Format (SR.RenderProfileEditor_FailedToLoad, rp.Background.name));
				rp.Background.Clear ();
			}
			rp.FontBitmap.Load ();

			return rp;
		}

		void UpdateTransientSessionRenderProfile ()
		{
			if (_blockUI)
				return;
			UpdateTransientSessionRenderProfile0 ();
		}
		void UpdateTransientSessionRenderProfile0 ()
		{
			RenderProfile rp = CreateRenderProfile ();
			_transientSession.SetRenderProfile (rp);
			_previewTerminal.ApplyRenderProfile (rp);
		}

		/// <summary>
		/// Rows 0 to 2 get sample text. Row 3 is left empty and remains the current line with caret
		/// column 0, which is where OnTimer writes.
		/// </summary>
		void FillPreviewDocument (TerminalDocument doc)
		{
			doc.Resize (15, 5);
			this.FillLine (doc, 0, "ABCDEFGHIJ");
			this.FillLine (doc, 1, "abcdefghij");
			this.FillLine (doc, 2, "!@#$%^&*()");
			this.FillLine (doc, 3, string.Empty);
		}
		void FillLine (TerminalDocument doc, int lineNumber, string line)
		{
			GLineManipulator manip = new GLineManipulator ();
			doc.CurrentLineNumber = lineNumber;
			doc.CaretColumn = 0;
			manip.Load (doc.CurrentLine, 0);
			// Makes room for the whole string before the characters are written one by one with
			// default decoration.
			manip.ExpandBuffer (line.Length);

			TextDecoration d = TextDecoration.ClonedDefault ();
			foreach (char ch in line) {
				manip.PutChar (ch, d);
			}

			doc.ReplaceCurrentLine (manip.Export ());
		}

		int _timerCount;
		private void OnTimer (NSTimer timer)
		{
			TerminalDocument doc = _transientSession.Terminal.GetDocument ();
			GLineManipulator manip = new GLineManipulator ();
			manip.Load (doc.CurrentLine, doc.CaretColumn);
			char ch = ' ';
			if (_timerCount < 10) {
				ch = (char)('0' + _timerCount);
				manip.PutChar (ch, TextDecoration.ClonedDefault ());
			}
			else {
				manip.BackCaret ();
			}
			// Trims everything after the caret, which removes the character stepped back over.
			manip.RemoveAfterCaret ();
			doc.ReplaceCurrentLine (manip.Export ());
			// The document caret has to follow the manipulator, or the next tick would start from
			// a stale column.
			doc.CaretColumn = manip.CaretColumn;

			DocumentUpdateNote note = new DocumentUpdateNote ();
			// On erase ticks the note carries a space.
			note.AppendChar (ch);
			_transientSession.NotifyViewsDataArrived (note);

			_timerCount++;
			if (_timerCount == 20)
				_timerCount = 0;
		}

		/// <summary>
		/// Parallel to Alpha_Descs: index i of one matches index i of the other, for example 0.8
		/// with "20%".
		/// </summary>
		private static float[] Alphas = new float[] { 1.0f, 0.8f, 0.5f, 0.3f };
		private static string[] Alpha_Descs = new string[] { 
		"0%", "20%", "50%", "80%" };
		private static string[] ImageStyle_Descs = new string[] { 
		SR.RenderProfileEditor_Scale, 
		SR.RenderProfileEditor_Aspect, 
		SR.RenderProfileEditor_TopLeft, 
		SR.RenderProfileEditor_TopRight, 
		SR.RenderProfileEditor_BottomLeft, 
		SR.RenderProfileEditor_BottomRight};

		private string FormatFontKey (FontKey k)
		{
			// A system font shows as its ID and size with one decimal, for example size 12 gives
			// "12.0pt"; a resource font shows its description with a built-in suffix; anything
			// else shows its bare ID.
			if (k.fontType == FontKey.FontType.SystemInstalled)
				return string.Format ("{0} {1:F1}pt", k.ID, k.size);
			if (_resourceFontDescriptions.ContainsKey (k.ID))
				return string.Format ("{0} {1}", _resourceFontDescriptions[k.ID], SR.RenderProfileEditor_BuiltIn);
			return k.ID;
		}
	}
}
