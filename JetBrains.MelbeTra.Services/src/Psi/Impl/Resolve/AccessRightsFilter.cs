/*
 * Holds two symbol filters built around an access context. AccessRightsFilter accepts a symbol
 * only when its declared element is accessible from that context and reports ACCESS_RIGHTS
 * otherwise; StaticFilter drops symbols for which AccessUtil finds a static problem in that
 * context and reports STATIC_PROBLEM.
 */
using JetBrains.MelbeTra.Util.MetaData;

using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
  internal class AccessRightsFilter : SimpleSymbolFilter
  {
    private IAccessContext myContext;
    public AccessRightsFilter(IAccessContext context)
    {
      myContext = context;
    }

    public override bool Accepts(ISymbolInfo info)
    {
      return AccessUtil.IsSymbolAccessible(info.DeclaredElementInfo, myContext);
    }

    public override ResolveErrorType ErrorType
    {
      get
      {
        return ResolveErrorType.ACCESS_RIGHTS;
      }
    }
  }

  internal class StaticFilter : SimpleSymbolFilter
  {
    private IAccessContext myContext;
    public StaticFilter(IAccessContext context)
    {
      myContext = context;
    }

    public override bool Accepts(ISymbolInfo info)
    {
      return ! AccessUtil.HasProblemWithStatic(info, myContext);
    }

    public override ResolveErrorType ErrorType
    {
      get
      {
        return ResolveErrorType.STATIC_PROBLEM;
      }
    }
  }
}
