using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  /// <summary>
  /// Makes a member abstract; abstract excludes virtual and override, so those are cleared
  /// together.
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
      declaration.SetOverride(false);
    }

    protected override string ModifiersText
    {
      get { return "abstract"; }
    }
  }
}
