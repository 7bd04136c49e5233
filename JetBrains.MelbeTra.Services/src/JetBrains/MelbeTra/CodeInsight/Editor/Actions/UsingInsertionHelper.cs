/*
 * Binds a reference at a text range to a declared element. It first inserts a one-character
 * terminator after the range: a double quote if the node found there is a doc comment node, a
 * semicolon otherwise. After committing all documents, it walks up from the node at the range to
 * the nearest node that has references. It binds only when that node covers exactly the same
 * range. Last, it deletes the character right after the reference's end.
 */
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

using Psi = JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
  public sealed class UsingInsertionHelper
  {
    private UsingInsertionHelper()
    { }

    public static void BindToRange(Psi.IDeclaredElementInfo declaredElementInfo, IEditor editor, TextRange textRange)
    {
      IProjectItem projectItem = editor.Document.ProjectItem;
      Psi.PsiManager psiManager = Psi.PsiManager.GetInstance(projectItem.GetSolution());
      psiManager.Commit(projectItem);
      
      Psi.ITreeNode nonginalNode = psiManager.GetPsiFile(projectItem).ToTreeNode().FindNodeAt(textRange); 
      if (nonginalNode is Psi.IDocCommentNode) {
        editor.Document.InsertText(textRange.EndOffset, "\"");  
      } else {
        editor.Document.InsertText(textRange.EndOffset, ";");
      }
      
      // This is where the terminator sits, and it stays the delete position if no reference gets
      // bound.
      int endOfReferenceOffset = textRange.EndOffset;
      
      Psi.PsiManager.GetInstance(editor.Document.ProjectItem.GetSolution()).CommitAllDocuments();
      Psi.IDeclaredElement declaredElement = declaredElementInfo.GetDeclaredElement();
      if (declaredElement != null) {
        Psi.IFile psiFile = psiManager.GetPsiFile(projectItem);

        Psi.IFileNode fileNode = (Psi.IFileNode)psiFile.ToTreeNode();
        Psi.ITreeNode leafElement = fileNode.FindNodeAt(textRange);
        TextRange leafNodeRange = leafElement == null ? TextRange.InvalidRange : leafElement.GetRange();

        while (leafElement != null && leafElement.ToElement().GetReferences().Length == 0)
          leafElement = leafElement.Parent;

        // If the first node with references is a larger ancestor, its range differs and nothing is
        // bound.
        if (leafElement != null && leafElement.GetRange() == leafNodeRange) {
          Psi.IReference[] references = leafElement.ToElement().GetReferences();

          foreach (Psi.IReference reference in references) 
          {
            if (reference is Psi.Resolve.IQualifiableReference) 
            {
              string name = reference.GetName();
              // References whose name is null, empty or the missing-declaration placeholder are
              // skipped.
              if (name != null && name != string.Empty && name != Psi.Impl.SharedImplUtil.MISSING_DECLARATION_NAME) 
              {
                Psi.IReference boundReference = reference.BindTo(declaredElement);
                // Binding can change the text length, so the delete offset moves to the end of the
                // bound reference. If several references bind, the last one decides.
                endOfReferenceOffset = CodeCompletionUtil.GetReferenceRange(boundReference).EndOffset;
              }
            }
          }
        }
      }

      // Removes the one character inserted earlier, at its possibly shifted position.
      editor.Document.DeleteText(new TextRange(endOfReferenceOffset, endOfReferenceOffset + 1));
    }
  }
}
