/*
 * Finds the expression an editor action should act on, using the PSI file built for the editor
 * document's project item. With no selection it picks the outermost expression around the caret.
 * With a selection it picks the expression whose range matches the selection once whitespace at
 * both ends is trimmed. It returns null when there is no PSI file or nothing matches.
 */
#pragma warning disable 1591
using System;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi
{
  public sealed class ExpressionNavigator
  {
    private ExpressionNavigator()
    {
    }

    public static IExpression GetExpression(IEditor editor)
    {
      IProjectItem projectItem = editor.Document.ProjectItem;
      IFile file = PsiManager.GetInstance(projectItem.GetSolution()).GetPsiFile(projectItem);
      if (file == null) return null;
      // A zero-length selection is treated as no selection, so the caret offset is used instead.
      if (editor.SelectionModel.GetSelection().Length == 0)
        return FindLargestExpression(file, editor.CaretModel.GetOffset());
      else
        return GetExpressionInRange(file, editor.SelectionModel.GetSelection());
    }

    public static IExpression GetExpressionInRange(IFile file, TextRange range)
    {
      ITokenNode startToken = file.ToTreeNode().FindTokenAt(range.StartOffset);
      // Whitespace tokens are skipped inward from both ends, so selecting "  a + b " finds the
      // same expression as selecting "a + b".
      while(startToken != null && startToken is IWhitespaceNode)
        startToken = startToken.GetNextToken();
      ITokenNode endToken = file.ToTreeNode().FindTokenBefore(range.EndOffset);
      while(endToken != null && endToken is IWhitespaceNode)
        endToken = endToken.GetPrevToken();
      if (startToken == null || endToken == null)
        return null;

      TextRange tknRange = startToken.GetRange().Join(endToken.GetRange());
      // The walk goes upward only while each node covers exactly the trimmed range, and the first
      // expression node it meets is returned. A selection covering only part of an expression, or
      // spanning two of them, gives null.
      for(ITreeNode node = file.ToTreeNode().FindNodeAt(tknRange); node != null; node = node.Parent)
      {
        if (!node.GetRange().Equals(tknRange))
          break;
        IExpressionNode exprNode = node as IExpressionNode;
        if (exprNode != null)
          return node.ToElement() as IExpression;
      }

      return null;
    }

    public static IExpression FindLargestExpression(IFile file, int offset)
    {
      ITreeNode[] nodes = file.ToTreeNode().FindNodesAt(offset);
      foreach(ITreeNode node in nodes)
      {
        ITreeNode node2 = node;
        // A whitespace node has no useful expression ancestors, so the search restarts from the
        // token found at the same offset.
        if (node2 is IWhitespaceNode)
          node2 = file.ToTreeNode().FindTokenAt(offset);
        IExpression exp = FindLargestExpression(node2);
        if (exp != null)
          return exp;
      }
      return null;
    }

    public static IExpression FindLargestExpression(ITreeNode node)
    {
      IExpressionNode best = null;
      // The loop climbs all the way to the root and keeps the last expression node it passes,
      // which is the outermost one. A caret on "a" in "f(a + b)" yields the whole invocation
      // rather than "a" or "a + b".
      for(; node != null; node = node.Parent)
      {
        IExpressionNode expr = node as IExpressionNode;
        if (expr != null)
          best = expr;
      }
      if (best != null)
        return (IExpression) best.ToElement();
      return null;
    }
  }
}
