/*
 * Adds a return statement to a function declaration, first giving it an empty block if it has no
 * body. The returned expression is the default value for the function's return type.
 */
using System.Collections;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  using Messages = ResourcesMessages;

  internal class AddReturnFix : FixBase
  {
    private IFunctionDeclaration myDeclaration;

    public AddReturnFix(IFunctionDeclaration declaration)
    {
      myDeclaration = declaration;
    }

    public override string Text
    {
      get
      {
        return Messages.GetQFixAddReturn();
      }
    }

    protected override bool IsValid
    {
      get
      {
        return Valid(myDeclaration);
      }
    }

    protected override bool IsAvailableEx()
    {
      return true;
    }

    protected override void ExecuteEx(IEditor editor)
    {
      IElementFactory factory = GetElementFactory(myDeclaration);
      if (myDeclaration.Body == null)
      {
        myDeclaration.SetBody(factory.CreateEmptyBlock());
      }

      // The declared element is cast to IFunction to read its return type; DefaultValueUtil turns
      // that type into the expression substituted for $0 in the statement template.
      IType type = ((IFunction) myDeclaration.DeclaredElement).ReturnType;
      IStatement statement = factory.CreateStatement("return $0;", DefaultValueUtil.DefaultValue(type));
      myDeclaration.Body.AddStatementBefore(statement, null);
    }

    protected override ICollection AffectedElements()
    {
      return new IElement[] {myDeclaration};
    }
  }
}
