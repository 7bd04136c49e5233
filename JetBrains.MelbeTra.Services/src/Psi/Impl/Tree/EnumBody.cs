/*
 * Serves as the lookup scope inside an enum body: global lookups add the members of the enum
 * declared by the owning declaration, while lookups before or after an element add nothing.
 */
using JetBrains.MelbeTra.Psi.Impl.Resolve;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal class EnumBody : EnumBodyStub, IScope
  {
    /// <summary>
    /// Only the enum's own members are added; positional lookups add nothing.
    /// </summary>
    public void AddGlobalDeclarations(IWritableSymbolTable table, int level)
    {
      // The casts expect the owner to be an enum declaration; any other owner throws an invalid
      // cast.
      IEnum type = (IEnum) ((IEnumDeclaration) Owner.ToElement()).DeclaredElement;
      ResolveUtil.AddDeclarations(table, type, this, level);
    }

    public void AddDeclarationsBeforeElement(IWritableSymbolTable table, IElement element, int level)
    {
    }

    public void AddDeclarationsAfterElement(IWritableSymbolTable table, IElement element, int level)
    {
    }
  }
}
