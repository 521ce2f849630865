/*
 * Small helpers of the terminal: the characters that a NewLine setting sends.
 */
namespace Selvotia.TerminalEmulator {
	public static class TerminalUtil {
		public static char[] NewLineChars(NewLine nl) {
			switch (nl) {
				case NewLine.CR:
					return new char[] { '\r' };
				case NewLine.LF:
					return new char[] { '\n' };
				default:
					return new char[] { '\r', '\n' };
			}
		}
	}
}
