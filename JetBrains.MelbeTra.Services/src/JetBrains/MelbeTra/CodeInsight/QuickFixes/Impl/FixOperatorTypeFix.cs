/*
 * Changes an operator's return type to the type that declares it. The fix is offered when the
 * operator's return type is not a declared type, or is one that differs from the containing type.
 * Execution writes the containing type as the new return type of the operator declaration.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal class FixOperatorTypeFix : FixBase
  {
    private IOperatorDeclaration myOperatorDeclaration;

    #region Life cycle
    public FixOperatorTypeFix(ISignOperatorDeclaration declaration)
    {
      // The sign operator declaration is stored under the general operator declaration interface;
      // only that interface is used afterwards.
      myOperatorDeclaration = declaration;
    }
    #endregion

    #region Why
    public override string Text
    {
      get
      {
        return Resources.ResourcesMessages.GetQFixFixOperatorType();
      }
    }
    #endregion

    #region Is valid
    protected override bool IsValid
    {
      get
      {
        return Valid(myOperatorDeclaration);
      }
    }
    #endregion

    #region Actual logic
    protected override bool IsAvailableEx()
    {
      ITypeDeclaration typeDeclaration = myOperatorDeclaration.GetContainingTypeDeclaration();
      if (typeDeclaration == null)
      {
        return false;
      }

      ITypeElement typeElement = typeDeclaration.DeclaredElement;
      if (typeElement == null)
      {
        return false;
      }

      IOperator oper = myOperatorDeclaration.DeclaredElement as IOperator;
      if (oper == null)
      {
        return false;
      }

      // A return type that is not a declared type, such as an array, can never equal the
      // containing type, so the fix is offered.
      IDeclaredType declaredType = oper.ReturnType as IDeclaredType;
      if (declaredType == null)
      {
        return true;
      }
      return !declaredType.Equals(TypeFactory.CreateType(typeElement));
    }

    protected override void ExecuteEx(IEditor textControl)
    {
      ITypeDeclaration typeDeclaration = myOperatorDeclaration.GetContainingTypeDeclaration();
      myOperatorDeclaration.SetReturnType(TypeFactory.CreateType(typeDeclaration.DeclaredElement));
    }

    protected override ICollection AffectedElements()
    {
      return new IElement[] { myOperatorDeclaration };
    }
    #endregion
  }
}
