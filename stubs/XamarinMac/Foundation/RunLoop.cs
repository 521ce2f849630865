// Stand-in for the Cocoa main run loop: one thread runs queued main-thread work and NSTimer timers until it is stopped;
// after each piece of work or timer comes AppKit's display pass.
// Also NSTimer, NSNotification, NSNotificationCenter, NSNotificationQueue and NSPostingStyle of Xamarin.Mac's Foundation.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Foundation
{
	internal static class MainLoop
	{
		private static readonly object _lock = new object();
		private static readonly Queue<Action> _queue = new Queue<Action>();
		private static readonly List<NSTimer> _timers = new List<NSTimer>();
		private static Thread _thread; // the thread that runs the loop, null when none runs
		private static bool _stop;

		public static bool IsRunning {
			get { lock(_lock) return _thread != null; }
		}

		public static void Invoke(Action action) {
			ManualResetEventSlim done = null;
			Exception error = null;
			lock(_lock) {
				if(_thread != null && _thread != Thread.CurrentThread) {
					done = new ManualResetEventSlim();
					_queue.Enqueue(delegate {
						try { action(); }
						catch(Exception e) { error = e; }
						finally { done.Set(); }
					});
					Monitor.PulseAll(_lock);
				}
			}
			if(done == null) {
				action();
				return;
			}
			done.Wait();
			if(error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
		}

		public static void BeginInvoke(Action action) {
			lock(_lock) {
				_queue.Enqueue(action);
				Monitor.PulseAll(_lock);
			}
		}

		public static void AddTimer(NSTimer timer) {
			lock(_lock) {
				_timers.Add(timer);
				Monitor.PulseAll(_lock);
			}
		}

		public static void RemoveTimer(NSTimer timer) {
			lock(_lock) _timers.Remove(timer);
		}

		// Makes the calling thread the main thread; Run then serves it until Stop.
		public static void Begin() {
			lock(_lock) {
				if(_thread != null && _thread != Thread.CurrentThread)
					throw new InvalidOperationException("the main loop already runs on another thread");
				_thread = Thread.CurrentThread;
				_stop = false;
			}
		}

		public static void Stop() {
			lock(_lock) {
				_stop = true;
				Monitor.PulseAll(_lock);
			}
		}

		public static void Run() {
			try {
				while(true) {
					Action work = null;
					NSTimer due = null;
					lock(_lock) {
						if(_stop)
							return;
						if(_queue.Count > 0)
							work = _queue.Dequeue();
						else {
							DateTime now = DateTime.UtcNow;
							DateTime next = DateTime.MaxValue;
							foreach(NSTimer t in _timers) {
								if(t.FireTime <= now) {
									due = t;
									break;
								}
								if(t.FireTime < next)
									next = t.FireTime;
							}
							if(due == null) {
								TimeSpan wait = next == DateTime.MaxValue ? TimeSpan.FromMilliseconds(500) : next - now;
								Monitor.Wait(_lock, wait);
								continue;
							}
							due.FireTime = now + due.Interval;
						}
					}
					if(work != null)
						work();
					else
						due.Fire();
					AppKit.NSWindow.DisplayAll();
				}
			}
			finally {
				End();
			}
		}

		// The loop is over: work queued until now runs on this thread, later work runs on its caller's thread.
		private static void End() {
			List<Action> rest;
			lock(_lock) {
				_thread = null;
				rest = new List<Action>(_queue);
				_queue.Clear();
				_timers.Clear();
			}
			foreach(Action a in rest)
				a();
		}
	}

	public class NSTimer : NSObject
	{
		private readonly Action<NSTimer> _action;

		private NSTimer(TimeSpan interval, Action<NSTimer> action) {
			Interval = interval;
			_action = action;
			FireTime = DateTime.UtcNow + interval;
		}

		internal TimeSpan Interval { get; private set; }
		internal DateTime FireTime { get; set; }

		public static NSTimer CreateRepeatingScheduledTimer(TimeSpan interval, Action<NSTimer> action) {
			NSTimer t = new NSTimer(interval, action);
			// The timer always goes on MainLoop, whichever thread creates it; a Cocoa scheduled
			// timer goes on the run loop of the calling thread.
			MainLoop.AddTimer(t);
			return t;
		}

		internal void Fire() { _action(this); }

		public void Invalidate() { MainLoop.RemoveTimer(this); }

		protected override void Dispose(bool disposing) {
			Invalidate();
			base.Dispose(disposing);
		}
	}

	public class NSNotification : NSObject
	{
		public NSNotification() { }

		public string Name { get; private set; }
		public NSObject Object { get; private set; }

		public static NSNotification FromName(string name, NSObject obj) {
			return new NSNotification { Name = name, Object = obj };
		}
	}

	public class NSNotificationCenter : NSObject
	{
		private class Observer : NSObject
		{
			public string Name;
			public Action<NSNotification> Handler;
		}

		private static readonly NSNotificationCenter _default = new NSNotificationCenter();
		private readonly List<Observer> _observers = new List<Observer>();

		public static NSNotificationCenter DefaultCenter { get { return _default; } }

		public NSObject AddObserver(NSString name, Action<NSNotification> notify) {
			Observer o = new Observer { Name = name, Handler = notify };
			lock(_observers) _observers.Add(o);
			return o;
		}

		public void RemoveObserver(NSObject observer) {
			lock(_observers) _observers.Remove(observer as Observer);
		}

		public void PostNotification(NSNotification notification) {
			Observer[] all;
			lock(_observers) all = _observers.ToArray();
			foreach(Observer o in all)
				if(o.Name == null || o.Name == notification.Name)
					o.Handler(notification);
		}
	}

	public enum NSPostingStyle : ulong
	{
		WhenIdle = 1,
		ASAP = 2,
		Now = 3
	}

	public class NSNotificationQueue : NSObject
	{
		private static readonly NSNotificationQueue _default = new NSNotificationQueue();

		public static NSNotificationQueue DefaultQueue { get { return _default; } }

		// Posts to the default center when the main loop next gets to it.
		public void EnqueueNotification(NSNotification notification, NSPostingStyle postingStyle) {
			// postingStyle is ignored: every style, Now included, is only queued for MainLoop to
			// post later. Cocoa posts a Now notification before the enqueue call returns.
			MainLoop.BeginInvoke(delegate { NSNotificationCenter.DefaultCenter.PostNotification(notification); });
		}
	}
}
