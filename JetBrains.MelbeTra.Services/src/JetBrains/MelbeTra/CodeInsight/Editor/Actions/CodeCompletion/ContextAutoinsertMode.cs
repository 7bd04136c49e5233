
/*
 * Six auto-insert modes for completion; None, the first, is zero.
 */
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
	public enum ContextAutoinsertMode { None, DenyAutoinsert, AutoInsert, AutoReplace, AutoAndSkipComplete, AutoAndSkipInver }
}
