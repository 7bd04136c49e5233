/*
 * A quick fix that is also its own action, with text for a popup.
 */
namespace JetBrains.MelbeTra.CodeInsight.QuickFixes
{
	public interface IPopupQuickFix : IQuickFix, IQuickFixAction
	{
		string PopupText{get;}
	}
}
