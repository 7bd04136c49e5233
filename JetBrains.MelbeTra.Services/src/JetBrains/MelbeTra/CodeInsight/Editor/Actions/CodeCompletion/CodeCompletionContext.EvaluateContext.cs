using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion {
  public partial class CodeCompletionContext {
    /// <summary>
    /// Runs inside the temporary change the constructor opened: the file is reparsed with
    /// REFERENCE_SUFFIX typed at the context offset, so that even an empty name is an identifier
    /// with a reference. The token there is the tree node, and the completeable reference over it,
    /// if any, is the reference. Ranges handed on are in document offsets, the suffix taken off.
    /// </summary>
    private void EvaluateContext() {
      int offset = CodeCompletionUtil.GetContextEvaluationOffset(myEditor);
      IProjectItem projectItem = myEditor.Document.ProjectItem;
      IFile file = PsiManager.GetInstance(projectItem.GetSolution()).GetPsiFile(projectItem);
      file = file.ReParse(new TextRange(offset), REFERENCE_SUFFIX);

      myTreeNode = file.ToTreeNode().FindTokenAt(offset);
      myRangeTreeNode = myTreeNode;

      TextRange range = myTreeNode.GetRange();
      foreach (IReference reference in myTreeNode.FindReferencesAt(new TextRange(offset))) {
        ICompleteableReference completeableReference = reference as ICompleteableReference;
        if (completeableReference != null) {
          myReference = completeableReference;
          range = CodeCompletionUtil.GetReferenceRange(reference);
          break;
        }
      }
      myNameRange = new TextRange(range.StartOffset, range.EndOffset - REFERENCE_SUFFIX.Length);

      myShortCompletionRange = GetBaseRange();
      myCompletionRange = EvaluateCompletionRange(myTreeNode);
    }
  }
}
