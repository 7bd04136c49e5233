/*
 * Something that carries quick fixes and says whether popup quick fixes may come from it.
 */
namespace JetBrains.MelbeTra.CodeInsight.QuickFixes
{
	public interface IQuickFixOwner
	{
		IQuickFix[] QuickFixes{get;}

		bool CanHavePopupQuickFixes { get; }
	}
}
