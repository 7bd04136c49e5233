/*
 * Offers to add static to the type member a reference resolves to, on each of its declarations; an
 * unresolved reference leaves the owner null and the fix unavailable.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  class MakeStaticFix : ModifierFixBase
  {
    public MakeStaticFix(IReference reference)
      : base(GetTypeMember(reference))
    {
    }

    protected override bool IsAvailableEx()
    {
      if (myOwner == null) return false;
      return !myOwner.IsStatic;
    }

    protected override void SetModifiers(IModifiersOwnerDeclaration declaration)
    {
      declaration.SetStatic(true);
    }

    protected override string ModifiersText
    {
      get { return "static"; }
    }
  }
}
