/*
 * Declares the window and dialog contracts of the application layer. ISelvotiaDialogFactory
 * creates each dialog for an owner form, and each dialog exposes its gathered values through
 * Result properties. A main window holds compartments, and each compartment pairs a terminal
 * control with the CompartmentPointer used to find it again.
 */
using System.Collections.Generic;
using Selvotia.Core;
using Selvotia.Protocols;
using Selvotia.TerminalEmulator;

namespace Selvotia.Application
{
	/// <summary>
	/// Carries the passphrase the user entered.
	/// </summary>
	public interface IInputPassphraseDialog : ISelvotiaDialog, ISelvotiaForm, ISelvotiaControl, ICommandTarget {
		string ResultPassphrase { get; }
	}

	public interface INewConnectionDialog : ISelvotiaDialog, ISelvotiaForm, ISelvotiaControl, ICommandTarget {
		/// <summary>
		/// Fills the dialog from an existing SSH login and its render profile.
		/// </summary>
		void FillExistingLoginParameter(SSHLoginParameter parameter, RenderProfile rp);
		ConnectionParameter ResultConnectionParameter { get; }
		RenderProfile ResultRenderProfile { get; }
		TerminalSettings ResultTerminalSettings { get; }
	}

	/// <summary>
	/// FindCompartment on ISelvotiaMainWindow looks a compartment up by its CompartmentPointer.
	/// </summary>
	public interface ISelvotiaCompartment {
		IPlatformTerminalControl Terminal { get; }
		CompartmentPointer CompartmentPointer { get; }
	}

	public interface ISelvotiaDialog : ISelvotiaForm, ISelvotiaControl, ICommandTarget {
		/// <summary>
		/// The result is a nullable bool, so callers must handle true, false and null.
		/// </summary>
		bool? ShowDialog();
	}

	public interface ISelvotiaDialogFactory {
		INewConnectionDialog CreateNewConnectionDialog(ISelvotiaForm owner, ConnectionMethod method);
		ISelvotiaPreferenceEditor CreatePreferenceEditor(ISelvotiaForm owner);
		/// <summary>
		/// The member name is spelled this way, and implementations must match it exactly.
		/// </summary>
		ISelvotiaIMEDialog CrateIMEAlternative(ISelvotiaForm owner, TerminalSession session);
		ISelvotiaTerminalSettingsDialog CreateTerminalSettingsEditor(ISelvotiaForm owner, TerminalSession session);
		IInputPassphraseDialog CreateInputPassphraseDialog(ISelvotiaForm owner, Granados.AuthenticationType auth, string keyfilename, string account);
	}

	public interface ISelvotiaPreferenceEditor : ISelvotiaDialog, ISelvotiaForm, ISelvotiaControl, ICommandTarget {
	}

	public interface ISelvotiaIMEDialog : ISelvotiaDialog, ISelvotiaForm, ISelvotiaControl, ICommandTarget {
		void AdjustLocation(IPlatformTerminalControl control);
		void Activate();
		void ShowModeless(ISelvotiaForm owner);
	}

	/// <summary>
	/// Holds the compartment list, the focused compartment pointer and the pointer chosen for a new
	/// connection; SelvotiaWindowNumber tells windows apart.
	/// </summary>
	public interface ISelvotiaMainWindow : ISelvotiaForm, ISelvotiaControl, ICommandTarget {
		ISelvotiaCompartment FindCompartment(CompartmentPointer ptr);
		void ResetCurrentCompartmentPointers();
		void RefreshTab();
		CompartmentPointer CompartmentPointerForNewConnection();
		CompartmentPointer FocusedCompartmentPointer { get; set; }
		int SelvotiaWindowNumber { get; }
		List<ISelvotiaCompartment> CompartmentList { get; }
		WindowCommand Command { get; }
		WindowLayout.WindowInfo LocalWindowInfo { get; }
	}

	public interface ISelvotiaTerminalSettingsDialog : ISelvotiaDialog, ISelvotiaForm, ISelvotiaControl, ICommandTarget {
		TerminalSettings ResultTerminalSettings { get; }
	}

	public enum SelvotiaWindowState {
		Normal,
		Maximized,
		Minimized,
	}
}
