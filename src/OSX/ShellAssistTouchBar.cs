/*
 * Supplies Touch Bar buttons for shell-assist candidates, plus a general-purpose custom-drawn
 * button view. ShellAssistTouchBar holds the current TerminalSession and gives out one identifier
 * for each entry in the session's TouchBarCandidates. When the Touch Bar asks for an item by
 * identifier, it parses the index back out and wraps a ShellAssistTouchBarItem for that candidate.
 * Each item draws the candidate text with the part already typed dimmed, and when pressed passes
 * the candidate back to the session. SelvotiaButton is a separate NSView that tracks mouse hover,
 * raises Activated on mouse down while enabled, and lays out an optional image beside or above its
 * title.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
using ObjCRuntime;

using Selvotia.TerminalEmulator;
using Selvotia.ShellAssist;

namespace Selvotia.OSX {
    /// <summary>
    /// Call FillForSession before the Touch Bar asks for identifiers or items; GetIDList returns an
    /// empty list until a session is set, while MakeItem reads _session directly.
    /// </summary>
    public class ShellAssistTouchBar : NSTouchBarDelegate, INSCandidateListTouchBarItemDelegate {
        private TerminalSession _session;
        /// <summary>
        /// Prefix for every item identifier; the candidate index is appended as decimal text, so
        /// index 3 becomes this prefix followed by 3.
        /// </summary>
        private const string MAIN_ID = "com.selvotia-terminal.shellassist";
        public ShellAssistTouchBar() {
        }

        public void FillForSession(TerminalSession session) {
            _session = session;
        }

        /// <summary>
        /// Numbers the candidates from 0 as they stand at the moment of the call, so three
        /// candidates give the prefix plus 0, 1 and 2; MakeItem later uses the same numbers to
        /// index the list.
        /// </summary>
        public string[] GetIDList() {
            if (_session == null)
                return new string[]{};
            var list = _session.TouchBarCandidates;
            string[] ar = new string[list.Count];
            for (int i = 0; i < list.Count; i++)
                ar[i] = MAIN_ID + i.ToString();
            return ar;
        }

        /// <summary>
        /// The parsed index must still be valid in the session's current candidate list. An
        /// identifier that does not parse gives an item with no view.
        /// </summary>
        public override NSTouchBarItem MakeItem(NSTouchBar touchBar, string identifier) {
            var list = _session.TouchBarCandidates;
            NSCustomTouchBarItem item = new NSCustomTouchBarItem(identifier);
            int i = ParseID(identifier);
            if (i >= 0) {
                var view = new ShellAssistTouchBarItem(_session, list[i]);
                item.View = view;
            }
            return item;
        }

        /// <summary>
        /// Returns the number after MAIN_ID, or -1 when the prefix is absent or the rest is not an
        /// integer; the prefix followed by 12 gives 12, the prefix followed by x gives -1.
        /// </summary>
        private static int ParseID(string id) {
            int n;
            if (id.StartsWith(MAIN_ID) && Int32.TryParse(id.Substring(MAIN_ID.Length), out n))
                return n;
            return -1;
        }
    }

    /// <summary>
    /// Button for one assist candidate; the font and attribute dictionaries are static, built once
    /// and shared by every instance.
    /// </summary>
    internal class ShellAssistTouchBarItem : NSButton {
        private static NSFont _font;
        private TerminalSession _session;
        private AssistCandidate _item;
        private static NSDictionary _normalTextDic;
        private static NSDictionary _currentInputTextDic;

        static ShellAssistTouchBarItem() {
            _font = NSFont.SystemFontOfSize(12);
            _normalTextDic = NSDictionary.FromObjectsAndKeys(new NSObject[] { _font }, new NSObject[] { NSStringAttributeKey.Font });
            _currentInputTextDic = NSDictionary.FromObjectsAndKeys(new NSObject[] { _font, NSColor.LightGray }, new NSObject[] { NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor });
        }

        /// <summary>
        /// Activated is wired to Send, so a press forwards this candidate to the session.
        /// </summary>
        public ShellAssistTouchBarItem(TerminalSession s, AssistCandidate c) {
            _item = c;
            _session = s;
            this.Title = c.text;
            Activated += Send;
        }

        /// <summary>
        /// Paints its own look instead of the standard button look: a dark gray rounded background,
        /// then the text with the first inputLen characters in light gray and the rest in white.
        /// For "git status" with inputLen 3, "git" is gray and " status" is white; with inputLen 0
        /// the whole string is white.
        /// </summary>
        public override void DrawRect(CGRect dirtyRect) {
            var roundRect = NSBezierPath.FromRoundedRect(this.Bounds, 4, 4);
            NSColor.DarkGray.Set();
            roundRect.Fill();
            roundRect.Dispose();

            NSMutableAttributedString attr = new NSMutableAttributedString(_item.text);
            if (_item.inputLen > 0) {
                attr.SetAttributes(NSMutableDictionary.FromObjectsAndKeys(new NSObject[] { _font, NSColor.LightGray }, new NSObject[] { NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor }), new NSRange(0, _item.inputLen));
            }
            attr.SetAttributes(NSMutableDictionary.FromObjectsAndKeys(new NSObject[] { _font, NSColor.White }, new NSObject[] { NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor }), new NSRange(_item.inputLen, _item.text.Length - _item.inputLen));

            CGRect rect = this.Bounds;
            // Measured with the font-only dictionary; the drawing attributes use the same font, so
            // the measured size matches the drawn text and centering holds.
            CGSize size = _item.text.StringSize(_normalTextDic);
            attr.DrawInRect(new CGRect(new CGPoint((rect.Width - size.Width) / 2, (rect.Height - size.Height) / 2), size));
        }

        /// <summary>
        /// Exceptions from sending are reported instead of escaping the Activated handler.
        /// </summary>
        void Send(object sender, EventArgs args) {
            try {
                _session.TrySendShellAssistCommand(_item);
            }
            catch (Exception ex) {
                RuntimeUtil.ReportException(ex);
            }
        }
    }


    /// <summary>
    /// Registered under this name so nib files can create it. Enable gates both hover highlighting
    /// and the Activated event.
    /// </summary>
    [Register("SelvotiaButton")]
    public class SelvotiaButton : NSView {
        public enum LayoutT {
            ImageIsLeft,
            ImageIsTop
        }

        private static NSDictionary _drawTextDic;
        private static NSDictionary _smallTextDic;

        protected bool _enable;
        protected bool _mouseHovering;
        protected string _title;
        protected NSImage _image;
        public event EventHandler Activated;
        protected LayoutT _layout;
        protected bool _useSmallText;
        protected bool _useRoundedRectBorder;

        static SelvotiaButton() {
            _drawTextDic = NSDictionary.FromObjectsAndKeys(new NSObject[] { NSFont.FromFontName("Helvetica", 14), NSColor.Black }, new NSObject[] { NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor });
            _smallTextDic = NSDictionary.FromObjectsAndKeys(new NSObject[] { NSFont.FromFontName("Helvetica", 11), NSColor.Black }, new NSObject[] { NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor });
        }

        public SelvotiaButton(IntPtr handle) : base (handle) {
        }

        [Export("initWithCoder:")]
        public SelvotiaButton(NSCoder coder) : base (coder) {
        }

        public SelvotiaButton() {
        }

        public bool Enable {
            get {
                return _enable;
            }
            set {
                _enable = value;
            }
        }

        public LayoutT Layout {
            get {
                return _layout;
            }
            set {
                _layout = value;
            }
        }

        public bool UseSmallText {
            get {
                return _useSmallText;
            }
            set {
                _useSmallText = value;
            }
        }

        public bool UseRoundedRectBorder {
            get {
                return _useRoundedRectBorder;
            }
            set {
                _useRoundedRectBorder = value;
            }
        }

        /// <summary>
        /// Loads a .png resource of the main bundle named by imagePath; a null or empty path means
        /// no image.
        /// </summary>
        public void SetTitle(string title, string imagePath) {
            SetTitle(title, string.IsNullOrEmpty(imagePath) ? null : new NSImage(NSBundle.MainBundle.PathForResource(imagePath, "png")));
        }

        /// <summary>
        /// Also sets _enable to true, so calling SetTitle re-enables a disabled button.
        /// </summary>
        public void SetTitle(string title, NSImage image) {
            _title = title;
            _enable = true;
            _image = image;
        }

        NSTrackingArea _trackingArea;

        public override void ViewDidMoveToWindow() {
            base.ViewDidMoveToWindow();
            UpdateTrackingAreas();
        }

        /// <summary>
        /// Replaces the previous tracking area with one covering the current Bounds, so areas do
        /// not pile up; ActiveAlways delivers enter and exit events even when the window is not
        /// key.
        /// </summary>
        public override void UpdateTrackingAreas() {
            if (_trackingArea != null) {
                RemoveTrackingArea(_trackingArea);
            }

            _trackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways, this, null);
            AddTrackingArea(_trackingArea);
        }

        public override void MouseDown(NSEvent theEvent) {
            base.MouseDown(theEvent);
            if (_enable && Activated != null) Activated(this, new EventArgs());
        }

        /// <summary>
        /// Hover changes only while enabled; the background also checks _enable, so a hover flag
        /// left set after disabling does not highlight.
        /// </summary>
        public override void MouseEntered(NSEvent theEvent) {
            base.MouseEntered(theEvent);
            if (_enable) {
                _mouseHovering = true;
                NeedsDisplay = true;
            }
        }

        public override void MouseExited(NSEvent theEvent) {
            base.MouseExited(theEvent);
            if (_enable) {
                _mouseHovering = false;
                NeedsDisplay = true;
            }
        }

        public override void DrawRect(CGRect dirtyRect) {
            base.DrawRect(dirtyRect);
            
            var ct = NSGraphicsContext.CurrentContext.CGContext;

            if (_useRoundedRectBorder) {
                DrawRoundedRectBackground(ct);
            }
            else {
                DrawRectBackground(ct);
            }

            CGSize baseSize = Bounds.Size;
            NSDictionary dic = _useSmallText ? _smallTextDic : _drawTextDic;
            CGSize textSize = _title.StringSize(dic);
            CGSize imageSize = _image == null ? CGSize.Empty : _image.Size;

            float ix, iy, tx, ty;
            // Image left of text: the combined width is centered, the text starts right after the
            // image, and each is centered vertically on its own. In 100x30 bounds with a 16x16
            // image and 50x17 text: ix 17, iy 7, tx 33, ty 6.5.
            if (_layout == LayoutT.ImageIsLeft) {
                CGSize contentSize = new CGSize(textSize.Width + imageSize.Width, Math.Max(textSize.Height, imageSize.Height));
                ix = (float)(baseSize.Width - contentSize.Width) / 2;
                iy = (float)(baseSize.Height - imageSize.Height) / 2;
                tx = ix + (float)imageSize.Width;
                ty = (float)(baseSize.Height - textSize.Height) / 2;
            }
            else {
                // Image above text: each is centered horizontally and the stacked height is
                // centered; the image starts at the top of the text, which is above it because y
                // grows upward in this unflipped view. In 80x60 bounds with 40x17 text and a 32x32
                // image: ty 5.5, tx 20, ix 24, iy 22.5.
                CGSize contentSize = new CGSize(Math.Max(textSize.Width, imageSize.Width), textSize.Height + imageSize.Height);
                tx = (float)(baseSize.Width - textSize.Width) / 2;
                ty = (float)(baseSize.Height - contentSize.Height) / 2;
                ix = (float)(baseSize.Width - imageSize.Width) / 2;
                iy = ty + (float)textSize.Height;
            }

            if (_image != null) { //draw image
                _image.Draw(new CGRect(new CGPoint(ix, iy), imageSize));
            }
            
            if (!string.IsNullOrEmpty(_title)) { //draw text
                _title.DrawInRect(new CGRect(tx, ty, textSize.Width, textSize.Height), dic);
            }
        }

        /// <summary>
        /// Fills white while enabled and hovered, otherwise with the standard control color, then
        /// strokes a 1-point dark gray border.
        /// </summary>
        protected void DrawRectBackground(CGContext ct) {
            NSColor bgcolor = _enable && _mouseHovering ? NSColor.White : NSColor.Control;
            ct.SetFillColor(bgcolor.CGColor);
            ct.FillRect(Bounds);
            ct.SetStrokeColor(NSColor.DarkGray.CGColor);
            ct.StrokeRectWithWidth(Bounds, 1);
        }

        /// <summary>
        /// Same colors and border as DrawRectBackground, but on a path with corner radius 4.
        /// </summary>
        protected void DrawRoundedRectBackground(CGContext ct) {
            NSColor bgcolor = _enable && _mouseHovering ? NSColor.White : NSColor.Control;
            ct.SetFillColor(bgcolor.CGColor);
            var roundRect = NSBezierPath.FromRoundedRect(Bounds, 4, 4);
            roundRect.Fill();
            roundRect.LineWidth = 1;
            NSColor.DarkGray.Set();
            roundRect.Stroke();
            roundRect.Dispose();
        }
    }
}
