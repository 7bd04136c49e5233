/*
 * Highlights, in one editor, the usages and declarations of a declared element that lie in that
 * editor's file, and reports the count on the status bar. The search runs at once with a null
 * progress indicator. Only textual results count as usages, each marked as a read or a write,
 * while declarations in the same file are marked as writes. A tooltip explaining how to remove the
 * highlighting appears with each highlighting until one highlighting is cancelled, which sets a
 * global setting.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Highlighting;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Settings;
using JetBrains.MelbeTra.UI;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.Resources;
using Resources = JetBrains.MelbeTra.Resources;
using StatusBar = JetBrains.MelbeTra.Shell.StatusBar;

namespace MelbeTra
{
	public class UsageHighlightingHandler
	{
		/// <summary>
		/// Built once in the static constructor from the kind-and-name presenter, with names shown
		/// in quotes; used for the status bar text.
		/// </summary>
		static readonly DeclaredElementPresenter ourDeclaredElementPresenter;
		/// <summary>
		/// Global setting key; once it is true, the removal tooltip is no longer shown.
		/// </summary>
		public const string HINT_USED = "MelbeTra.UsageHighlightingHandler.HINT_USED";

		static UsageHighlightingHandler()
		{
			ourDeclaredElementPresenter = (DeclaredElementPresenter) DeclaredElementPresenter.KIND_NAME_PRESENTER.Clone();
			ourDeclaredElementPresenter.ShowNameInQuotes = true;
		}

		public void Highlight(IDeclaredElement declaration, IEditor editor)
		{
			ArrayList highLighterEntries = new ArrayList();

			if (declaration != null && editor != null)
			{
				IProjectItem projectItem = editor.Document.ProjectItem;
				ISolution solution = projectItem.GetSolution();
				IFinder finder = PsiManager.GetInstance(solution).Finder;
				ISearchDomain searchDomain = SearchDomainFactory.CreateSearchDomain(projectItem);
				SearchPattern searchPattern = SearchPattern.REFERENCES;

				searchDomain = SearchHelper.IntersectWithAccessDomain(searchDomain, declaration);
				UsagesSearch search = new UsagesSearch(finder, declaration, searchDomain, searchPattern);
				// Runs the search task directly on the calling thread, so nothing can cancel it.
				object[] results = (object[]) search.Task(NullProgressIndicator.INSTANCE);

				// Counts textual usages only: 3 references plus 1 declaration in the file give 4
				// highlight entries but a status count of 3.
				int i = 0;
				foreach(object result in results)
				{
					TextualFindResultItem textualFindResult = result as TextualFindResultItem;
					if (textualFindResult != null)
					{
						highLighterEntries.Add(new HighlightingEntry(textualFindResult.AbsoluteRepresentationRange, FindResultUtil.IsWrite(textualFindResult) ? HighlightingType.CURRENT_LINE_WRITE : HighlightingType.CURRENT_LINE_READ));
						i++;
					}
				}

				IDeclaration[] elementDeclarations = declaration.GetDeclarations();
				foreach(IDeclaration elementDeclaration in elementDeclarations)
				{
					IDeclarationNode declarationNode = (IDeclarationNode) ((IElement) elementDeclaration).ToTreeNode();
					// Declarations are kept only when their file's location string equals the
					// editor's, so declarations in other files are left out.
					if (declarationNode != null && ((IElement) elementDeclaration).GetContainingFile().ProjectItem.Location == projectItem.Location)
					{
						highLighterEntries.Add(new HighlightingEntry(declarationNode.GetNameRange(), HighlightingType.CURRENT_LINE_WRITE));
					}
				}

				// With no textual usages nothing is highlighted, even if the declaration itself is
				// in this file.
				if (i > 0)
				{
					TextHighlightingManager.HighlightingHandler handler = TextHighlightingManager.Instance.Highlight(editor, (HighlightingEntry[]) highLighterEntries.ToArray(typeof (HighlightingEntry)));
					handler.Cancelled += new EventHandler(EscapePressed);

					// The tooltip appears above the caret.
					if(!GlobalSettingsProvider.Instance.GetBoolean(HINT_USED))
					{
						RichText hint = new RichText(Resources.ResourceLoader.GetString("IDS_ACTION_HIGHLIGHT_USAGES_REMOVE_HINT"), new RichTextParameters(JetBrains.MelbeTra.UI.Fonts.FontsManager.Instance.TipFont));
						Point point = editor.GetScreenPositionFromVisualPosition(editor.CaretModel.GetVisualPosition());
						UIManager.Instance.ShowToolTip(hint, editor, point, RelativeToolTipPosition.Top);
					}
				}

				var message = ourDeclaredElementPresenter.Format(declaration);  
				String text;
				if (i == 0)
				{
					text = ResourcesMessages.GetActionHighlightNoUsagesStatusText(message);
				}
				else
				{
					text = ResourcesMessages.GetActionHighlightUsagesStatusText(i, message);
				}
				StatusBar.GetInstance().SetEmphasizedText(text);
			}
		}

		/// <summary>
		/// Runs on the highlighting's Cancelled event and records the setting, so later highlights
		/// skip the tooltip.
		/// </summary>
		void EscapePressed(object sender, EventArgs e)
		{
			GlobalSettingsProvider.Instance.SetBoolean(HINT_USED, true);
		}

	}
}
