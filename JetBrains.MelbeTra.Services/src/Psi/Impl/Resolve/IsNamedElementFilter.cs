/*
 * Supplies a shared filter, reached through INSTANCE, that sorts candidates by symbol type alone
 * so that elements known by an ordinary name pass. Every rejection is reported with the IGNORABLE
 * error type.
 */
using JetBrains.MelbeTra.Util.MetaData;

using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
  internal class IsNamedElementFilter : SimpleSymbolFilter
  {
    public static readonly IsNamedElementFilter INSTANCE = new IsNamedElementFilter();

    private IsNamedElementFilter()
    {
    }

    /// <summary>
    /// Rejects elements that have no ordinary name of their own, such as accessors, constructors,
    /// indexers and operators.
    /// </summary>
    public override bool Accepts(ISymbolInfo info)
    {
      switch(info.GetSymbolType())
      {
        case DeclaredElementType.ACCESSOR:
        case DeclaredElementType.CONSTRUCTOR:
        case DeclaredElementType.DESTRUCTOR:
        case DeclaredElementType.INDEXER:
        case DeclaredElementType.CONVERSION_OPERATOR:
        case DeclaredElementType.SIGN_OPERATOR:
          return false;
        // Every kind not listed passes, including methods, fields, namespaces and the type kinds.
        default:
          return true;
      }
    }

    public override ResolveErrorType ErrorType
    {
      get
      {
        return ResolveErrorType.IGNORABLE;
      }
    }
  }
}
