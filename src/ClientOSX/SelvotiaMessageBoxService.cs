/*
 * Gives a message-box service whose calls all return at once. A yes/no question always answers
 * false.
 */
using Selvotia;
using Selvotia.Protocols;
using Selvotia.TerminalEmulator;
using Travis.IO;
using Selvotia.ShellAssist;
using Granados;

namespace Selvotia.ClientOSX
{
	internal class SelvotiaMessageBoxService : ISelvotiaMessageBoxService
	{
		public void ShowInformationMessageBox(string text) {
		}
		public bool ShowYesNoMessageBox(string text) {
			return false;
		}
		public void ShowWarningMessageBox(string message) {
		}
		public void ShowWarningMessageBox(ISelvotiaForm owner, string message) {
		}
	}
}
