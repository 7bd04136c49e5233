/*
 * Offers to remove virtual from a type member on each of its declarations; it is available only
 * while the member is virtual.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  class MakeNonVirtualFix : ModifierFixBase
  {
    public MakeNonVirtualFix(ITypeMember typeMember)
      : base(typeMember)
    {
    }

    protected override string ModifiersText
    {
      get { return Negate("virtual"); }
    }

    protected override void SetModifiers(IModifiersOwnerDeclaration declaration)
    {
      declaration.SetVirtual(false);
    }

    protected override bool IsAvailableEx()
    {
      return Owner.IsVirtual;
    }
  }
}
