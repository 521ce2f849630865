namespace Selvotia {
	/// <summary>
	/// A window or dialog; the owner of dialogs and message boxes.
	/// </summary>
	public interface ISelvotiaForm {
	}

	/// <summary>
	/// A user interface element: windows, dialogs and the terminal view.
	/// </summary>
	public interface ISelvotiaControl {
	}

	/// <summary>
	/// What a command is executed on.
	/// </summary>
	public interface ICommandTarget {
	}
}
