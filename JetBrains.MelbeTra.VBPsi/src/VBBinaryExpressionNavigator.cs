/*
 * Finds the binary expression that owns a given operand by asking fourteen operator-specific
 * navigators in a fixed order, with one method for the left operand and one for the right. The two
 * methods mirror each other and stop at the first navigator that returns non-null, so the order
 * decides which parent wins if more than one could claim the node. Results are returned as
 * IVariableInitializer, so each operator-specific result type must convert implicitly to it.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
  
  
  /// <summary>Navigator methods for <see cref="IBinaryExpression"/></summary>
  public sealed class VBBinaryExpressionNavigator
  {
    
    /// <summary>Hides the default ctor</summary>
    private VBBinaryExpressionNavigator()
    {
    }

    /// <summary>Goes to the Expression of <see cref="IBinaryExpression"/></summary>
    public static IVariableInitializer GetByLeftExpr(IExpression param) {
        // The result starts as null, so the final return yields null if no navigator matches.
        IVariableInitializer result = null;
        #region IIsExpression
        // For the navigators shown in this code, a null result means either the parent is not that
        // operator's stub or the operand is not in role 23 of it. The search then moves on to the
        // next kind.
        result = IsExpressionNavigator.GetByLeftExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region IIsNotExpression
        result = IsNotExpressionNavigator.GetByLeftExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region ILogicalXorExpression
        result = LogicalXorExpressionNavigator.GetByLeftExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region ILogicalOrExpression
        result = LogicalOrExpressionNavigator.GetByLeftExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region ILogicalAndExpression
        result = LogicalAndExpressionNavigator.GetByLeftExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region IRelationalExpression
        // RelationalExpressionNavigator matches only a RelationalExpressionStub parent that holds
        // the operand in role 23, for example a in a < b.
        result = RelationalExpressionNavigator.GetByLeftExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region ILikeExpression
        result = LikeExpressionNavigator.GetByLeftExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region IShiftExpression
        result = ShiftExpressionNavigator.GetByLeftExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region IConcatenationExpression
        result = ConcatenationExpressionNavigator.GetByLeftExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region IAdditiveExpression
        result = AdditiveExpressionNavigator.GetByLeftExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region IModulusExpression
        result = ModulusExpressionNavigator.GetByLeftExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region IIntegerDivisionExpression
        // Integer division and exponentiation both use role 23 for the left operand, so telling
        // these operators apart rests entirely on the parent's stub type.
        result = IntegerDivisionExpressionNavigator.GetByLeftExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region IMultiplicativeExpression
        result = MultiplicativeExpressionNavigator.GetByLeftExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region IExponentiationExpression
        result = ExponentiationExpressionNavigator.GetByLeftExpr(param);
        if  (result != null)
            return result;
        #endregion
        // This line is reached only after all fourteen calls returned null, so it returns null.
        return result;
    }

    /// <summary>Goes to the Expression of <see cref="IBinaryExpression"/></summary>
    public static IVariableInitializer GetByRightExpr(IExpression param) {
        // Uses the same sequence and order as GetByLeftExpr, with each call switched to its
        // right-operand variant.
        IVariableInitializer result = null;
        #region IIsExpression
        // A new operator navigator must be added both here and in GetByLeftExpr, or only one of
        // its operands will resolve.
        result = IsExpressionNavigator.GetByRightExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region IIsNotExpression
        result = IsNotExpressionNavigator.GetByRightExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region ILogicalXorExpression
        result = LogicalXorExpressionNavigator.GetByRightExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region ILogicalOrExpression
        result = LogicalOrExpressionNavigator.GetByRightExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region ILogicalAndExpression
        result = LogicalAndExpressionNavigator.GetByRightExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region IRelationalExpression
        // For a < b, passing b returns the relational expression here once the earlier calls have
        // returned null, because its parent reports role 25 for it.
        result = RelationalExpressionNavigator.GetByRightExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region ILikeExpression
        result = LikeExpressionNavigator.GetByRightExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region IShiftExpression
        result = ShiftExpressionNavigator.GetByRightExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region IConcatenationExpression
        result = ConcatenationExpressionNavigator.GetByRightExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region IAdditiveExpression
        result = AdditiveExpressionNavigator.GetByRightExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region IModulusExpression
        result = ModulusExpressionNavigator.GetByRightExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region IIntegerDivisionExpression
        result = IntegerDivisionExpressionNavigator.GetByRightExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region IMultiplicativeExpression
        result = MultiplicativeExpressionNavigator.GetByRightExpr(param);
        if  (result != null)
            return result;
        #endregion
        #region IExponentiationExpression
        // This is the last candidate. ExponentiationExpressionNavigator accepts only role 25 under
        // an ExponentiationExpressionStub.
        result = ExponentiationExpressionNavigator.GetByRightExpr(param);
        if  (result != null)
            return result;
        #endregion
        // A null result here means no listed operator kind claims the node as a right operand.
        return result;
    }
  }
}
