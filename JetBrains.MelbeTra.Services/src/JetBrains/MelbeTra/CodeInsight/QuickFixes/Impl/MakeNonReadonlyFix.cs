using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  /// <summary>
  /// Only for fields, and only while they are readonly; the change clears readonly.
  /// </summary>
  class MakeNonReadonlyFix : ModifierFixBase
  {
    public MakeNonReadonlyFix(IDeclaredElement declaredElement)
      : base(declaredElement as IModifiersOwner)
    {
    }

    protected override bool IsAvailableEx()
    {
      if (!(myOwner is IField))
      {
        return false;
      }
      return myOwner.IsReadonly;
    }

    protected override void SetModifiers(IModifiersOwnerDeclaration declaration)
    {
      declaration.SetReadonly(false);
    }

    protected override string ModifiersText
    {
      get { return Negate("readonly"); }
    }
  }
}
