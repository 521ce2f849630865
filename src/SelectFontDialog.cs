/*
 * A modal sheet for choosing a fixed-pitch font, a size and the yen-mark option, showing a live
 * preview of sample text. Its controller carries the starting font name into the nib-loaded
 * dialog. AwakeFromNib reads that name, fills the name and size combo boxes, and wires their
 * change events to the preview. The lists of font names and sizes are static, so they are built
 * once and reused by every later dialog. Pressing OK packs the current choices into a FontKey that
 * is read back through ResultFontKey.
 */
using System;
using System.Collections.Generic;

using Foundation;
using AppKit;
using CoreGraphics;

using Selvotia.OSX;
using Selvotia.TerminalEmulator;

namespace Selvotia
{
    /// <summary>
    /// The combo-box indexes must line up with the static lists, because CreateFontKey reads both
    /// lists by the boxes' selected indexes.
    /// </summary>
    [Register("SelectFontDialog")]
    public class SelectFontDialog : SelvotiaDialog
    {
        /// <summary>
        /// Names of fixed-pitch fonts, filled the first time a dialog is built and shared by all
        /// instances.
        /// </summary>
        private static List<string> system_font_list;
        /// <summary>
        /// Shared list of offered sizes: 8 through 12, then 14 through 24 in steps of 2, eleven
        /// values in all.
        /// </summary>
        private static List<float> system_font_sizes;
        private string _initialSelectedFont;

        private FontKey _resultFontKey;

        /// <summary>
        /// Set while the font box is being filled so that the selection events this raises do not
        /// redraw the preview.
        /// </summary>
        bool _blockUI;

        public SelectFontDialog(IntPtr handle) : base(handle)
        {
            _dialogStyle = Style.Sheet;
        }

        [Export("initWithCoder:")]
        public SelectFontDialog(NSCoder coder)
            : base(coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            var wc = WindowController as SelectFontDialogController;
            // The font name must already be on the controller when the nib wakes, because
            // Construct reads it only here.
            Construct(wc._argFontName);
            ApplyText();
        }

        private void ApplyText()
        {
            Title = SR.SelectFontDialog_Title;
            _fontNameLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.SelectFontDialog_FontName);
            _fontSizeLabel.StringValue = OSXUtil.WPFLabelTextToOSX(SR.SelectFontDialog_FontSize);
            _yenmarkAsBackslash.Title = SR.SelectFontDialog_YenMark;
            _cancelButton.Title = SR.Common_Cancel;
            _previewLabel.StringValue = SR.SelectFontDialog_Preview;
        }

        private void Construct(string selected_font)
        {
            _initialSelectedFont = selected_font;

            if (system_font_list == null)
            {
                // Shows a loading message in the title while the font list is filled.
                // FillFontComboBoxMT puts the normal title back.
                Title = SR.SelectFontDialog_MsgFillFont;
                // The fill runs on the calling thread here, before the size box is set up below.
                AsyncFillFontList(NSFontManager.SharedFontManager.AvailableFontNamesWithTraits(NSFontTraitMask.FixedPitch));
            }
            else
            {
                FillFontComboBoxMT();
            }

            if (system_font_sizes == null)
            {
                system_font_sizes = new List<float>();
                for (float s = 8; s <= 12; s++)
                    system_font_sizes.Add(s);
                for (float s = 14; s <= 24; s += 2)
                    system_font_sizes.Add(s);
            }

            foreach (float size in system_font_sizes)
            {
                _sizeBox.Add(new NSString(size.ToString("F0")));
            }

            // Index 4 of the size list is 12, which makes 12 the starting size.
            _sizeBox.SelectItem(4);

            _fontNameBox.SelectionChanged += UpdatePreview;
            _sizeBox.SelectionChanged += UpdatePreview;
            _okButton.Activated += OnOK;
            _cancelButton.Activated += delegate (object sender, EventArgs args) {
                this.TerminateModal();
            };

            // Draws the first preview once both boxes have a selection.
            UpdatePreview();
        }

        /// <summary>
        /// Copies the font names into the shared list and fills the combo box. Any exception is
        /// sent to the crash reporter instead of being thrown.
        /// </summary>
        private void AsyncFillFontList(object ff_)
        {
            try
            {
                system_font_list = new List<string>();
                foreach (string f in (string[])ff_)
                    system_font_list.Add(f);

                FillFontComboBoxMT();
            }
            catch (Exception ex)
            {
                GEnv.Platform.OS.CrashReport(ex, string.Empty);
            }
        }

        private void FillFontComboBoxMT()
        {
            _blockUI = true;

            // Items are added in list order so that combo index i means system_font_list[i]. The
            // starting font is selected when its name matches exactly.
            for (int i = 0; i < system_font_list.Count; i++)
            {
                string f = system_font_list[i];
                _fontNameBox.Add(new NSString(f));

                if (f == _initialSelectedFont)
                    _fontNameBox.SelectItem(i);
            }

            // If the starting font is not among the fixed-pitch fonts, the first font is chosen.
            if (_fontNameBox.SelectedIndex == -1)
                _fontNameBox.SelectItem(0);

            Title = SR.SelectFontDialog_Title;

            _blockUI = false;
        }

        /// <summary>
        /// Stores the choice and marks the result as accepted. Cancel ends the modal session
        /// without setting either of these.
        /// </summary>
        private void OnOK(object sender, EventArgs a)
        {
            _resultFontKey = CreateFontKey();
            _dialogResult = true;
            this.TerminateModal();
        }

        /// <summary>
        /// Set only by OnOK.
        /// </summary>
        public FontKey ResultFontKey
        {
            get
            {
                return _resultFontKey;
            }
        }


