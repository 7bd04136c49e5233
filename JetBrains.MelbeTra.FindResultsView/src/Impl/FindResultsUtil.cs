/*
 * Navigates to a declared element; when focus stays in the results view and the element has
 * exactly one declaration, it first highlights that declaration's name in the editor. Invalid
 * elements are ignored entirely.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Navigation;


namespace JetBrains.MelbeTra.FindResultsView.Impl
{
  public class FindResultsUtil
  {
    public static void Navigate(IDeclaredElement declaredElement, bool transferFocus)
    {
      if (declaredElement.IsValid())
      {
        if (!transferFocus)
        {
          IDeclaration[] declarations = declaredElement.GetDeclarations();
          if (declarations.Length == 1)
          {
            DocumentRange range = new DocumentRange((ProjectModel.IProjectFile) declarations[0].GetContainingFile().ProjectItem, ((IDeclarationNode) declarations[0].ToTreeNode()).GetNameRange());
            // The highlight is skipped when the name range is not valid, but navigation still
            // runs.
            if (range.IsValid)
            {
              OccurenceHighlightingManager owner = (OccurenceHighlightingManager)declaredElement.GetManager().Solution.GetComponent(typeof(OccurenceHighlightingManager));
              owner.SetHighlighters(range.Document, new TextRange[] { range.TextRange });
            } 
          }
        }

        Navigator.Navigate(declaredElement, true, transferFocus);
      }
    }
  }
}
