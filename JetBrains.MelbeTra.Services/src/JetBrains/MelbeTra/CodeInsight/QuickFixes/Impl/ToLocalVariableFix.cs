/*
 * Quick fix that turns a local constant whose value is not a compile-time constant into an
 * ordinary local variable with the same type, name and initializer. The constructor finds the
 * declaration that owns the given initializer. IsAvailableEx checks that the rewrite has somewhere
 * to go, and ExecuteEx changes the declaration statement.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  class ToLocalVariableFix : FixBase
  {
    ILocalConstantDeclaration myDeclaration;

    public ToLocalVariableFix(IExpression initializer)
    {
      // This is null when the initializer does not belong to a local constant declaration, in
      // which case Text reports ERROR.
      myDeclaration = LocalConstantDeclarationNavigator.GetByValueExpression(initializer);
    }

    public override string Text
    {
      get
      {
        if (myDeclaration != null)
          return Resources.ResourcesMessages.GetQFixToLocalVariable(myDeclaration.DeclaredName);
        else
          return ERROR;
      }
    }

    protected override bool IsValid
    {
      get { return Valid(myDeclaration); }
    }

    protected override ICollection AffectedElements()
    {
      return new IElement[] { myDeclaration };
    }

    protected override void ExecuteEx(IEditor editor)
    {
      IElementFactory factory = GetElementFactory(myDeclaration);

      IDeclarationStatement declarationStatement = DeclarationStatementNavigator.GetByConstantDeclaration(myDeclaration);
      // The new statement reuses the constant's type, name and value expression, for example "int
      // n = Compute();".
      IStatement assignment = factory.CreateStatement("$0 $1 = $2;", ((ILocalConstant)myDeclaration.DeclaredElement).Type,
        myDeclaration.DeclaredName, myDeclaration.ValueExpression);

      // When the statement declares several constants, only this one is removed, and the variable
      // statement goes after it in the enclosing block, so the others stay constants. A lone
      // declaration is replaced outright.
      if (declarationStatement.ConstantDeclarations.Length > 1)
      {
        declarationStatement.RemoveConstantDeclaration(myDeclaration);

        ((_IBlock)BlockNavigator.GetByStatement(declarationStatement)).AddStatementAfter(assignment, declarationStatement);
      }
      else
        declarationStatement.ReplaceBy(assignment);
    }

    protected override bool IsAvailableEx()
    {
      if (myDeclaration.ValueExpression.IsCompileTimeConstant()) return false;

      IDeclarationStatement declarationStatement = DeclarationStatementNavigator.GetByConstantDeclaration(myDeclaration);
      if (declarationStatement == null) return false;

      // A statement with a single declaration can be replaced in place, but a shared one needs an
      // enclosing block to receive the new statement.
      if (declarationStatement.ConstantDeclarations.Length == 1) return true;

      return BlockNavigator.GetByStatement(declarationStatement) != null;
    }
  }
}
