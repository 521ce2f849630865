// Stand-in for the rest of Xamarin.Mac the program calls: CoreVideo's display link, ObjCRuntime's Selector, OpenGL's
// CGLContext and AVFoundation's audio player. There is no display, GL device or sound: they keep their values and do nothing.
using System;
using Foundation;

namespace CoreVideo
{
	public enum CVReturn { Success = 0, Error = -6660 }

	[Flags]
	public enum CVOptionFlags : ulong { None = 0 }

	public struct CVTimeStamp
	{
		public ulong HostTime;
		public long VideoTime;
	}

	public class CVDisplayLink : NSObject
	{
		public delegate CVReturn DisplayLinkOutputCallback(CVDisplayLink displayLink, ref CVTimeStamp inNow, ref CVTimeStamp inOutputTime, CVOptionFlags flagsIn, ref CVOptionFlags flagsOut);

		private DisplayLinkOutputCallback _callback;

		public CVDisplayLink() { }

		public bool IsRunning { get; private set; }

		public CVReturn SetOutputCallback(DisplayLinkOutputCallback callback) {
			_callback = callback;
			return CVReturn.Success;
		}

		public CVReturn Start() {
			IsRunning = true;
			return CVReturn.Success;
		}

		public CVReturn Stop() {
			IsRunning = false;
			return CVReturn.Success;
		}
	}
}

namespace ObjCRuntime
{
	public class Selector
	{
		public Selector(string name) { Name = name; }

		public string Name { get; private set; }
	}
}

namespace OpenGL
{
	public class CGLContext
	{
		public void Lock() { }
		public void Unlock() { }
	}
}

namespace AVFoundation
{
	public class AVAudioPlayer : NSObject
	{
		private AVAudioPlayer() { }

		public static AVAudioPlayer FromData(NSData data) { return data == null ? null : new AVAudioPlayer(); }
		public static AVAudioPlayer FromUrl(NSUrl url) { return url == null ? null : new AVAudioPlayer(); }

		public bool PrepareToPlay() { return true; }
		public bool Play() { return true; }
	}
}
