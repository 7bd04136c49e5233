/*
 * Quick fix context for the UI, adding the editor, a screen point, the popup choice and a family
 * text per fix.
 */
using System.Drawing;
using JetBrains.MelbeTra.Editor;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes
{
	public interface IUIQuickFixContext : IQuickFixContext
	{
		Point ScreenPoint { get; }
		IEditor Editor { get; }
		string QuickFixFamilyText(IQuickFix quickFix);
		bool ShowPopup { get; }
	}
}
