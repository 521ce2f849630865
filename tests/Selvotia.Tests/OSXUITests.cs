using System;
using System.Drawing;
using System.Reflection;
using AppKit;
using CoreGraphics;
using Selvotia.OSX;
using Xunit;

namespace Selvotia.Tests {
	// The Mac user interface through the program's own code on the Xamarin.Mac stand-in: dialogs made from their nibs,
	// the clipboard, and window placement. They share the program's static state (MainWindow.LastActivatedWindow, the pasteboard).
	[Collection("Program")]
	public class OSXUITests {
		private static T Outlet<T>(object owner, string name) {
			return (T)owner.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}

		[Fact]
		public void CrashReportDialogShowsTheErrorAndClosesWithoutSending() {
			SR.Initialize();
			if(MainWindow.LastActivatedWindow == null)
				MainWindow.LastActivatedWindow = new MainWindow(IntPtr.Zero); // the dialog centres itself on it
			Exception error;
			try {
				throw new InvalidOperationException("disk on fire");
			}
			catch(Exception e) {
				error = e;
			}

			CrashReportDialog dlg = (CrashReportDialog)new CrashReportDialogController(error).Window;
			Assert.Equal(SR.CrashReportDialog_Title, dlg.Title);
			Assert.Equal(SR.CrashReportDialog_DontSendButton, Outlet<NSButton>(dlg, "_cancelButton").Title);
			string detail = Outlet<NSTextField>(dlg, "_detailedInfo").StringValue;
			Assert.StartsWith("disk on fire\n", detail);
			Assert.Contains(nameof(CrashReportDialogShowsTheErrorAndClosesWithoutSending), detail); // the stack trace

			Assert.False(dlg.ShowDialog()); // a sheet: nobody has answered it
			Assert.True(SelvotiaDialog.TryReOpen(dlg, null));
			Outlet<NSButton>(dlg, "_cancelButton").PerformClick(null);
			Assert.True(dlg.Terminated);
			Assert.False(dlg.IsVisible);
			Assert.False(SelvotiaDialog.TryReOpen(dlg, null));
		}

		[Fact]
		public void CopiedTextIsPastedBack() {
			OSXService os = new OSXService();
			os.CopyTextToClipboard("ls -l | grep 日本語");
			Assert.Equal("ls -l | grep 日本語", OSXUtil.GetTextFromClipboard());
			NSPasteboard.GeneralPasteboard.ClearContents();
			Assert.Equal(String.Empty, OSXUtil.GetTextFromClipboard());
		}

		[Fact]
		public void SoundThatCannotBeLoadedIsNotPlayed() {
			OSXService os = new OSXService();
			Assert.Null(Record.Exception(() => os.PlaySound("res:no_such_sound")));
		}

		// A built-in font with seven rows of characters (Font_Roman*): each glyph's texture region lies on its own row.
		[Fact]
		public void SevenRowFontGlyphsAreTakenFromTheirRow() {
			FontBitmap font = new FontBitmap(new FontKey { ID = "Font_Roman", fontType = FontKey.FontType.BuiltIn });
			PointF[] uv;
			font.TextureAt('0', out uv); // second row
			Assert.Equal(1f / 7, uv[0].Y, 4);
			Assert.Equal(2f / 7, uv[2].Y, 4);
		}

		[Fact]
		public void WindowsAreCentredOnTheirParentAndMovedDown() {
			MainWindow parent = new MainWindow(IntPtr.Zero);
			parent.SetFrame(new CGRect(100, 100, 600, 400), true);
			MainWindow child = new MainWindow(IntPtr.Zero);
			child.SetFrame(new CGRect(0, 0, 200, 100), true);
			OSXUtil.SetLocationToCenterWindow(child, parent);
			Assert.Equal(new CGRect(300, 250, 200, 100).ToString(), child.Frame.ToString());

			NSView v = new NSView(new CGRect(10, 50, 30, 20));
			OSXUtil.MoveBottom(v, 15);
			Assert.Equal(new CGRect(10, 35, 30, 20).ToString(), v.Frame.ToString());
		}
	}
}
