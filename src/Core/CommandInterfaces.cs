/*
 * Declares the command model. Commands are checked against a target with CanExecute and run with
 * InternalExecute, and the command manager registers them and finds them by ID or by key. Key
 * bindings map keys to general commands. Menus form a tree of folders, groups and items, and items
 * point back to commands. Sessions carry compartment pointers and a Z order.
 */
using System.Collections;
using System.Collections.Generic;

namespace Selvotia.Core
{
	/// <summary>
	/// These delegates take the same ICommandTarget that commands run against.
	/// </summary>
	public delegate bool CanExecuteDelegate(ICommandTarget target);
	public delegate bool CheckedDelegate(ICommandTarget target);

	/// <summary>
	/// Adds Cancelled and Ignored to success and failure, so callers can tell a declined command
	/// from a failed one.
	/// </summary>
	public enum CommandResult {
		Succeeded,
		Failed,
		Cancelled,
		Ignored,
	}

	public delegate bool EnabledDelegate(ICommandTarget target);
	public delegate CommandResult ExecuteDelegate(ICommandTarget target);

	public interface ICommandCategory {
		string Name { get; }
		bool IsKeybindCustomizable { get; }
	}

	public interface ICommandManager {
		void Register(IGeneralCommand command);
		IGeneralCommand Find(string id);
		/// <summary>
		/// Finds a command from the key pressed rather than from its ID.
		/// </summary>
		IGeneralCommand Find(Key key);
		IEnumerable<IGeneralCommand> Commands { get; }
		CommandResult Execute(ISelvotiaCommand command, ICommandTarget target);
		IKeyBinds CurrentKeyBinds { get; }
		IDefaultCommandCategories CommandCategories { get; }
	}

	public interface IDefaultCommandCategories {
		ICommandCategory File { get; }
		ICommandCategory Dialogs { get; }
		ICommandCategory Edit { get; }
		ICommandCategory Window { get; }
	}

	/// <summary>
	/// Adds an ID, a description, a default shortcut and a category to a runnable command.
	/// </summary>
	public interface IGeneralCommand : ISelvotiaCommand {
		string CommandID { get; }
		string Description { get; }
		Key DefaultShortcutKey { get; }
		ICommandCategory CommandCategory { get; }
	}

	public interface IKeyBinds {
		ICollection Commands { get; }
		Key GetKey(IGeneralCommand command);
		/// <summary>
		/// Binds a key to a command; ResetToDefault and ClearAll act on every binding.
		/// </summary>
		void SetKey(IGeneralCommand command, Key key);
		IGeneralCommand FindCommand(Key key);
		void ClearAll();
		void ResetToDefault();
		/// <summary>
		/// Takes bindings from another IKeyBinds instance.
		/// </summary>
		void Import(IKeyBinds keybinds);
	}

	/// <summary>
	/// CanExecute and InternalExecute both take the same target, so the answer to CanExecute
	/// depends on which target is asked.
	/// </summary>
	public interface ISelvotiaCommand {
		CommandResult InternalExecute(ICommandTarget target);
		bool CanExecute(ICommandTarget target);
	}

	public interface ISelvotiaDocument : ICommandTarget {
		ISession OwnerSession { get; }
	}

	public interface ISelvotiaMenu {
		string Text { get; }
		bool IsEnabled(ICommandTarget target);
		bool IsChecked(ICommandTarget target);
	}

	public interface ISelvotiaMenuFolder : ISelvotiaMenu {
		ISelvotiaMenuGroup[] ChildGroups { get; }
	}

	/// <summary>
	/// When IsVolatileContent is set, ChildMenus can change between reads. ShowSeparator marks a
	/// separator for this group.
	/// </summary>
	public interface ISelvotiaMenuGroup {
		ISelvotiaMenu[] ChildMenus { get; }
		bool IsVolatileContent { get; }
		bool ShowSeparator { get; }
	}

	public interface ISelvotiaMenuItem : ISelvotiaMenu {
		ISelvotiaCommand AssociatedCommand { get; }
	}

	public interface ISelvotiaView : ICommandTarget {
		ISelvotiaDocument Document { get; }
	}

	/// <summary>
	/// A session holds two compartment pointers, a current one and a user one, and a ZOrder value;
	/// each can be set as well as read.
	/// </summary>
	public interface ISession {
		string Caption { get; }
		CompartmentPointer CurrentCompartmentPtr { get; set; }
		CompartmentPointer UserCompartmentPtr { get; set; }
		int ZOrder { get; set; }
	}
}
