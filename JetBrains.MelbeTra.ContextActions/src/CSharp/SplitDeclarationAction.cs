/*
 * Splits a local variable declaration with an initializer into a declaration without the value and
 * a separate assignment. The action is offered only for a declaration statement or a for-loop
 * initializer, only when the initializer is an expression, and only when the caret lies between
 * the variable's name and the start of its value. Declaration statements are edited through the
 * tree, while a for loop is rebuilt from its text.
 */
using System.Text;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  [CSharpContextAction]
  public class SplitDeclarationAction : OneItemContextActionBase
  {
    public SplitDeclarationAction (ICSharpContextActionDataProvider provider) : base (provider) { }

    protected override bool IsAvailableInternal()
    {
      ILocalVariableDeclaration decl = FindLocalVariableDeclaration();

      // Only declaration statements and for-loop initializers are supported
      IDeclarationStatement parentStatement = DeclarationStatementNavigator.GetByVariableDeclaration(decl);
      if (parentStatement == null && ForStatementNavigator.GetByInitializerDeclaration(decl) == null) return false;

      // A declarator without a value has nothing to split.
      if (decl == null || decl.Initial == null) return false;
	  
      ILocalVariableDeclarationNode node = (ILocalVariableDeclarationNode)decl.ToTreeNode();
      if (node.AssignmentSign == null) return false;

      IVariableInitializer init = decl.Initial;
      // Other initializer kinds are rejected; only an expression value is moved into the
      // assignment.
      if (!(init is IExpressionInitializer)) return false; // Only works with expressions

      // For "int x = 5;" the range runs from the start of "x" to the start of "5", covering the
      // name and the '='.
      TextRange textRangeBetweenOperands = new TextRange(node.NameIdentifier.GetTreeStartOffset(), init.GetTreeStartOffset());
      if (! textRangeBetweenOperands.IsValid) return false;
      return textRangeBetweenOperands.Contains(TreeOffset);
    }

    /// <summary>
    /// "int x = 5;" becomes "int x; x = 5;": a declaration statement's declarator under the caret
    /// goes into a declaration of its own (those before and after it keep theirs, so every value
    /// is still computed in order), loses its value, and an assignment of the value follows the
    /// statement. A for loop's declarations go before the loop, which assigns their values:
    /// "for (int i = 0; ...)" becomes "int i; for (i = 0; ...)".
    /// </summary>
    protected override void ExecuteInternal()
    {
      ILocalVariableDeclaration decl = FindLocalVariableDeclaration();
      IDeclarationStatement declarationStatement = DeclarationStatementNavigator.GetByVariableDeclaration(decl);
      if (declarationStatement != null)
      {
        MultipleDeclarationUtil.ExtractDeclaration((IMultipleDeclarationMemberNode) decl.ToTreeNode());
        // The value is read before SetInitial(null) removes it from the declarator.
        IExpression value = ((IExpressionInitializer) decl.Initial).Value;
        IStatement assignment = PsiManager.ElementFactory.CreateStatement("$0 = $1;", decl.DeclaredName, value);
        decl.SetInitial(null);
        // Looked up again because extraction moves the declarator into its own statement, and the
        // assignment must follow that one.
        declarationStatement = DeclarationStatementNavigator.GetByVariableDeclaration(decl);
        FormatWithDefaultProfile(BlockNavigator.GetByStatement(declarationStatement).AddStatementAfter(assignment, declarationStatement));
        return;
      }

      IForStatement forStatement = ForStatementNavigator.GetByInitializerDeclaration(decl);
      IMultipleDeclarationNode declarationNode = ((IMultipleDeclarationMemberNode) decl.ToTreeNode()).MultipleDeclaration;
      IMultipleDeclarationMemberNode[] declarators = declarationNode.Declarators;
      string text = forStatement.GetText();
      int start = forStatement.GetTreeStartOffset();
      TextRange declarationRange = declarationNode.GetTreeTextRange();
      // The text from the declaration's start to its first declarator, trimmed, holds the type
      // part, e.g. "int" for "for (int i = 0, j = 1; ...)".
      StringBuilder declaration = new StringBuilder(text.Substring(declarationRange.StartOffset - start, declarators[0].GetTreeStartOffset() - declarationRange.StartOffset).Trim());
      StringBuilder assignments = new StringBuilder();
      // Builds "int i, j" from every declarator name and "i = 0, j = 1" from those that have a
      // value, both in declaration order.
      for (int i = 0; i < declarators.Length; i++)
      {
        ILocalVariableDeclaration declarator = (ILocalVariableDeclaration) declarators[i].ToElement();
        declaration.Append(i == 0 ? " " : ", ").Append(declarator.DeclaredName);
        if (declarator.Initial != null)
          assignments.Append(assignments.Length == 0 ? "" : ", ").Append(declarator.DeclaredName).Append(" = ").Append(declarator.Initial.GetText());
      }
      // Offsets are taken relative to the for statement's own text; the declaration range is
      // replaced by the assignment list, giving "for (i = 0, j = 1; ...)".
      string newFor = text.Substring(0, declarationRange.StartOffset - start) + assignments + text.Substring(declarationRange.EndOffset - start);
      IBlock block = BlockNavigator.GetByStatement(forStatement);
      IStatement result;
      // When the loop sits directly in a block, the declaration is inserted before it; otherwise,
      // as with an unbraced if body, both are wrapped in a new block that replaces the loop.
      if (block != null)
      {
        FormatWithDefaultProfile(block.AddStatementBefore(PsiManager.ElementFactory.CreateStatement(declaration + ";", new object[0]), forStatement));
        result = forStatement.ReplaceBy(PsiManager.ElementFactory.CreateStatement(newFor, new object[0]));
      }
      else
        result = forStatement.ReplaceBy(PsiManager.ElementFactory.CreateStatement("{" + declaration + ";" + newFor + "}", new object[0]));
      FormatWithDefaultProfile(result);
    }

    ILocalVariableDeclaration FindLocalVariableDeclaration()
    {
      return (ILocalVariableDeclaration) GetSelectedElement(typeof(ILocalVariableDeclaration));
    }
    
    public override string Text
    {
      get { return "Split declaration and assignment"; }
    }
  }
}
