// Stand-in for Xamarin.Mac's NSWindow, NSWindowController and NSViewController, and for nib loading: there are no .xib
// files, so a nib is made from the [Register]ed class named like it, with every empty [Outlet] filled by a new object.
// Windows ordered front are on the screen until closed: the main loop's display pass (DisplayAll) draws their views.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSWindow : NSResponder
	{
		private static readonly List<NSWindow> _onScreen = new List<NSWindow>();
		private NSView _contentView;

		public NSWindow(IntPtr handle) { Init(); }
		public NSWindow(NSCoder coder) { Init(); }

		private void Init() {
			Frame = new CGRect(0, 0, 480, 360);
			ContentView = new NSView(new CGRect(0, 0, 480, 360));
		}

		public event EventHandler DidBecomeMain;

		public string Title { get; set; } = String.Empty;
		public CGRect Frame { get; private set; }
		public CGSize MinSize { get; set; }
		public CGSize ContentMaxSize { get; set; }
		public NSWindowLevel Level { get; set; }
		public bool AcceptsMouseMovedEvents { get; set; }
		public bool IsVisible { get; private set; }
		public INSWindowDelegate Delegate { get; set; }
		public NSWindowController WindowController { get; set; }
		public NSResponder FirstResponder { get; private set; }

		public NSView ContentView {
			get { return _contentView; }
			set {
				if(_contentView != null)
					_contentView.Window = null;
				_contentView = value;
				if(value != null) {
					value.RemoveFromSuperview();
					value.Frame = new CGRect(CGPoint.Empty, Frame.Size);
					value.Window = this;
				}
			}
		}

		public void SetFrame(CGRect frameRect, bool display) {
			Frame = frameRect;
			if(_contentView != null)
				_contentView.SetFrameSize(frameRect.Size);
		}

		public void SetContentSize(CGSize size) {
			SetFrame(new CGRect(Frame.Location, size), true);
		}

		public CGRect ConvertRectToScreen(CGRect aRect) {
			return new CGRect(aRect.X + Frame.X, aRect.Y + Frame.Y, aRect.Width, aRect.Height);
		}

		// As AppKit: the current first responder resigns, then the new one becomes it.
		public bool MakeFirstResponder(NSResponder aResponder) {
			if(FirstResponder == aResponder)
				return true;
			if(FirstResponder != null && !FirstResponder.ResignFirstResponder())
				return false;
			FirstResponder = aResponder != null && aResponder.BecomeFirstResponder() ? aResponder : null;
			return FirstResponder == aResponder;
		}

		// Shows the window and makes it the main window: DidBecomeMain and the delegate's windowDidBecomeMain: follow.
		public void MakeKeyAndOrderFront(NSObject sender) {
			IsVisible = true;
			lock(_onScreen) {
				_onScreen.Remove(this);
				_onScreen.Add(this);
			}
			Console.Error.WriteLine("window: " + Name);
			EventHandler h = DidBecomeMain;
			if(h != null)
				h(this, EventArgs.Empty);
			NibLoader.Send(Delegate, "windowDidBecomeMain:", NSNotification.FromName("NSWindowDidBecomeMainNotification", this));
		}

		public void Close() {
			IsVisible = false;
			lock(_onScreen) _onScreen.Remove(this);
			Console.Error.WriteLine("window closed: " + Name);
		}

		// The title, or the class for a window without one.
		private string Name {
			get { return String.IsNullOrEmpty(Title) ? "(" + GetType().Name + ")" : Title; }
		}

		// A new application has no window on the screen.
		internal static void ClearScreen() {
			lock(_onScreen) _onScreen.Clear();
		}

		// The window server's display pass at the end of each main-loop turn: every view in a window on the screen (and not
		// hidden) that needs layout gets Layout, then one that needs display gets DrawRect(Bounds); each no longer needs it.
		// A DrawRect that throws is logged.
		internal static void DisplayAll() {
			NSWindow[] windows;
			lock(_onScreen) windows = _onScreen.ToArray();
			foreach(NSWindow w in windows)
				if(w._contentView != null)
					Display(w._contentView);
		}

		private static void Display(NSView view) {
			if(view.Hidden)
				return;
			if(view.NeedsLayout) {
				view.NeedsLayout = false;
				view.Layout();
			}
			if(view.NeedsDisplay) {
				view.NeedsDisplay = false;
				try {
					view.DrawRect(view.Bounds);
				}
				catch(Exception e) {
					Console.Error.WriteLine("exception in DrawRect of " + view.GetType().Name + ": " + e.Message);
				}
			}
			foreach(NSView v in view.Subviews)
				Display(v);
		}

		internal void ShowModal() {
			IsVisible = true;
			Console.Error.WriteLine("modal window: " + Name);
		}
	}

	public class NSWindowController : NSResponder
	{
		private readonly string _nibName;
		private NSWindow _window;
		private bool _nibLoaded;

		public NSWindowController(IntPtr handle) { }
		public NSWindowController(NSCoder coder) { }
		public NSWindowController(string windowNibName) { _nibName = windowNibName; }

		// The nib loads on the first read, after the subclass constructor has stored its arguments.
		public virtual NSWindow Window {
			get {
				if(_window == null && _nibName != null && !_nibLoaded) {
					_nibLoaded = true;
					NibLoader.LoadWindow(this, _nibName);
				}
				return _window;
			}
			set {
				_window = value;
				if(value != null)
					value.WindowController = this;
			}
		}

		internal void SetNibWindow(NSWindow window) { _window = window; }

		public bool ShouldCascadeWindows { get; set; } = true;
		public NSTouchBar TouchBar { get; private set; }

		public void SetTouchBar(NSTouchBar touchBar) { TouchBar = touchBar; }
	}

	public class NSViewController : NSResponder
	{
		private readonly string _nibName;
		private NSView _view;
		private bool _nibLoaded;

		public NSViewController(IntPtr handle) { }
		public NSViewController(NSCoder coder) { }
		public NSViewController(string nibNameOrNull, NSBundle nibBundleOrNull) { _nibName = nibNameOrNull; }

		public virtual NSView View {
			get {
				if(_view == null && _nibName != null && !_nibLoaded) {
					_nibLoaded = true;
					NibLoader.LoadView(this, _nibName);
				}
				return _view;
			}
			set { _view = value; }
		}

		internal void SetNibView(NSView view) { _view = view; }
	}

	internal static class NibLoader
	{
		private const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		private static readonly Dictionary<string, Type> _registry = new Dictionary<string, Type>();
		private static readonly HashSet<Assembly> _scanned = new HashSet<Assembly>();

		// The [Register]ed class of that name, from the assemblies loaded so far.
		public static Type FindRegistered(string name) {
			lock(_registry) {
				foreach(Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
					if(!_scanned.Add(a) || a.IsDynamic)
						continue;
					foreach(Type t in TypesOf(a)) {
						RegisterAttribute r = t.GetCustomAttribute<RegisterAttribute>(false);
						if(r != null && r.Name != null)
							_registry[r.Name] = t;
					}
				}
				Type found;
				return _registry.TryGetValue(name, out found) ? found : null;
			}
		}

		public static IEnumerable<Type> TypesOf(Assembly a) {
			try {
				return a.GetTypes();
			}
			catch(ReflectionTypeLoadException e) {
				return Array.FindAll(e.Types, t => t != null);
			}
		}

		private static Type Require(string nibName) {
			Type t = FindRegistered(nibName);
			if(t == null)
				throw new InvalidOperationException("no [Register(\"" + nibName + "\")] class makes the nib " + nibName);
			return t;
		}

		public static void LoadWindow(NSWindowController owner, string nibName) {
			NSWindow window = (NSWindow)Create(Require(nibName));
			owner.SetNibWindow(window);
			window.WindowController = owner;
			Awake(window, window.ContentView);
			owner.AwakeFromNib();
		}

		public static void LoadView(NSViewController owner, string nibName) {
			NSView view = (NSView)Create(Require(nibName));
			owner.SetNibView(view);
			Awake(view, view);
			owner.AwakeFromNib();
		}

		// Fills the object's empty outlets, then wakes the new objects and the object itself.
		public static void Awake(NSObject top, NSView container) {
			List<NSObject> created = new List<NSObject>();
			FillOutlets(top, container, created, 0);
			foreach(NSObject o in created)
				o.AwakeFromNib();
			top.AwakeFromNib();
		}

		private static void FillOutlets(NSObject owner, NSView container, List<NSObject> created, int depth) {
			for(Type t = owner.GetType(); t != null && t != typeof(NSObject); t = t.BaseType) {
				foreach(PropertyInfo p in t.GetProperties(AllInstance | BindingFlags.DeclaredOnly)) {
					if(!p.IsDefined(typeof(OutletAttribute), true) || !p.CanRead || !p.CanWrite || p.GetIndexParameters().Length > 0)
						continue;
					if(p.GetValue(owner) != null)
						continue;
					NSObject o = (NSObject)Create(p.PropertyType);
					p.SetValue(owner, o);
					NSView v = o as NSView;
					if(v != null && container != null)
						container.AddSubview(v);
					if(IsCustom(p.PropertyType) && depth < 4)
						FillOutlets(o, v, created, depth + 1);
					created.Add(o);
				}
			}
		}

		private static bool IsCustom(Type t) {
			return t.Assembly != typeof(NSObject).Assembly;
		}

		// As a nib does: windows through (IntPtr), the program's own views through (NSCoder), AppKit's own classes through ().
		public static object Create(Type t) {
			Type[][] order;
			if(typeof(NSWindow).IsAssignableFrom(t))
				order = new[] { new[] { typeof(IntPtr) }, new[] { typeof(NSCoder) }, Type.EmptyTypes };
			else if(IsCustom(t))
				order = new[] { new[] { typeof(NSCoder) }, new[] { typeof(IntPtr) }, Type.EmptyTypes };
			else
				order = new[] { Type.EmptyTypes, new[] { typeof(NSCoder) }, new[] { typeof(IntPtr) } };
			foreach(Type[] sig in order) {
				ConstructorInfo c = t.GetConstructor(AllInstance, null, sig, null);
				if(c == null)
					continue;
				object arg = sig.Length == 0 ? null : sig[0] == typeof(IntPtr) ? (object)new IntPtr(1) : new NSCoder();
				try {
					return c.Invoke(arg == null ? null : new[] { arg });
				}
				catch(TargetInvocationException e) {
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
			throw new InvalidOperationException("the nib cannot create " + t.FullName);
		}

		// Calls the target's method exported under that selector, if it has one (delegate messages).
		public static object Send(object target, string selector, params object[] args) {
			if(target == null)
				return null;
			for(Type t = target.GetType(); t != null; t = t.BaseType) {
				foreach(MethodInfo m in t.GetMethods(AllInstance | BindingFlags.DeclaredOnly)) {
					ExportAttribute e = m.GetCustomAttribute<ExportAttribute>(false);
					if(e == null || e.Selector != selector)
						continue;
					try {
						return m.Invoke(target, args);
					}
					catch(TargetInvocationException ex) {
						ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
					}
				}
			}
			return null;
		}
	}
}
