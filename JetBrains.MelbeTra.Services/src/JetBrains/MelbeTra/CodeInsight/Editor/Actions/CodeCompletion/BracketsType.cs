/*
 * Two bracket kinds; Parentheses is zero, the default for an unset value.
 */
using JetBrains.MelbeTra.Util;
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
	public enum BracketsType
	{ Parentheses, Brackets }
}
