// Stand-in for Xamarin.Mac's NSObject and NSCoder. Main-thread calls go through the stand-in's run loop (RunLoop.cs).
using System;

namespace Foundation
{
	public class NSObject : IDisposable
	{
		public NSObject() { }

		public virtual void AwakeFromNib() { }

		// Runs the action on the main thread and waits for it; runs it at once on the main thread or when no loop runs.
		public void InvokeOnMainThread(Action action) { MainLoop.Invoke(action); }

		// Queues the action for the main thread.
		public void BeginInvokeOnMainThread(Action action) { MainLoop.BeginInvoke(action); }

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing) { }
	}

	// Nothing is archived: the nib loader hands a fresh coder to the views' (NSCoder) constructors.
	public class NSCoder : NSObject
	{
		public NSCoder() { }
	}
}
