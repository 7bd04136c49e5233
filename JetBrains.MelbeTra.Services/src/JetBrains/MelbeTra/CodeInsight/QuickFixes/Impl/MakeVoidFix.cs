/*
 * A ChangeTypeInReturnFix whose target type is the solution's predefined void; when there is no
 * declared element, no target type exists and null is returned.
 */
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  class MakeVoidFix : ChangeTypeInReturnFix
  {
    public MakeVoidFix(IReturnStatement returnStatement)
      : base(returnStatement)
    {
    }

    public override string Text
    {
      get { return ResourcesMessages.GetQFixMakeVoid(); }
    }

    protected override IType GetTargetType()
    {
      IDeclaredElement declaredElement = GetDeclaredElement();
      if (declaredElement == null) return null;
      return Predefined.GetInstance(declaredElement.GetManager().Solution).Type.Void;
    }
  }
}
