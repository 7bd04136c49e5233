/*
 * One runnable step of a quick fix, shown by its text and run against an editor.
 */
using JetBrains.MelbeTra.Editor;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes
{
	public interface IQuickFixAction
	{		
		string Text { get; }
		void Execute(IEditor editor);
	}
}
