/*
 * Creates the macOS dialogs requested through ISelvotiaDialogFactory. Each method builds the
 * matching window controller from its arguments and returns that controller's Window as the dialog
 * interface. The owner argument is not passed to any controller.
 */
using Foundation;
using Selvotia.Application;

namespace Selvotia.OSX
{
	class OSXDialogFactory: ISelvotiaDialogFactory
	{

		public OSXDialogFactory ()
		{
		}

		public ISelvotiaIMEDialog CrateIMEAlternative(ISelvotiaForm owner, Selvotia.TerminalEmulator.TerminalSession session)
		{
			IMEAlternativeController dlg = new IMEAlternativeController(session);
			return dlg.Window;
		}

		public IInputPassphraseDialog CreateInputPassphraseDialog(ISelvotiaForm owner, Granados.AuthenticationType auth, string keyfilename, string account)
		{
			InputPassphraseDialogController dlg = new InputPassphraseDialogController(auth, keyfilename, account);
			return dlg.Window;
		}

		public INewConnectionDialog CreateNewConnectionDialog(ISelvotiaForm owner, Selvotia.TerminalEmulator.ConnectionMethod method)
		{
			// The connection method argument is not passed on; this controller is built with no
			// arguments.
			NewConnectionDialogController dlg = new NewConnectionDialogController();
			return dlg.Window;
		}

		public ISelvotiaPreferenceEditor CreatePreferenceEditor(ISelvotiaForm owner)
		{
			PreferenceEditorController dlg = new PreferenceEditorController();
			return dlg.Window;
		}

		public ISelvotiaTerminalSettingsDialog CreateTerminalSettingsEditor(ISelvotiaForm owner, TerminalEmulator.TerminalSession session)
		{
			// The editor receives the session's current connection parameter and terminal settings
			// objects.
			TerminalSettingsEditorController dlg = new TerminalSettingsEditorController(session.ConnectionParameter, session.TerminalSettings);
			return dlg.Window;
		}
	}
}
