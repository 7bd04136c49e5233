/*
 * Decides whether an extract-method refactoring can be offered for a text range in a document, and
 * builds the matching model. Both public methods resolve the document to a parsed file, take the
 * tree nodes at the range start, and look for one that lies inside a function declaration. A range
 * that resolves to a single expression gives an expression model. Otherwise the statements of the
 * innermost block around the range start are used. IsAvailable repeats the checks of
 * CreateExtractMethodModel and also answers false when the statements include a switch label.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Search;

using JetBrains.MelbeTra.Services.Refactoring.ExtractMethod.Impl;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Actions;

using TextRange=JetBrains.MelbeTra.Util.TextRange;

namespace JetBrains.MelbeTra.Services.Refactoring.ExtractMethod
{
  /// <summary>
  /// Holds only static members, and the private constructor keeps it from being instantiated from
  /// outside.
  /// </summary>
  public sealed class ExtractMethodModelFactory
  {
    #region ctor

    private ExtractMethodModelFactory()
    {
    }

    #endregion

    #region IsAvailable and helper functions

    public static bool IsAvailable(IDocument document, TextRange textRange)
    {
      // A null document simply means the refactoring is not offered, rather than an exception.
      if (document == null)
        return false;

      IFileNode fileNode;

      fileNode = DataContextUtil.GetSourceFileFromDocument(document);

      if (fileNode == null)
        return false;
      
      IFile file = (IFile)fileNode.ToElement();

      // Several tree nodes can start at the same offset, so each one is tried until one sits
      // inside a function.
      ITreeNode[] treeNodes = fileNode.FindNodesAt(textRange.StartOffset);

      // if our file belongs to project or not doesn't matter;
      // what matters is that there could be multiple element nodes refer to the element
      foreach (ITreeNode treeNode in treeNodes)
      {
        // Nodes outside any function declaration give null here and are skipped.
        IFunctionDeclaration functionDeclaration = (IFunctionDeclaration)treeNode.ToElement().GetContainingElement(typeof(IFunctionDeclaration), true);
        if (functionDeclaration != null)
        {
          // The expression check comes first, so a range that covers exactly one expression is
          // treated as expression extraction even if it is also a whole statement.
          IExpression expressionInRange = ExpressionNavigator.GetExpressionInRange(file, textRange);
          if (expressionInRange != null)
          {
            return true;
          }
          IStatementsRange statementsRange = GetStatementsRange(file, textRange);
          if (statementsRange != null && statementsRange.Statements.Length > 0)
          {
            // we don't allow switch labels to be extracted as separate methods
            IStatement[] statements = statementsRange.Statements;
            foreach (IStatement statement in statements)
            {
              if (statement is ISwitchLabelStatement)
              {
                return false;
              }
            }
            return true;
          }
          // The first node found inside a function decides the answer; later nodes are not
          // examined.
          return false;
        }
      }
      return false;
    }

    /// <summary>
    /// With an empty range (a caret), the range widens to the enclosing expression statement, so a
    /// caret inside `Foo();` selects that whole statement. A non-empty range is passed to the block
    /// unchanged.
    /// </summary>
    private static IStatementsRange FindStatementsRange(IBlock block, TextRange textRange)
    {
      // let's check if we have ournode an expression statement; if that's the case.. 
      if (textRange.Length == 0)
      {
        ITreeNode node = block.ToTreeNode();
        node = node.FindNodeAt(textRange);
        IExpressionStatement statement = (IExpressionStatement)node.ToElement().GetContainingElement(typeof(IExpressionStatement), true);
        if (statement != null)
        {
          return block.GetStatementsRange(statement, statement);
        }
      }
      return block.GetStatementsRange(textRange);
    }

    /// <summary>
    /// The document and its source file are not checked for null here, so callers are expected to
    /// have had IsAvailable return true first.
    /// </summary>
    public static IExtractMethodModel CreateExtractMethodModel(IDocument document, TextRange textRange)
    {
      IFileNode fileNode;

      fileNode = DataContextUtil.GetSourceFileFromDocument(document);
      IFile file = (IFile)fileNode.ToElement();

      ITreeNode[] treeNodes = fileNode.FindNodesAt(textRange.StartOffset);

      // if our file belongs to project or not doesn't matter;
      // what matters is that there could be multiple element nodes refer to the element
      foreach (ITreeNode treeNode in treeNodes)
      {
        IFunctionDeclaration functionDeclaration = (IFunctionDeclaration)treeNode.ToElement().GetContainingElement(typeof(IFunctionDeclaration), true);
        if (functionDeclaration != null)
        {
          IExpression expressionInRange = ExpressionNavigator.GetExpressionInRange(file, textRange);
          if (expressionInRange != null)
          {
            ExpressionExtractMethodModel model = new ExpressionExtractMethodModel(functionDeclaration, expressionInRange);
            // The model is initialized before it is returned, so callers receive it ready for use.
            model.Initialize();
            return model;
            
          }
          IStatementsRange statementsRange = GetStatementsRange(file, textRange);
          // With no expression and no statements in range there is nothing to extract, and null is
          // returned.
          if (statementsRange == null || statementsRange.Statements.Length == 0)
            return null;
          StatementsExtractMethodModel model1 = new StatementsExtractMethodModel(functionDeclaration, statementsRange);
          model1.Initialize();
          return model1;
        }
      }
      return null;
    }
    #endregion

    /// <summary>
    /// Only the first node at the start offset is used to find the innermost enclosing block; no
    /// block means no range.
    /// </summary>
    private static IStatementsRange GetStatementsRange(IFile file, TextRange textRange)
    {
      IFileNode fileNode = (IFileNode) file.ToTreeNode();
      ITreeNode[] nodes = fileNode.FindNodesAt(textRange.StartOffset);
      if (nodes.Length == 0)
        return null;

      IElement element = nodes[0].ToElement();
      IBlock containingBlock = (IBlock)element.GetContainingElement(typeof(IBlock), true);
      if (containingBlock == null)
        return null;

      return FindStatementsRange(containingBlock, textRange);
    }
  }
}
