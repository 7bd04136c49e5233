/*
 * Tracks which quick fixes are switched on, enabling or disabling one fix at a time.
 */
namespace JetBrains.MelbeTra.CodeInsight.QuickFixes
{
	public interface IQuickFixContext
	{
		bool IsEnabled(IQuickFix quickFix);
		void Disable(IQuickFix quickFix);
		void Enable(IQuickFix quickFix);
	}
}
