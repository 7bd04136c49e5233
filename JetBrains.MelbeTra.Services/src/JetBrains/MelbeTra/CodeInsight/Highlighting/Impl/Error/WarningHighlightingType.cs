/*
 * Three ways to show a warning: not at all, as a warning, or as an error.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
	public enum WarningHighlightingType
	{
		DONT_SHOW,
		AS_WARNING,
		AS_ERROR
	}
}
