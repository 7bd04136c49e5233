/*
 * Picks the single best overload among candidate symbols for a given argument list, returning an
 * empty array when no unique best exists.
 */
using JetBrains.MelbeTra.Util.MetaData;

using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
  internal class BestFunctionMemberFilter : ISymbolFilter
  {
    private IExpression[] myArgumentExpressions;
    private IArgument[] myArguments;
    public BestFunctionMemberFilter(IArgument[] arguments)
    {
      myArguments = arguments;
      myArgumentExpressions = null;
    }

    public BestFunctionMemberFilter(params IExpression[] argumentExpressions)
    {
      myArgumentExpressions = argumentExpressions;
    }

    #region ISymbolFilter Members

    public ISymbolInfo[] FilterArray(ISymbolInfo[] data)
    {
      // Built from the arguments' values on the first call and kept, so later calls reuse the same
      // expressions.
      if (myArgumentExpressions == null) {
        myArgumentExpressions = new IExpression[myArguments.Length];
        for (int i = 0; i < myArguments.Length; i++)
          myArgumentExpressions[i] = myArguments[i].Value;
      }

      IInvocable[] invocables = new IInvocable[data.Length];
      for (int i = 0; i < data.Length; i++)
        invocables[i] = MiscUtil.GetInvocable(data[i].GetDeclaredElement());

      // The first pass keeps a running best: a result of 1 means the first invocable is better, 0
      // means neither wins, and a tie clears isBest until a later candidate beats the current
      // best.
      int bestIndex = 0;
      bool isBest = true;
      for (int i = 1; i < invocables.Length; i++) {
        int result = MethodUtil.IsBetterFunctionMember(invocables[i], invocables[bestIndex], myArgumentExpressions);
        if (result == 1) {
          bestIndex = i;
          isBest = true;
        } else if (result == 0)
          isBest = false;
      }

      // Example: for A, B, C where B beats A and C ties with B, isBest ends false and nothing is
      // returned; empty input also returns nothing.
      if (!isBest || invocables.Length == 0)
        return new ISymbolInfo[0];
      // Candidates before the winner were compared only with earlier running bests, so each is
      // checked again, and the winner must beat every one of them.
      for (int i = 0; i < bestIndex; i++)
        if (bestIndex != i && MethodUtil.IsBetterFunctionMember(invocables[bestIndex], invocables[i], myArgumentExpressions) != 1)
          return new ISymbolInfo[0];

      return new ISymbolInfo[] {data[bestIndex]};
    }

    public ResolveErrorType ErrorType
    {
      get
      {
        return ResolveErrorType.MULTIPLE_CANDIDATES;
      }
    }

    public ResolveErrorType MultipleCandidatesErrorType
    {
      get
      {
        return ResolveErrorType.MULTIPLE_CANDIDATES;
      }
    }
    #endregion
  }
}
