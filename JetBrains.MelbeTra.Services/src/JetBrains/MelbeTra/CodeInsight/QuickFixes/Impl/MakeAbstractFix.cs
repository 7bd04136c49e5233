using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  /// <summary>
  /// Makes a member abstract; abstract excludes virtual, so that is cleared. An override stays
  /// an override (abstract override).
  /// </summary>
  class MakeAbstractFix : ModifierFixBase
  {
    public MakeAbstractFix(ITypeMemberDeclaration declaration)
      : base(declaration.DeclaredElement as IModifiersOwner)
    {
    }

    protected override bool IsAvailableEx()
    {
      return !myOwner.IsAbstract;
    }

    protected override void SetModifiers(IModifiersOwnerDeclaration declaration)
    {
      declaration.SetAbstract(true);
      declaration.SetVirtual(false);
    }

    protected override string ModifiersText
    {
      get { return "abstract"; }
    }
  }
}
