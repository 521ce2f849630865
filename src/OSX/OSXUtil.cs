/*
 * Static helpers for the macOS UI: shifting view frames, turning label text with underscore
 * accelerator markers into plain macOS text, centering windows, reading clipboard text, and
 * cutting one tile out of an image grid.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

using AppKit;
using Foundation;
using CoreGraphics;

using Selvotia.Core;

namespace Selvotia.OSX
{
    public static class OSXUtil
    {
        /// <summary>
        /// Subtracts vy from the frame origin's Y. In unflipped parent coordinates this moves the
        /// view down by vy.
        /// </summary>
        public static void MoveBottom(NSView v, float vy) {
            CGRect r = v.Frame;
            v.SetFrameOrigin(new CGPoint(r.X, r.Y - vy));
        }

        //internal由来の「_」を削除する
        public static string WPFLabelTextToOSX(this string src) {
            // For Japanese, removes a four-character "(_X)" marker, so "File(_F)" becomes "File".
            // Any other language strips every underscore, so "_Open" becomes "Open".
            if(SelvotiaRoot.Preferences.Fixed.OSLang == "ja") {
                int p = src.IndexOf("(_");
                if(p != -1 && src[p + 3] == ')')
                    src = src.Remove(p, 4);
            }
            else {
                src = src.Replace("_", String.Empty);
            }
            return src;
        }
        //internal由来の「_」と「...」を削除する
        public static string WPFButtonTextToOSX(string src) {
            // After the underscore handling, a trailing ellipsis is dropped, so "Save..." becomes
            // "Save".
            src = WPFLabelTextToOSX(src);
            if(src.EndsWith("..."))
                src = src.Substring(0, src.Length - 3);

            return src;
        }

        //centerをparentに合わせる
        public static void SetLocationToCenterWindow(NSWindow window, NSWindow parent) {
            CGSize so = window.Frame.Size;

            CGRect r = parent.Frame;

            // Offsets the parent's origin by half the size difference so the two centres match. A
            // window larger than its parent gets a negative offset.
            CGPoint po = new CGPoint(r.Location.X + (r.Size.Width - so.Width) / 2, r.Location.Y + (r.Size.Height - so.Height) / 2);

            window.SetFrame(new CGRect(po, so), true);
        }

        // クリップボードの文字列を返す。クリップボードが文字列データでない場合は空文字列を返す
        public static string GetTextFromClipboard() {
            // Returns an empty string when the pasteboard has no string or the call throws.
            try {
                //use String
                return NSPasteboard.GeneralPasteboard.GetStringForType((string)NSPasteboard.NSStringType) ?? String.Empty;
            }
            catch(Exception) {
                return String.Empty;
            }
        }

        /// <summary>
        /// x and y are the tile's column and row counted from the top-left. Because image y grows
        /// upward, row y starts at height - pitchH*(y+1): for a 100-high image with pitch 16, row 0
        /// starts at y 84.
        /// </summary>
        public static NSImage CropImage(NSImage img, int pitchW, int pitchH, int x, int y) {
            NSImage cropped = new NSImage(new CGSize(pitchW,pitchH));
            cropped.LockFocus();
            img.DrawInRect(new CGRect(CGPoint.Empty, cropped.Size), new CGRect(new CGPoint(pitchW * x, img.Size.Height - pitchH * (y+1)), cropped.Size), NSCompositingOperation.Copy, 1);
            cropped.UnlockFocus();
            return cropped;
        }
    } //OSXUtil
    
} //Selvotia.OSX
