/*
 * Two thin subclasses supply the accessor-insertion step, one for properties and one for indexers.
 * Each casts the owner declaration to its concrete declaration type, calls
 * AddAccessorDeclarationAfter with a null anchor and returns the inserted accessor.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal class AddPropertyGetAccessorFix : AddGetAccessorFixBase
  {
    public AddPropertyGetAccessorFix(IProperty property)
      : base(property)
    {
    }

    protected override IAccessorDeclaration AddAccessorDeclaration(IDeclaration accessorOwnerDeclaration, IAccessorDeclaration newAccessor)
    {
      return ((IPropertyDeclaration) accessorOwnerDeclaration).AddAccessorDeclarationAfter(newAccessor, null);
    }
  }

  internal class AddIndexerGetAccessorFix : AddGetAccessorFixBase
  {
    public AddIndexerGetAccessorFix(IIndexer indexer)
      : base(indexer)
    {
    }

    protected override IAccessorDeclaration AddAccessorDeclaration(IDeclaration accessorOwnerDeclaration, IAccessorDeclaration newAccessor)
    {
      return ((IIndexerDeclaration) accessorOwnerDeclaration).AddAccessorDeclarationAfter(newAccessor, null);
    }
  }
}
