/*
 * Accepts only properties and fields and reports NOT_VARIABLE for anything else; one shared
 * instance is used.
 */
using JetBrains.MelbeTra.Util.MetaData;

using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
  internal class IsWritableVariableFilter : SimpleSymbolFilter
  {
    public static readonly IsWritableVariableFilter INSTANCE = new IsWritableVariableFilter();

    private IsWritableVariableFilter()
    {
    }

    public override bool Accepts(ISymbolInfo info)
    {
      DeclaredElementType type = info.GetSymbolType();
      return type == DeclaredElementType.PROPERTY || type == DeclaredElementType.FIELD;
    }

    public override ResolveErrorType ErrorType
    {
      get
      {
        return ResolveErrorType.NOT_VARIABLE;
      }
    }
  }
}
