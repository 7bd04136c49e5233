/*
 * Two cast kinds, Hard and Soft; Hard is zero, the unset default.
 */
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
	public enum CastType
	{ Hard, Soft }
}
