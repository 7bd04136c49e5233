/*
 * Changes an overridable member to a given type: the return type for invocables and the value type
 * for variables. Availability requires a known target type that differs from the member's current
 * one. Execution applies the change to each declaration of the member through the base class
 * helpers.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal class FixReturnTypeFix : FixOverridableFixBase
  {
    private IType myType;

    #region Life cycle
    public FixReturnTypeFix(ITypeMember element, IType correctType)
      : base(element as IOverridableMember)
    {
      myType = correctType;
    }
    #endregion

    #region Actual logic
    public override string Text
    {
      get
      {
        if (myType == null)
        {
          return ERROR;
        }
        return Resources.ResourcesMessages.GetQFixFixReturnType(myType.PresentableName);
      }
    }

    /// <summary>
    /// Returns false when the target type is null, and otherwise tests whether the target differs
    /// from the member's return type or variable type.
    /// </summary>
    protected override bool IsAvailableEx()
    {
      if (myType == null)
      {
        return false;
      }

      if (myOverridableMember is IInvocable)
      {
        return !((IInvocable)myOverridableMember).ReturnType.Equals(myType);
      }
      if (myOverridableMember is IVariable) 
      {
        return !((IVariable)myOverridableMember).Type.Equals(myType);
      }
      CodeInsightUtil.Assert(false);
      return false;
    }

    protected override void ExecuteEx(IEditor editor)
    {
      foreach (IDeclaration overridableDeclaration in myOverridableMember.GetDeclarations())
      {
        if (myOverridableMember is IInvocable) 
        {
          FixReturnType(overridableDeclaration, myType);
        }
        else if (myOverridableMember is IVariable) 
        {
          FixType(overridableDeclaration, myType);
        }
      }
    }
    #endregion
  }
}
