/*
 * Tells whether a textual hit reads or writes its target. It finds the reference expression again
 * at the hit's range in the file's PSI and tests the access-type flags on it.
 */
using JetBrains.MelbeTra.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.Psi.Search
{
    public sealed class FindResultUtil {
    private FindResultUtil() {}
    public static bool IsRead(TextualFindResultItem item){
      IReferenceExpression referenceExpr = GetReferenceExpression(item);
      if (referenceExpr != null) {
        ExpressionAccessType type = referenceExpr.GetAccessType();
        // These are flag tests, so IsRead and IsWrite can both be true for one item when both bits
        // are set.
        return (type & ExpressionAccessType.Read) != 0;
      }
      return false;
    }

    private static IReferenceExpression GetReferenceExpression(TextualFindResultItem item){
      // Only variable targets are checked. Other targets, project items with no PSI file, and
      // elements that are not reference expressions give false from both IsRead and IsWrite.
      if (item.Target is IVariable) {
        IFile file = PsiManager.GetInstance(item.ProjectItem.GetSolution()).GetPsiFile(item.ProjectItem);
        if (file != null) {
          // Uses ResultRange, which the reference constructor of TextualFindResultItem sets to the
          // reference's range in its file.
          return file.ToTreeNode().FindReferenceAt(item.ResultRange).GetElement() as IReferenceExpression;
        }
      }
      return null;
    }

    public static bool IsWrite(TextualFindResultItem item){
      IReferenceExpression referenceExpr = GetReferenceExpression(item);
      if (referenceExpr != null) {
        ExpressionAccessType type = referenceExpr.GetAccessType();
        return (type & ExpressionAccessType.Write) != 0;
      }
      return false;
    }
  }
}
