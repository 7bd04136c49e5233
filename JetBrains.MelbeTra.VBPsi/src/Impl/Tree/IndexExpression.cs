/*
 * Computes a compile-time constant for an index expression that calls Chr/ChrW or Asc/AscW with
 * exactly one positional argument. The argument's constant is computed first through
 * VBExpressionBase, with the same external-reference callback passed down. Any other callee,
 * argument count or argument kind yields BAD_VALUE.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  using System;
  using System.Globalization;
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

  internal class IndexExpression : IndexExpressionStub
  {
    public override ConstantValue CompileTimeConstantValueInternal(CalculateExternalReference extCalculator)
    {
      IPrimaryExpression exp = Expression;
      if (exp == null)
      {
        return ConstantValue.BAD_VALUE;
      }

      // Upper-casing with the invariant culture makes the callee test ignore case, so "chrw" and
      // "ChrW" both match CHRW.
      string expText = exp.ToTreeNode().GetText().ToUpper(CultureInfo.InvariantCulture);
      IArgumentListNode argList = ArgumentList;
      if (argList == null || argList.Arguments.Length != 1)
      {
        return ConstantValue.BAD_VALUE;
      }

      IPositionalArgumentNode argNode = argList.Arguments[0] as IPositionalArgumentNode;
      if (argNode == null || argNode.Expression == null)
      {
        return ConstantValue.BAD_VALUE;
      }

      ConstantValue argValue = ((VBExpressionBase) argNode.Expression).CompileTimeConstantValueInternal(extCalculator);

      if (expText == "CHR" || expText == "CHRW")
      {
        if (! argValue.IsIntegerNumber())
        {
          return ConstantValue.BAD_VALUE;
        }

        return new ConstantValue(argValue.CharValue());
      }
      else if (expText == "ASC" || expText == "ASCW")
      {
        object value = argValue.ObjectValue();
        // Asc accepts either a char or a string constant and returns the code of the first
        // character, so "AB" gives 65; an empty string has no first character and yields
        // BAD_VALUE.
        string st = value is char ? value.ToString() : value as string;
        if (st == null || st.Length == 0)
        {
          return ConstantValue.BAD_VALUE;
        }

        return new ConstantValue((int) st[0]);
      }
      else
      {
        return ConstantValue.BAD_VALUE;
      }
    }
  }
}
