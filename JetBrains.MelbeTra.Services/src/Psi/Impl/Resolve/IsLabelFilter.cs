/*
 * Provides one shared symbol filter, reached through INSTANCE because the constructor is private,
 * that tests each candidate's symbol type against LABEL.
 */
using JetBrains.MelbeTra.Util.MetaData;

using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
  /// <summary>
  /// Accepts only labels; anything else reports not resolved.
  /// </summary>
  internal class IsLabelFilter : SimpleSymbolFilter
  {
    public static readonly IsLabelFilter INSTANCE = new IsLabelFilter();

    private IsLabelFilter()
    {
    }

    public override bool Accepts(ISymbolInfo info)
    {
      // Only the symbol type is read, so the declared element is never fetched here.
      return info.GetSymbolType() == DeclaredElementType.LABEL;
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