        /// <summary>
        /// Event entry point for both combo boxes. It does nothing while _blockUI is set and
        /// reports exceptions instead of letting them reach AppKit.
        /// </summary>
        private void UpdatePreview(object sender, EventArgs args)
        {
            try
            {
                if (!_blockUI)
                    UpdatePreview();
            }
            catch (Exception ex)
            {
                RuntimeUtil.ReportException(ex);
            }
        }

        private void UpdatePreview()
        {
            if (_fontNameBox.SelectedIndex == -1)
                return;

            _previewImage.Image = CreateFontSample(CreateFontKey(), _previewImage.Frame.Size);
        }

        /// <summary>
        /// Renders three lines of sample text in white on black, centered in an image the size of
        /// the preview. The rest of the image is filled with a fully transparent color. The font is
        /// disposed once drawing ends.
        /// </summary>
        private NSImage CreateFontSample(FontKey k, CGSize picsize)
        {
            var f = NSFont.FromFontName(k.ID, k.size);
            NSDictionary d = NSDictionary.FromObjectsAndKeys(
                new NSObject[] { f, NSColor.White, NSColor.Black },
                new NSObject[] { NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.BackgroundColor });

            string str = "ABCDEFGHIJ\n1234567890\n!@#$%^&*()";

            var textsize = str.StringSize(d);

            var im = new NSImage(picsize);
            im.LockFocus();
            NSColor.FromWhite(0, 0).Set();
            NSBezierPath.FillRect(new CGRect(CGPoint.Empty, picsize));
            str.DrawInRect(new CGRect((picsize.Width - textsize.Width) / 2, (picsize.Height - textsize.Height) / 2, textsize.Width, textsize.Height), d);
            im.UnlockFocus();
            f.Dispose();

            return im;
        }

        /// <summary>
        /// Anti-aliasing is always off in the returned key. The font and size come from the shared
        /// lists by the boxes' selected indexes.
        /// </summary>
        private FontKey CreateFontKey()
        {
            var k = new FontKey();
            k.fontType = FontKey.FontType.SystemInstalled;
            k.ID = system_font_list[(int)_fontNameBox.SelectedIndex];
            k.size = system_font_sizes[(int)_sizeBox.SelectedIndex];
            k.antiAlias = false;
            k.yenMarkAsBackslash = this._yenmarkAsBackslash.State == NSCellStateValue.On;
            return k;
        }

        /// <summary>
        /// Treats a font as suitable when, at size 12, "@" and "i" differ in width by no more than
        /// 3. Any failure in loading or measuring gives false.
        /// </summary>
        private static bool IsFineForTerminal(string ff)
        {
            try
            {
                NSDictionary d = NSDictionary.FromObjectsAndKeys(new NSObject[] { NSFont.FromFontName(ff, 12) }, new NSObject[] { NSStringAttributeKey.Font });
                var wi = "i".StringSize(d);
                var wa = "@".StringSize(d);
                return Math.Abs(wa.Width - wi.Width) <= 3;
            }
            catch (Exception)
            {
                return false;
            }
        }

        [Outlet]
        AppKit.NSButton _cancelButton { get; set; }

        [Outlet]
        AppKit.NSComboBox _fontNameBox { get; set; }

        [Outlet]
        AppKit.NSTextField _fontNameLabel { get; set; }

        [Outlet]
        AppKit.NSTextField _fontSizeLabel { get; set; }

        [Outlet]
        AppKit.NSButton _okButton { get; set; }

        [Outlet]
        AppKit.NSImageView _previewImage { get; set; }

        [Outlet]
        AppKit.NSTextField _previewLabel { get; set; }

        [Outlet]
        AppKit.NSComboBox _sizeBox { get; set; }

        [Outlet]
        AppKit.NSButton _yenmarkAsBackslash { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and nulls it so it is not used again.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_fontNameBox != null)
            {
                _fontNameBox.Dispose();
                _fontNameBox = null;
            }

            if (_fontNameLabel != null)
            {
                _fontNameLabel.Dispose();
                _fontNameLabel = null;
            }

            if (_sizeBox != null)
            {
                _sizeBox.Dispose();
                _sizeBox = null;
            }

            if (_fontSizeLabel != null)
            {
                _fontSizeLabel.Dispose();
                _fontSizeLabel = null;
            }

            if (_yenmarkAsBackslash != null)
            {
                _yenmarkAsBackslash.Dispose();
                _yenmarkAsBackslash = null;
            }

            if (_previewImage != null)
            {
                _previewImage.Dispose();
                _previewImage = null;
            }

            if (_previewLabel != null)
            {
                _previewLabel.Dispose();
                _previewLabel = null;
            }

            if (_cancelButton != null)
            {
                _cancelButton.Dispose();
                _cancelButton = null;
            }

            if (_okButton != null)
            {
                _okButton.Dispose();
                _okButton = null;
            }
        }
    }

    /// <summary>
    /// Window controller that carries the starting font name to the dialog's AwakeFromNib.
    /// </summary>
    [Register("SelectFontDialogController")]
    public class SelectFontDialogController : SelvotiaWindowController
    {
        public string _argFontName;

        public SelectFontDialogController(IntPtr handle)
            : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public SelectFontDialogController(NSCoder coder)
            : base(coder)
        {
        }

        /// <summary>
        /// Loads the SelectFontDialog nib and keeps the font name for the dialog to read.
        /// </summary>
        public SelectFontDialogController(string fontName)
            : base("SelectFontDialog")
        {
            _argFontName = fontName;
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

        public new SelectFontDialog Window
        {
            get { return (SelectFontDialog)base.Window; }
        }
    }
}
