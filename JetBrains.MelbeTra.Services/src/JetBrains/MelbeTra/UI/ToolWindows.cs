/*
 * Names of tool windows as string constants; the private constructor prevents instances.
 */
namespace JetBrains.MelbeTra.UI
{
	public sealed class ToolWindows
	{
		public const string TW_FIND_RESULTS = "FindResults";
		public const string TW_NANT_BUILD = "NantBuild";
		private ToolWindows() {}
	}
}
