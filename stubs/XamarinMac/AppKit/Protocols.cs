// Stand-in for Xamarin.Mac's AppKit protocol interfaces the program implements or passes on; the stand-in calls their
// selectors (by [Export]) where a window or text field would.
namespace AppKit
{
	public interface INSWindowDelegate { }
	public interface INSTextFieldDelegate { }
	public interface INSMenuDelegate { }
	public interface INSTouchBarDelegate { }
	public interface INSCandidateListTouchBarItemDelegate { }
	public interface INSPasteboardWriting { }
	public interface NSDraggingInfo { }
}
