// Stand-in for Xamarin.Mac's AppKit responders, views and controls: a real view tree and controls that keep their values;
// nothing reaches a screen (the main loop calls DrawRect of views that need display: NSWindow.DisplayAll) and no layout
// engine runs: constraints are kept, not solved; the one rule applied is a subview's edge or size tied to its superview's
// or to a constant. Split views tile their subviews.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSResponder : NSObject
	{
		public NSResponder() { }

		public virtual bool AcceptsFirstResponder() { return false; }
		public virtual bool BecomeFirstResponder() { return true; }
		public virtual bool ResignFirstResponder() { return true; }
		/// <summary>
		/// Does nothing here; in AppKit, the default KeyDown and the mouse and scroll defaults
		/// below pass the event on to the next responder.
		/// </summary>
		public virtual void KeyDown(NSEvent theEvent) { }
		public virtual void MouseDown(NSEvent theEvent) { }
		public virtual void MouseUp(NSEvent theEvent) { }
		public virtual void MouseDragged(NSEvent theEvent) { }
		public virtual void MouseMoved(NSEvent theEvent) { }
		public virtual void MouseEntered(NSEvent theEvent) { }
		public virtual void MouseExited(NSEvent theEvent) { }
		public virtual void RightMouseDown(NSEvent theEvent) { }
		public virtual void OtherMouseDown(NSEvent theEvent) { }
		public virtual void ScrollWheel(NSEvent theEvent) { }
	}

	public class NSView : NSResponder
	{
		private readonly List<NSView> _subviews = new List<NSView>();
		private readonly List<NSTrackingArea> _trackingAreas = new List<NSTrackingArea>();
		private readonly List<NSLayoutConstraint> _constraints = new List<NSLayoutConstraint>();
		private CGRect _frame;
		private CGPoint _boundsOrigin;
		private NSWindow _window;

		public NSView() { }
		/// <summary>
		/// Both constructors ignore their argument, and no archive is decoded; AppKit's init with a
		/// coder restores the view's frame, subviews and settings.
		/// </summary>
		public NSView(IntPtr handle) { }
		public NSView(NSCoder coder) { }
		public NSView(CGRect frameRect) { _frame = frameRect; }

		public static NSString GlobalFrameChangedNotification { get; } = new NSString("NSViewGlobalFrameDidChangeNotification");

		public CGRect Frame {
			get { return _frame; }
			set {
				CGSize old = _frame.Size;
				_frame = value;
				if(old.Width != value.Width || old.Height != value.Height) {
					ResizeSubviews();
					if(HasSurface)
						SurfaceNeedsUpdate();
				}
			}
		}

		// An NSOpenGLContext is attached (its View): when that happens and when the view's size changes, the context needs an
		// update, and AppKit posts GlobalFrameChangedNotification for the view.
		internal bool HasSurface { get; set; }

		internal void SurfaceNeedsUpdate() {
			NSNotificationCenter.DefaultCenter.PostNotification(NSNotification.FromName(GlobalFrameChangedNotification, this));
		}

		// The bounds have the frame's size; their origin is set apart (scrolling).
		public CGRect Bounds {
			get { return new CGRect(_boundsOrigin, _frame.Size); }
			// Setting the bounds resizes the frame here, without the Frame setter's subview resize
			// or surface update; in AppKit the frame stays put, and a bounds size unlike the
			// frame's scales the drawing.
			set {
				_boundsOrigin = value.Location;
				_frame.Size = value.Size;
			}
		}

		public void SetFrameOrigin(CGPoint newOrigin) { _frame.Location = newOrigin; }
		public void SetFrameSize(CGSize newSize) { Frame = new CGRect(_frame.Location, newSize); }
		/// <summary>
		/// Moves this view's own bounds origin; AppKit's ScrollPoint scrolls the nearest enclosing
		/// clip view instead.
		/// </summary>
		public void ScrollPoint(CGPoint point) { _boundsOrigin = point; }

		public bool Hidden { get; set; }
		public bool NeedsDisplay { get; set; }
		public bool NeedsLayout { get; set; }
		public bool AutoresizesSubviews { get; set; } = true;
		/// <summary>
		/// These are kept only: no resize here reads AutoresizingMask, AutoresizesSubviews or
		/// TranslatesAutoresizingMaskIntoConstraints, while AppKit resizes subviews by the mask
		/// when the superview's size changes.
		/// </summary>
		public NSViewResizingMask AutoresizingMask { get; set; }
		public bool TranslatesAutoresizingMaskIntoConstraints { get; set; } = true;
		public NSFocusRingType FocusRingType { get; set; }

		public NSView Superview { get; private set; }
		public NSView[] Subviews { get { return _subviews.ToArray(); } }

		public NSWindow Window {
			get { return _window; }
			internal set {
				if(_window == value)
					return;
				_window = value;
				foreach(NSView v in _subviews)
					v.Window = value;
				ViewDidMoveToWindow();
			}
		}

		public void AddSubview(NSView aView) {
			aView.RemoveFromSuperview();
			_subviews.Add(aView);
			aView.Superview = this;
			aView.Window = _window;
			SubviewsChanged();
		}

		public void RemoveFromSuperview() {
			if(Superview == null)
				return;
			NSView old = Superview;
			old._subviews.Remove(this);
			Superview = null;
			Window = null;
			old.SubviewsChanged();
		}

		public void ReplaceSubviewWith(NSView oldView, NSView newView) {
			int i = _subviews.IndexOf(oldView);
			if(i < 0)
				return;
			newView.RemoveFromSuperview();
			oldView.Superview = null;
			oldView.Window = null;
			_subviews[i] = newView;
			newView.Superview = this;
			newView.Window = _window;
			SubviewsChanged();
		}

		public void AddTrackingArea(NSTrackingArea trackingArea) { _trackingAreas.Add(trackingArea); }
		public void RemoveTrackingArea(NSTrackingArea trackingArea) { _trackingAreas.Remove(trackingArea); }
		public void AddConstraints(NSLayoutConstraint[] constraints) {
			_constraints.AddRange(constraints);
			ResizeSubviews();
		}

		internal virtual void SubviewsChanged() { }

		// After a change of this view's size: the stand-in's one layout rule, no solver. Each constraint that ties an edge or
		// the size of a subview to this view's (or to a constant) is applied as it stands, sizes first; y runs downward, as in
		// Auto Layout, and an edge left free keeps its place.
		internal virtual void ResizeSubviews() {
			foreach(bool sizes in new[] { true, false }) {
				foreach(NSLayoutConstraint c in _constraints.ToArray()) {
					NSView v = c.FirstItem as NSView;
					bool size = c.FirstAttribute == NSLayoutAttribute.Width || c.FirstAttribute == NSLayoutAttribute.Height;
					if(v == null || v.Superview != this || size != sizes || c.Relation != NSLayoutRelation.Equal || (c.SecondItem != null && c.SecondItem != this))
						continue;
					nfloat value = c.Constant + (c.SecondItem == null ? 0 : c.Multiplier * Edge(new CGRect(CGPoint.Empty, _frame.Size), c.SecondAttribute));
					CGRect f = v._frame;
					switch(c.FirstAttribute) {
					case NSLayoutAttribute.Width: f.Width = value; break;
					case NSLayoutAttribute.Height: f.Height = value; break;
					case NSLayoutAttribute.Left: f.X = value; break;
					case NSLayoutAttribute.Right: f.X = value - f.Width; break;
					case NSLayoutAttribute.Top: f.Y = _frame.Height - value - f.Height; break;
					case NSLayoutAttribute.Bottom: f.Y = _frame.Height - value; break;
					default: continue;
					}
					v.Frame = f;
				}
			}
		}

		// An edge or the size of a rectangle in Auto Layout's space (y downward).
		private static nfloat Edge(CGRect r, NSLayoutAttribute attribute) {
			switch(attribute) {
			case NSLayoutAttribute.Left: return r.X;
			case NSLayoutAttribute.Right: return r.Right;
			case NSLayoutAttribute.Top: return 0;
			case NSLayoutAttribute.Bottom: return r.Height;
			case NSLayoutAttribute.Width: return r.Width;
			case NSLayoutAttribute.Height: return r.Height;
			default: return 0;
			}
		}

		// Coordinates: each view's origin lies at its frame origin in its superview, shifted by its bounds origin.
		private CGPoint ToWindow(CGPoint p) {
			for(NSView v = this; v != null; v = v.Superview) {
				p.X += v._frame.X - v._boundsOrigin.X;
				p.Y += v._frame.Y - v._boundsOrigin.Y;
			}
			return p;
		}

		private CGPoint FromWindow(CGPoint p) {
			for(NSView v = this; v != null; v = v.Superview) {
				p.X -= v._frame.X - v._boundsOrigin.X;
				p.Y -= v._frame.Y - v._boundsOrigin.Y;
			}
			return p;
		}

		/// <summary>
		/// Unlike AppKit, these conversions ignore flipped views and any scaling between bounds and
		/// frame; they only add up frame and bounds origins along the superview chain.
		/// </summary>
		public CGPoint ConvertPointToView(CGPoint aPoint, NSView aView) {
			CGPoint w = ToWindow(aPoint);
			return aView == null ? w : aView.FromWindow(w);
		}

		public CGPoint ConvertPointFromView(CGPoint aPoint, NSView aView) {
			CGPoint w = aView == null ? aPoint : aView.ToWindow(aPoint);
			return FromWindow(w);
		}

		public CGRect ConvertRectToView(CGRect aRect, NSView aView) {
			return new CGRect(ConvertPointToView(aRect.Location, aView), aRect.Size);
		}

		public virtual void DrawRect(CGRect dirtyRect) { }
		public virtual void Layout() { }
		public virtual void ViewDidMoveToWindow() { }
		public virtual void UpdateTrackingAreas() { }
		public virtual NSDragOperation DraggingEntered(NSDraggingInfo sender) { return NSDragOperation.None; }
		public void DraggingEnded(NSDraggingInfo sender) { }
	}

	public class NSControl : NSView
	{
		public NSControl() { }
		public NSControl(IntPtr handle) : base(handle) { }
		public NSControl(NSCoder coder) : base(coder) { }
		public NSControl(CGRect frameRect) : base(frameRect) { }

		public event EventHandler Activated;

		// Clicks the control: raises Activated as a user's click would.
		public void PerformClick(NSObject sender) {
			// Only Activated is raised, and Target and Action are not used; AppKit's PerformClick
			// also highlights the control and sends its action to the target.
			EventHandler h = Activated;
			if(h != null)
				h(this, EventArgs.Empty);
		}

		public bool Enabled { get; set; } = true;
		public virtual string StringValue { get; set; } = String.Empty;
		public NSAttributedString AttributedStringValue { get; set; }
		/// <summary>
		/// Kept apart from StringValue here; in AppKit the string and double values read and write
		/// the same cell value.
		/// </summary>
		public double DoubleValue { get; set; }
		public bool Continuous { get; set; }
		public NSObject Target { get; set; }
		public Selector Action { get; set; }
		public NSControlSize ControlSize { get; set; }
	}

	public class NSButton : NSControl
	{
		public NSButton() { }
		public NSButton(IntPtr handle) : base(handle) { }
		public NSButton(NSCoder coder) : base(coder) { }

		public string Title { get; set; } = String.Empty;
		public NSCellStateValue State { get; set; }
	}

	public class NSTextField : NSControl
	{
		public NSTextField() { }
		public NSTextField(IntPtr handle) : base(handle) { }
		public NSTextField(NSCoder coder) : base(coder) { }

		public INSTextFieldDelegate Delegate { get; set; }
		public bool UsesSingleLineMode { get; set; }
	}

	public class NSSecureTextField : NSTextField
	{
		public NSSecureTextField() { }
	}

	// A combo box with a real item list; choosing an item puts its text into StringValue.
	public class NSComboBox : NSTextField
	{
		private readonly List<NSObject> _items = new List<NSObject>();
		private int _selected = -1;

		public NSComboBox() { }

		public event EventHandler SelectionChanged;

		public nint Count { get { return _items.Count; } }
		public NSObject this[nint index] { get { return _items[(int)index]; } }

		public void Add(NSObject value) { _items.Add(value); }

		public void Insert(NSObject value, nint index) {
			_items.Insert((int)index, value);
			if(_selected >= index)
				_selected++;
		}

		public void RemoveAt(nint index) {
			_items.RemoveAt((int)index);
			if(_selected == index)
				_selected = -1;
			else if(_selected > index)
				_selected--;
		}

		public void RemoveAll() {
			_items.Clear();
			_selected = -1;
		}

		public nint SelectedIndex { get { return _selected; } }

		public NSObject SelectedValue { get { return _selected >= 0 ? _items[_selected] : null; } }

		public void SelectItem(nint index) {
			_selected = index >= 0 && index < _items.Count ? (int)index : -1;
			if(_selected >= 0)
				StringValue = _items[_selected].ToString();
		}

		public void DeselectItem(nint index) {
			if(_selected == index)
				_selected = -1;
		}

		// Chooses an item as the user would: selects it and raises SelectionChanged.
		public void ChooseItem(nint index) {
			SelectItem(index);
			EventHandler h = SelectionChanged;
			if(h != null)
				h(this, EventArgs.Empty);
		}
	}

	public class NSImageView : NSControl
	{
		public NSImageView() { }

		public NSImage Image { get; set; }
	}

	public class NSScroller : NSControl
	{
		public NSScroller() { }

		public static nfloat GetScrollerWidth(NSControlSize controlSize, NSScrollerStyle scrollerStyle) {
			return controlSize == NSControlSize.Regular ? 15 : controlSize == NSControlSize.Small ? 11 : 9;
		}

		public nfloat KnobProportion { get; set; }
		public NSScrollerKnobStyle KnobStyle { get; set; }
		public NSScrollerStyle ScrollerStyle { get; set; }
	}

	public class NSScrollView : NSView
	{
		private NSView _documentView;

		public NSScrollView() { }

		public NSView DocumentView {
			get { return _documentView; }
			set {
				if(_documentView != null)
					_documentView.RemoveFromSuperview();
				_documentView = value;
				// Added straight to the scroll view; AppKit puts the document view inside the
				// scroll view's content view, a clip view.
				if(value != null)
					AddSubview(value);
			}
		}

		public bool HasHorizontalScroller { get; set; }
	}

	// The subviews tile the bounds side by side (IsVertical) or from the top down, with dividers between them: evenly when
	// the panes change, at the positions given by SetPositionOfDivider, which follow a change of size in proportion.
	public class NSSplitView : NSView
	{
		private readonly List<nfloat> _dividers = new List<nfloat>(); // -1: not placed
		private nfloat _length;

		public NSSplitView() { }

		public bool IsVertical { get; set; }
		public NSSplitViewDividerStyle DividerStyle { get; set; }

		private nfloat DividerThickness {
			get { return DividerStyle == NSSplitViewDividerStyle.Thin ? 1 : 9; }
		}

		public void SetPositionOfDivider(nfloat position, nint dividerIndex) {
			while(_dividers.Count <= dividerIndex)
				_dividers.Add(-1);
			_dividers[(int)dividerIndex] = position;
			AdjustSubviews();
		}

		internal override void SubviewsChanged() {
			_dividers.Clear();
			AdjustSubviews();
		}

		internal override void ResizeSubviews() {
			nfloat length = IsVertical ? Frame.Width : Frame.Height;
			if(_length > 0)
				for(int i = 0; i < _dividers.Count; i++)
					if(_dividers[i] >= 0)
						_dividers[i] = _dividers[i] * length / _length;
			AdjustSubviews();
		}

		private void AdjustSubviews() {
			NSView[] panes = Subviews;
			CGSize size = Frame.Size;
			nfloat length = IsVertical ? size.Width : size.Height, t = DividerThickness;
			_length = length;
			nfloat start = 0;
			for(int i = 0; i < panes.Length; i++) {
				nfloat end = length;
				if(i < panes.Length - 1)
					end = i < _dividers.Count && _dividers[i] >= 0 ? _dividers[i] : (length - t * (panes.Length - 1)) * (i + 1) / panes.Length + t * i;
				end = (nfloat)Math.Max(start, Math.Min(end, i < panes.Length - 1 ? length - t : length));
				// From the left, or from the top (the split view is flipped; frames here count from the bottom).
				panes[i].Frame = IsVertical ? new CGRect(start, 0, end - start, size.Height) : new CGRect(0, size.Height - end, size.Width, end - start);
				start = end + t;
			}
		}
	}

	public class NSBox : NSView
	{
		public NSBox() { }
	}

	public class NSTextView : NSView
	{
		public NSTextView() { }

		public string Value { get; set; } = String.Empty;

		/// <summary>
		/// Appends at the end; AppKit's InsertText puts the text at the insertion point, replacing
		/// any selected text.
		/// </summary>
		public void InsertText(NSObject insertString) { Value += insertString.ToString(); }
	}

	public class NSTabViewItem : NSObject
	{
		public NSTabViewItem() { }

		public string Label { get; set; } = String.Empty;
	}

	public class NSTrackingArea : NSObject
	{
		/// <summary>
		/// userInfo is dropped, and no tracking area here sends mouse-entered, exited or moved
		/// events to its owner, as AppKit's do.
		/// </summary>
		public NSTrackingArea(CGRect rect, NSTrackingAreaOptions options, NSObject owner, NSDictionary userInfo) {
			Rect = rect;
			Options = options;
			Owner = owner;
		}

		public CGRect Rect { get; private set; }
		public NSTrackingAreaOptions Options { get; private set; }
		public NSObject Owner { get; private set; }
	}

	public class NSLayoutConstraint : NSObject
	{
		private NSLayoutConstraint() { }

		public NSObject FirstItem { get; private set; }
		public NSLayoutAttribute FirstAttribute { get; private set; }
		public NSLayoutRelation Relation { get; private set; }
		public NSObject SecondItem { get; private set; }
		public NSLayoutAttribute SecondAttribute { get; private set; }
		public nfloat Multiplier { get; private set; }
		public nfloat Constant { get; private set; }

		public static NSLayoutConstraint Create(NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, nfloat multiplier, nfloat constant) {
			return Create(view1, attribute1, relation, null, NSLayoutAttribute.NoAttribute, multiplier, constant);
		}

		public static NSLayoutConstraint Create(NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, NSObject view2, NSLayoutAttribute attribute2, nfloat multiplier, nfloat constant) {
			return new NSLayoutConstraint {
				FirstItem = view1, FirstAttribute = attribute1, Relation = relation,
				SecondItem = view2, SecondAttribute = attribute2, Multiplier = multiplier, Constant = constant
			};
		}
	}
}
