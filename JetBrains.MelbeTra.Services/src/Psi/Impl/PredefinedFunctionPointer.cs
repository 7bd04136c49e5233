/*
 * Wraps a predefined function by strong reference; the constructor asserts IsPredefined and the
 * getter returns the function without any validity check.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl
{
  internal class PredefinedFunctionPointer : IElementPointer
  {
    private IFunction myPredefinedFunction;
    internal PredefinedFunctionPointer(IFunction predefinedFunction)
    {
      Logger.Assert(predefinedFunction.IsPredefined);
      myPredefinedFunction = predefinedFunction;
    }

    public IDeclaredElement DeclaredElement
    {
      get { return myPredefinedFunction; }
    }
  }
}
