/*
 * A quick fix that says whether it applies now, lists the actions it offers and gives a family
 * label.
 */
namespace JetBrains.MelbeTra.CodeInsight.QuickFixes
{
	public interface IQuickFix
	{
		bool IsAvailable();
		IQuickFixAction[] Actions{get;}
		string FamilyText{get;}
	}
}
