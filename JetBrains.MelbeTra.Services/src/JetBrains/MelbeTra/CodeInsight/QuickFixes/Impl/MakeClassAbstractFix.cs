/*
 * Offers to make a class abstract, clearing sealed first, since a class cannot be both.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  class MakeClassAbstractFix : ModifierFixBase
  {
    public MakeClassAbstractFix(ITypeElement @class)
      : base(@class as IModifiersOwner)
    {
    }

    public MakeClassAbstractFix(ITypeDeclaration declaration)
      : base(declaration == null ? null : declaration.DeclaredElement as IClass)
    {
    }

    protected override bool IsAvailableEx()
    {
      // The first constructor accepts any type element, so the IClass check here keeps non-classes
      // out.
      return myOwner is IClass && !myOwner.IsAbstract;
    }

    protected override void SetModifiers(IModifiersOwnerDeclaration declaration)
    {
      declaration.SetSealed(false);
      declaration.SetAbstract(true);
    }    

    protected override string ModifiersText
    {
      get { return "abstract"; }
    }
  }
}
