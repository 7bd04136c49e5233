/*
 * An is-expression always has the solution's predefined bool type.
 */
using System;

using JetBrains.MelbeTra;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal class IsExpression: IsExpressionStub, IIsExpression
  {
    public override IType Type()
    {
      return Predefined.GetInstance(GetManager().Solution).Type.Bool;
    }
  }
}
