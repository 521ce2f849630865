// Stand-in for Xamarin.Mac's AppKit enums: the values the program uses, with their macOS numbers.
using System;

namespace AppKit
{
	public enum NSAlertStyle : ulong { Warning = 0, Informational = 1, Critical = 2 }
	public enum NSAlertButtonReturn : long { First = 1000, Second = 1001, Third = 1002 }
	public enum NSPanelButtonType : long { Cancel = 0, Ok = 1 }
	public enum NSCellStateValue : long { Mixed = -1, Off = 0, On = 1 }
	public enum NSCompositingOperation : ulong { Clear = 0, Copy = 1, SourceOver = 2 }
	public enum NSControlSize : ulong { Regular = 0, Small = 1, Mini = 2 }
	/// <summary>
	/// Lacks AppKit's Private (8), Delete (32) and Every operations, so such bits coming from
	/// AppKit have no name here.
	/// </summary>
	[Flags] public enum NSDragOperation : ulong { None = 0, Copy = 1, Link = 2, Generic = 4, Move = 16 }
	public enum NSFocusRingType : ulong { Default = 0, None = 1, Exterior = 2 }
	public enum NSLayoutAttribute : long { NoAttribute = 0, Left = 1, Right = 2, Top = 3, Bottom = 4, Width = 7, Height = 8 }
	public enum NSLayoutRelation : long { LessThanOrEqual = -1, Equal = 0, GreaterThanOrEqual = 1 }
	public enum NSScrollerKnobStyle : long { Default = 0, Dark = 1, Light = 2 }
	public enum NSScrollerStyle : long { Legacy = 0, Overlay = 1 }
	public enum NSSplitViewDividerStyle : long { Thick = 1, Thin = 2, PaneSplitter = 3 }
	public enum NSWindowLevel : long { Normal = 0, Floating = 3, ModalPanel = 8, PopUpMenu = 101 }
	[Flags] public enum NSViewResizingMask : ulong { NotSizable = 0, MinXMargin = 1, WidthSizable = 2, MaxXMargin = 4, MinYMargin = 8, HeightSizable = 16, MaxYMargin = 32 }
	[Flags] public enum NSTrackingAreaOptions : ulong { MouseEnteredAndExited = 1, MouseMoved = 2, ActiveAlways = 0x80 }
	[Flags] public enum NSFontTraitMask : ulong { Italic = 1, Bold = 2, FixedPitch = 0x400 }
	public enum NSOpenGLPixelFormatAttribute : uint { DoubleBuffer = 5, ColorSize = 8, DepthSize = 12, Accelerated = 73, NoRecovery = 72 }

	public enum NSEventType : ulong
	{
		LeftMouseDown = 1, LeftMouseUp = 2, RightMouseDown = 3, RightMouseUp = 4, MouseMoved = 5, LeftMouseDragged = 6,
		KeyDown = 10, KeyUp = 11, ScrollWheel = 22, OtherMouseDown = 25, OtherMouseUp = 26
	}

	[Flags] public enum NSEventMask : ulong { LeftMouseDown = 1 << 1, LeftMouseUp = 1 << 2, KeyDown = 1 << 10 }

	[Flags]
	public enum NSEventModifierMask : ulong
	{
		ShiftKeyMask = 1 << 17, ControlKeyMask = 1 << 18, AlternateKeyMask = 1 << 19, CommandKeyMask = 1 << 20
	}

	// macOS virtual key codes.
	public enum NSKey : ulong { Return = 0x24, J = 0x26, Backslash = 0x2A, Tab = 0x30, Escape = 0x35 }
}
