/*
 * Implements the platform events interface for macOS with a refresh method that does nothing.
 */
using Selvotia;

namespace Selvotia.OSX {
	internal class OSXPlatformEvents : ISelvotiaPlatformEvents {
		public OSXPlatformEvents()
		{
	
		}

		public void RefereshMRUWindow() {}
	}
}
