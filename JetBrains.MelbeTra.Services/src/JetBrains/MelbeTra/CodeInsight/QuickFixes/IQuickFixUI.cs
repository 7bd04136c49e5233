/*
 * User interface for quick fixes: it shows a set of fixes with a UI context that carries the
 * editor and a screen point, hides them or applies them, and reports whether fixes are available
 * and whether its UI is to be shown or hidden. It also hosts the chooser for importing a type from
 * alternatives and the implement-members step.
 */
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes
{
	public interface IQuickFixUI
	{		
		void ShowQuickFixes(IQuickFix[] quickFixes, IUIQuickFixContext context);
		void HideQuickFixes();
		void ApplyQuickFixes();

		bool QuickFixesAvailable { get; }
		bool DoNotShowUI { get; }
		bool DoNotHideUI { get; }
		bool ShowQuickFixPopup { get; set; }

		void ImportType(IEditor editor, IElement anchor, IDeclaredElementInfo[] alternatives, ImportTypeHandler handler);
		void ImplementMembers(Generator generator, string caption, int offset);
		bool ImportPopupIsShown();
	}
}
