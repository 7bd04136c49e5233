/*
 * Three completion kinds: basic, smart and type-name; BasicCompletion is zero.
 */
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
	public enum CodeCompletionType
	{ BasicCompletion, SmartCompletion, TypeNameCompletion }
}
