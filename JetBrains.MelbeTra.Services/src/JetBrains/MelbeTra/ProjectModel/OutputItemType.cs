/*
 * Kinds of build output, stored as a short: unknown, executable file or symbols.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public enum OutputItemType : short
	{
		UNKNOWN,
		EXECUTABLE_FILE,
		SYMBOLS		
	}
}
