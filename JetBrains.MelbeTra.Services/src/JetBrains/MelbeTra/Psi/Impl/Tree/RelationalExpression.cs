/*
 * A relational expression always has type bool, taken from the solution's predefined types.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal partial class RelationalExpression : RelationalExpressionStub
  {
    public override IType Type()
    {
      return Predefined.GetInstance(GetManager().Solution).Type.Bool;
    }
  }
}
