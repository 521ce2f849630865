/*
 * Chooses between text and binary serialization.
 */
namespace Selvotia.ShellAssist
{
	public enum SerializeMode {
		Text,
		Binary,
		Compact,
	}
}
