/*
 * A highlight info that also carries quick fixes, a popup quick-fix flag and a warning kind.
 */
using JetBrains.MelbeTra.CodeInsight.QuickFixes;
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
	public interface IError : IHighlightInfo 
	{
		IQuickFix[] QuickFixes
		{
			get  ;
		}

		bool CanHavePopupQuickFixes {
			get  ;
		}

		WarningHighlightingKind WarningKind {
			get  ;
		}
	}
}
