// Stand-in for Xamarin.Mac's NSApplication and its companions (menus, alerts, panels, screen, pasteboard, cursors, events).
// Main makes the application delegate as the main nib would and runs the stand-in's main loop until Terminate;
// modal runs return at once, and what would appear on the screen is written as one line to standard error.
using System;
using System.Collections.Generic;
using System.Reflection;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSApplication : NSResponder
	{
		private static NSApplication _shared;
		private bool _terminating;

		private NSApplication() { }

		public static NSApplication SharedApplication {
			get {
				if(_shared == null)
					Init();
				return _shared;
			}
		}

		public NSApplicationDelegate Delegate { get; set; }
		public bool Running { get { return MainLoop.IsRunning; } }

		public static void Init() {
			if(_shared == null)
				_shared = new NSApplication();
		}

		// Makes the [Register]ed application delegate with its outlets, starts it and serves the main loop on this thread until Terminate.
		public static void Main(string[] args) {
			NSApplication app = SharedApplication;
			app._terminating = false;
			MainLoop.Begin();
			NSWindow.ClearScreen();
			try {
				Type t = FindDelegateType();
				if(t == null)
					throw new InvalidOperationException("no [Register]ed NSApplicationDelegate subclass");
				NSApplicationDelegate d = (NSApplicationDelegate)Activator.CreateInstance(t, true);
				NibLoader.Awake(d, null);
				app.Delegate = d;
				d.DidFinishLaunching(NSNotification.FromName("NSApplicationDidFinishLaunchingNotification", app));
			}
			catch(Exception) {
				MainLoop.Stop();
				MainLoop.Run();
				throw;
			}
			MainLoop.Run();
		}

		private static Type FindDelegateType() {
			Assembly entry = Assembly.GetEntryAssembly();
			List<Assembly> assemblies = new List<Assembly>();
			if(entry != null)
				assemblies.Add(entry);
			assemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies());
			foreach(Assembly a in assemblies)
				foreach(Type t in NibLoader.TypesOf(a))
					if(t.IsSubclassOf(typeof(NSApplicationDelegate)) && !t.IsAbstract && t.IsDefined(typeof(RegisterAttribute), false))
						return t;
			return null;
		}

		// On the main thread: WillTerminate, then Main returns.
		public void Terminate(NSObject sender) {
			InvokeOnMainThread(delegate {
				if(_terminating)
					return;
				_terminating = true;
				if(Delegate != null)
					Delegate.WillTerminate(NSNotification.FromName("NSApplicationWillTerminateNotification", this));
				MainLoop.Stop();
			});
		}

		public NSWindow ModalWindow { get; internal set; }

		// There is no user to answer the window: it is shown (ModalWindow while it is) and the run returns at once.
		public nint RunModalForWindow(NSWindow theWindow) {
			ModalWindow = theWindow; theWindow.ShowModal(); ModalWindow = null;
			return -1000; // NSModalResponseStop
		}

		// Ends the modal run: here it has already returned once its line was answered, and no window stays modal.
		public void StopModal() { ModalWindow = null; }

		public void EndSheet(NSWindow sheet) { }

		public void SetAutomaticCustomizeTouchBarMenuItemEnabled(bool enabled) { }
	}

	public abstract class NSApplicationDelegate : NSObject
	{
		protected NSApplicationDelegate() { }

		public virtual void DidFinishLaunching(NSNotification notification) { }
		public virtual void WillTerminate(NSNotification notification) { }
	}

	public class NSMenu : NSObject
	{
		public NSMenu() { }
	}

	public class NSMenuItem : NSObject
	{
		public NSMenuItem() { }

		public string Title { get; set; } = String.Empty;
	}

	public class NSAlert : NSObject
	{
		private nint _response;

		public NSAlert() { }

		public string MessageText { get; set; } = String.Empty;
		public NSAlertStyle AlertStyle { get; set; }

		// The alert's panel: its buttons lie in its content view, and a click on one answers the run with that button.
		public NSWindow Window { get; } = new NSWindow(IntPtr.Zero);

		public NSButton AddButton(string title) {
			NSButton b = new NSButton { Title = title };
			nint response = (nint)(long)NSAlertButtonReturn.First + Window.ContentView.Subviews.Length;
			b.Activated += delegate { _response = response; };
			Window.ContentView.AddSubview(b);
			return b;
		}

		// Shows the message: while its line is written, the alert's window is the modal window, and whoever answers the line
		// may click one of its buttons; unanswered, the first button answers.
		public nint RunModal() {
			_response = (nint)(long)NSAlertButtonReturn.First;
			NSApplication app = NSApplication.SharedApplication;
			NSWindow outer = app.ModalWindow;
			app.ModalWindow = Window;
			Console.Error.WriteLine("alert: " + MessageText);
			app.ModalWindow = outer;
			return _response;
		}
	}

	public class NSOpenPanel : NSWindow
	{
		public NSOpenPanel() : base(IntPtr.Zero) { Title = "Open"; }

		public string[] AllowedFileTypes { get; set; }
		public string Filename { get; set; }

		// Runs as a modal window ("modal window: Open"): whoever answers its line may choose a file (Filename), and the
		// panel answers OK with it; else it is cancelled.
		public nint RunModal() {
			Filename = null;
			NSApplication.SharedApplication.RunModalForWindow(this);
			return (nint)(long)(Filename != null ? NSPanelButtonType.Ok : NSPanelButtonType.Cancel);
		}
	}

	public class NSScreen : NSObject
	{
		private static readonly NSScreen _main = new NSScreen();

		private NSScreen() { }

		public static NSScreen MainScreen { get { return _main; } }

		public CGRect Frame { get; } = new CGRect(0, 0, 1440, 900);
	}

	public class NSPasteboard : NSObject
	{
		private static readonly NSPasteboard _general = new NSPasteboard();
		private string _text;
		private nint _changeCount;

		private NSPasteboard() { }

		public static NSPasteboard GeneralPasteboard { get { return _general; } }
		public static NSString NSStringType { get; } = new NSString("public.utf8-plain-text");

		public nint ClearContents() {
			lock(this) {
				_text = null;
				return ++_changeCount;
			}
		}

		public bool SetStringForType(string str, string dataType) {
			if(dataType != (string)NSStringType)
				return false;
			lock(this) _text = str;
			return true;
		}

		public string GetStringForType(string dataType) {
			if(dataType != (string)NSStringType)
				return null;
			lock(this) return _text;
		}

		public bool WriteObjects(INSPasteboardWriting[] objects) {
			foreach(INSPasteboardWriting o in objects)
				if(o is NSString)
					lock(this) _text = o.ToString();
			return true;
		}
	}

	public class NSCursor : NSObject
	{
		private static readonly Stack<NSCursor> _stack = new Stack<NSCursor>();
		private readonly string _name;

		private NSCursor(string name) { _name = name; }

		public static NSCursor ArrowCursor { get; } = new NSCursor("arrow");
		public static NSCursor PointingHandCursor { get; } = new NSCursor("pointingHand");
		public static NSCursor DragLinkCursor { get; } = new NSCursor("dragLink");
		public static NSCursor CurrentCursor { get; private set; } = ArrowCursor;

		public void Set() { CurrentCursor = this; }

		public void Push() {
			_stack.Push(CurrentCursor);
			CurrentCursor = this;
		}

		public void Pop() {
			if(_stack.Count > 0)
				CurrentCursor = _stack.Pop();
		}

		public override string ToString() { return _name; }
	}

	public class NSEvent : NSObject
	{
		private class Monitor : NSObject
		{
			public NSEventMask Mask;
			public Action<NSEvent> Handler;
		}

		private static readonly List<Monitor> _monitors = new List<Monitor>();

		public NSEvent() { }

		public NSEventType Type { get; set; }
		public ushort KeyCode { get; set; }
		public string Characters { get; set; }
		public NSEventModifierMask ModifierFlags { get; set; }
		public CGPoint LocationInWindow { get; set; }
		public nfloat DeltaY { get; set; }

		public static NSObject AddGlobalMonitorForEventsMatchingMask(NSEventMask mask, Action<NSEvent> handler) {
			Monitor m = new Monitor { Mask = mask, Handler = handler };
			lock(_monitors) _monitors.Add(m);
			return m;
		}

		public static void RemoveMonitor(NSObject eventMonitor) {
			lock(_monitors) _monitors.Remove(eventMonitor as Monitor);
		}
	}
}
