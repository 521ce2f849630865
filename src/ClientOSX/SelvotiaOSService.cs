/*
 * Supplies the operating-system service for the Mac. Clipboard copy goes through the general
 * pasteboard; the rendering time is read from the clock at each access, the start time once at start.
 * DivDPI scales points by a fixed ratio, and the remaining members return at once with null or
 * false results.
 */
using System;
using AppKit;
using Foundation;

namespace Selvotia.ClientOSX
{
	class SelvotiaOSService : ISelvotiaOSService
	{
		public void CopyTextToClipboard(string text)
		{
			NSPasteboard pboard = NSPasteboard.GeneralPasteboard;
			// Clearing first drops every type the pasteboard held before, so readers see only the
			// new string.
			pboard.ClearContents();
			pboard.WriteObjects(new INSPasteboardWriting[]{new NSString(text)});
		}

		public void PlaySound(string resource_or_file)
		{
		}
		public void CrashReport(Exception error, string logfile)
		{
		}

		public void EnsureDirectory(string dir)
		{
		}


		public DateTime RenderingNow {
			get {
				return DateTime.Now;
			}
		}

		private static readonly DateTime _appStart = DateTime.Now;
		public DateTime AppStartTime {
			get {
				return _appStart;
			}
		}
		public PointD DivDPI(PointD pt)
		{
			// Each coordinate is scaled by 99/96; for example, an X of 96 becomes 99.
			return new PointD(pt.X*99/96, pt.Y*99/96);
		}

		public IPAddress[] ResolveDns(string host) {
			return null;
		}

		public bool ConnectSocket(IPAddress addr, int port, int timeout, out Selvotia.PSocket result) {
			result = null;
			return false;
		}

		public void InvokeOnUIThread(Delegate dg, object[] args) {
		}
		public void AtNextIdle(VoidVoidDelegate action) {
		}
	}
}
