/*
 * Provides the macOS OS services: start time and current time, a lock-protected queue of idle
 * tasks, TCP connections, clipboard text, crash reporting, directory creation, main-thread
 * invocation, sound playback and DNS lookup. Tasks queued with AtNextIdle from any thread run when
 * FlushIdleTasks is called, which the rendering pass does after the session idle events.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Net.Sockets;
using AppKit;
using Foundation;
using Travis;


namespace Selvotia.OSX
{
	class OSXService : NSObject, ISelvotiaOSService
	{
        /// <summary>
        /// Keeps the last started audio player referenced after PlaySound returns.
        /// </summary>
        protected NSObject _player;

		public OSXService()
		{

		}

		public DateTime AppStartTime
		{
			get
			{
				return _appStart;
			}
		}


		public DateTime RenderingNow
		{
			get
			{
				return DateTime.Now;
			}
		}

		private List<VoidVoidDelegate> _idleTasks = new List<VoidVoidDelegate>();

		/// <summary>
		/// Appends under the list lock, so other threads can queue tasks while a flush is running.
		/// </summary>
		public void AtNextIdle(VoidVoidDelegate action)
		{
			lock (_idleTasks)
			{
				_idleTasks.Add(action);
			}
		}

		public void FlushIdleTasks()
		{
			if (_idleTasks.Count == 0)
				return;
			// Tasks are copied and the list cleared under the lock, then run outside it, so a task
			// that calls AtNextIdle adds to the emptied list and runs in the next flush, not this
			// one.
			VoidVoidDelegate[] tasks;
			lock (_idleTasks)
			{
				tasks = _idleTasks.ToArray();
				_idleTasks.Clear();
			}
			foreach (VoidVoidDelegate a in tasks)
				a();
		}

		public bool ConnectSocket(IPAddress addr, int port, int timeout /*[msec]*/, out PSocket result)
		{
			Socket s = new Socket(addr.Original.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			s.Connect(new IPEndPoint(addr.Original, port));
			result = new OSXSocket(s);
			return true;

		}

		public void CopyTextToClipboard(string text)
		{
			NSPasteboard.GeneralPasteboard.ClearContents();
			NSPasteboard.GeneralPasteboard.SetStringForType(text, NSPasteboard.NSStringType);
		}

		public void CrashReport(Exception error, string logfile)
		{
			CrashReportDialogController cont = new CrashReportDialogController(error);
			cont.Window.ShowDialog();
			//system can't init second window. so we finish after dialog
			NSApplication.SharedApplication.Terminate(MainWindow.LastActivatedWindow);
		}

		public PointD DivDPI(PointD pt)
		{
			return pt; //at this point, there is only one mode
		}


        public void EnsureDirectory(string path)
        {
            // An existing directory returns at once; an IOException from creation is ignored,
            // while other exceptions reach the caller.
            if (System.IO.Directory.Exists(path))
                return; //already existing
            try
            {
                System.IO.Directory.CreateDirectory(path);
            }
            catch (System.IO.IOException)
            {
            }
        }

		public void InvokeOnUIThread(Delegate dg, object[] args)
		{
            // The delegate runs on the main thread; any exception it throws goes to
            // RuntimeUtil.ReportException instead of reaching the caller.
            this.InvokeOnMainThread(delegate() {
                try
                {
                    dg.DynamicInvoke(args);
                }
                catch (Exception ex)
                {
                    RuntimeUtil.ReportException(ex);
                }
            });
		}

		public void PlaySound(string resource_or_file)
		{
            AVFoundation.AVAudioPlayer player;
            // A "res:" prefix names a bundle resource loaded with the wav extension, so "res:beep"
            // reads beep.wav from the main bundle; anything else is treated as a file path.
            if (resource_or_file.StartsWith("res:")) {
				NSData data = NSData.FromFile(NSBundle.MainBundle.PathForResource(resource_or_file.Substring(4), "wav"));//probably... we don't always hold wav format as resource
                player = AVFoundation.AVAudioPlayer.FromData(data);
			}
			else {
                player = AVFoundation.AVAudioPlayer.FromUrl(NSUrl.FromFilename(resource_or_file));
			}
			if (player == null) //no such file, or not a playable one
				return;
			player.PrepareToPlay();
			player.Play();
            _player = player;
		}


		public IPAddress[] ResolveDns(string host)
		{
			try
			{
				// Each System.Net address is wrapped in the project's IPAddress type, in the same
				// order; a SocketException becomes an IOException that names the host.
				System.Net.IPAddress[] ips = System.Net.Dns.GetHostAddresses(host);
				IPAddress[] r = new IPAddress[ips.Length];
				for (int i = 0; i < ips.Length; i++)
					r[i] = new IPAddress(ips[i]);
				return r;
			}
			catch (SocketException)
			{
				//.NET docs: may rise SocketException. transform exception.
				throw new IOException(string.Format("Failed to lookup {0}", host));
			}
		}

		/// <summary>
		/// Set when the type is initialized, and returned by AppStartTime.
		/// </summary>
		public static DateTime _appStart = DateTime.Now;
	}
}
