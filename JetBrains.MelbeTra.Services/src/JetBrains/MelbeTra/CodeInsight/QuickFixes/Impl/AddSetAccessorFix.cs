/*
 * Property and indexer variants of the set-accessor fix insert the new accessor with
 * AddAccessorDeclarationBefore and a null anchor, each on its matching declaration type.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal class AddPropertySetAccessorFix : AddSetAccessorFixBase
  {
    public AddPropertySetAccessorFix(IDeclaredElement declaredElement)
      : base(declaredElement as IProperty)
    {
    }

    protected override IAccessorDeclaration AddAccessorDeclaration(IDeclaration accessorOwnerDeclaration, IAccessorDeclaration newAccessor)
    {
      return ((IPropertyDeclaration) accessorOwnerDeclaration).AddAccessorDeclarationBefore(newAccessor, null);
    }
  }

  internal class AddIndexerSetAccessorFix : AddSetAccessorFixBase
  {
    public AddIndexerSetAccessorFix(IDeclaredElement declaredElement)
      : base(declaredElement as IIndexer)
    {
    }

    protected override IAccessorDeclaration AddAccessorDeclaration(IDeclaration accessorOwnerDeclaration, IAccessorDeclaration newAccessor)
    {
      return ((IIndexerDeclaration) accessorOwnerDeclaration).AddAccessorDeclarationBefore(newAccessor, null);
    }
  }
}
