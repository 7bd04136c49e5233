/*
 * Accepts symbols that name a type (class, delegate, interface, enum or struct) or a namespace and
 * reports NOT_RESOLVED for anything else; one shared instance is used.
 */
using JetBrains.MelbeTra.Util.MetaData;

using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
  internal class TypeOrNamespaceFilter : SimpleSymbolFilter
  {
    public static readonly TypeOrNamespaceFilter INSTANCE = new TypeOrNamespaceFilter();

    private TypeOrNamespaceFilter()
    {
    }

    public override bool Accepts(ISymbolInfo info)
    {
      DeclaredElementType type = info.GetSymbolType();
      return type == DeclaredElementType.CLASS || type == DeclaredElementType.DELEGATE ||
        type == DeclaredElementType.INTERFACE || type == DeclaredElementType.ENUM || type == DeclaredElementType.STRUCT ||
        type == DeclaredElementType.NAMESPACE;
    }

    public override ResolveErrorType ErrorType
    {
      get
      {
        return ResolveErrorType.NOT_RESOLVED;
      }
    }
  }
}
