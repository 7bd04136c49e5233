/*
 * Makes an overridable member public on all of its declarations. Unlike MakePublicFix, it runs no
 * accessibility check against a reference and is offered whenever the member is not already
 * public.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  class MakeMemberPublicFix : ModifierFixBase
  {
    public MakeMemberPublicFix(IModifiersOwner owner)
      : base(owner)
    {
    }

    protected override string ModifiersText
    {
      get { return "public"; }
    }

    protected override void SetModifiers(IModifiersOwnerDeclaration declaration)
    {
      declaration.SetAccessRights(AccessRights.PUBLIC);
    }

    protected override bool IsAvailableEx()
    {
      return myOwner is IOverridableMember &&
        myOwner.GetAccessRights() != AccessRights.PUBLIC;
    }
  }
}
