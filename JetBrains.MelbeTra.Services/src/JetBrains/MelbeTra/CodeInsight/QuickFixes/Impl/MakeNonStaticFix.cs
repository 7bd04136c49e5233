/*
 * Offers to drop static from the type member a reference resolves to, on every declaration of that
 * member, while the member is static.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  class MakeNonStaticFix : ModifierFixBase
  {
    public MakeNonStaticFix(IReference reference)
      : base(GetTypeMember(reference))
    {
    }

    protected override bool IsAvailableEx()
    {
      return myOwner.IsStatic;
    }

    protected override void SetModifiers(IModifiersOwnerDeclaration declaration)
    {
      declaration.SetStatic(false);
    }

    protected override string ModifiersText
    {
      get { return Negate("static"); }
    }
  }
}
