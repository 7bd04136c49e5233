/*
 * Finds the enclosing syntax node of a given kind, starting from one of its child nodes. Each
 * static method casts its argument to a CompositeElement, checks that the direct parent is one
 * particular stub type, and checks that the parent reports one particular role code for the child;
 * if both checks pass it returns the parent under the requested interface. A null argument, a
 * parent of another type, or a role that does not match all give null. The classes hold no state,
 * and the only method that climbs more than one level is GetByParameterDeclaration. Several
 * navigator classes here have a private constructor and no other members.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
  #region public sealed class PropertyDeclarationNavigator

  /// <summary>
  /// Climbs from an accessor or parameter node to its enclosing property declaration node.
  /// </summary>
  public sealed class PropertyDeclarationNavigator
  {
    /// <summary>
    /// The private constructor stops instances; every class in this file is used only through its
    /// static methods.
    /// </summary>
    private PropertyDeclarationNavigator(){}

		/// <summary>
		/// Returns the parent only when it is a PropertyDeclarationStub that holds the accessor
		/// under role 111. An accessor found in any other place gives null.
		/// </summary>
		public static IPropertyDeclaration GetByAccessorDeclaration(IAccessorDeclaration param)
		{
			if (param == null) 
			{
				return null;
			}
			// The argument must be a CompositeElement, because this cast throws
			// InvalidCastException for any other implementation of the interface.
			JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) param;
			// A root node has a null parent, and the 'is' test is false for null, so the method
			// returns null instead of throwing.
			if (tn.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.PropertyDeclarationStub) 
			{
				// The role is narrowed to short before the comparison. Only role 111 leads upward;
				// a child under any other role of the same stub gives null.
				if ((short) tn.parent.GetChildRole(tn) != 111) 
				{
					return null;
				}
				tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) tn.parent;
			}
			else 
			{
				return null;
			}
			return (JetBrains.MelbeTra.VB.Psi.IPropertyDeclaration) tn;
		}
		/// <summary>
		/// Climbs two levels. For example, a parameter held as role 102 in a ParameterListStub,
		/// where that list is held as role 33 in a PropertyDeclarationStub, gives the property
		/// node. The same parameter list placed under a parent of another type gives null.
		/// </summary>
		public static IPropertyDeclaration GetByParameterDeclaration(IParameterDeclaration param)
		{
			if (param == null) 
			{
				return null;
			}
			JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) param;
			if (tn.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.ParameterListStub) 
			{
				if ((short) tn.parent.GetChildRole(tn) != 102) 
				{
					return null;
				}
				// tn now points at the parameter list, so the next check is made against the
				// list's own parent.
				tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) tn.parent;
			}
			else 
			{
				return null;
			}
			if (tn.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.PropertyDeclarationStub) 
			{
				// This role test is made on the list within the property node, not on the
				// parameter, so both hops must match for the method to return a result.
				if ((short) tn.parent.GetChildRole(tn) != 33) 
				{
					return null;
				}
				tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) tn.parent;
			}
			else 
			{
				return null;
			}
			return (JetBrains.MelbeTra.VB.Psi.IPropertyDeclaration) tn;
		}
  }

  #endregion

  #region public sealed class CatchVariableDeclarationNavigator

  /// <summary>
  /// Has no members beyond the private constructor, so it offers no navigation.
  /// </summary>
  public sealed class CatchVariableDeclarationNavigator
  {
    private CatchVariableDeclarationNavigator(){}

  }

  #endregion

  #region public sealed class TryStatementNavigator

  public sealed class TryStatementNavigator
  {
    private TryStatementNavigator(){}

		/// <summary>
		/// Both Try methods need a TryStatementStub parent. This one accepts only role 105, so a
		/// finally node passed here gives null.
		/// </summary>
		public static ITryStatement GetByCatchStatement(ICatchStatement param)
		{
			if (param == null) 
			{
				return null;
			}
			JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) param;
			if (tn.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.TryStatementStub) 
			{
				if ((short) tn.parent.GetChildRole(tn) != 105) 
				{
					return null;
				}
				tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) tn.parent;
			}
			else 
			{
				return null;
			}
			return (JetBrains.MelbeTra.VB.Psi.ITryStatement) tn;
		}
		/// <summary>
		/// Works like GetByCatchStatement but checks role 106, so a catch node and a finally node
		/// never resolve through the same method.
		/// </summary>
		public static ITryStatement GetByFinallyStatement(IFinallyStatement param)
		{
			if (param == null) 
			{
				return null;
			}
			JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) param;
			if (tn.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.TryStatementStub) 
			{
				if ((short) tn.parent.GetChildRole(tn) != 106) 
				{
					return null;
				}
				tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) tn.parent;
			}
			else 
			{
				return null;
			}
			return (JetBrains.MelbeTra.VB.Psi.ITryStatement) tn;
		}
  }

  #endregion

  #region public sealed class ForEachStatementNavigator

  public sealed class ForEachStatementNavigator
  {
    private ForEachStatementNavigator(){}

		/// <summary>
		/// Role 106 is also the code for finally blocks under TryStatementStub. Each method
		/// compares the role only after it has tested the parent's type, and the code treats a role
		/// value as meaningful only together with that parent type.
		/// </summary>
		public static IForEachStatement GetByExpression(IExpression param)
		{
			if (param == null) 
			{
				return null;
			}
			JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) param;
			if (tn.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.ForEachStatementStub) 
			{
				if ((short) tn.parent.GetChildRole(tn) != 106) 
				{
					return null;
				}
				tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) tn.parent;
			}
			else 
			{
				return null;
			}
			return (JetBrains.MelbeTra.VB.Psi.IForEachStatement) tn;
		}
		/// <summary>
		/// The parameter is typed as the broad IVBTreeNode, yet the node must still be a
		/// CompositeElement held under role 103 in a ForEachStatementStub.
		/// </summary>
		public static IForEachStatement GetByLoopVariable(IVBTreeNode param)
		{
			if (param == null) 
			{
				return null;
			}
			JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) param;
			if (tn.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.ForEachStatementStub) 
			{
				if ((short) tn.parent.GetChildRole(tn) != 103) 
				{
					return null;
				}
				tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) tn.parent;
			}
			else 
			{
				return null;
			}
			return (JetBrains.MelbeTra.VB.Psi.IForEachStatement) tn;
		}
  }

  #endregion

  #region public sealed class LocalVariableDeclarationNavigator

  /// <summary>
  /// Has no members beyond the private constructor.
  /// </summary>
  public sealed class LocalVariableDeclarationNavigator
  {
    private LocalVariableDeclarationNavigator(){}

  }

  #endregion

  #region public sealed class AddressOfExpressionNavigator

  public sealed class AddressOfExpressionNavigator
  {
    private AddressOfExpressionNavigator(){}

		/// <summary>
		/// Returns the AddressOfExpressionStub parent only for a child held under role 102.
		/// </summary>
		public static IAddressOfExpression GetByExpression(IExpression param)
		{
			if (param == null) 
			{
				return null;
			}
			JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) param;
			if (tn.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.AddressOfExpressionStub) 
			{
				if ((short) tn.parent.GetChildRole(tn) != 102) 
				{
					return null;
				}
				tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) tn.parent;
			}
			else 
			{
				return null;
			}
			return (JetBrains.MelbeTra.VB.Psi.IAddressOfExpression) tn;
		}
  }

  #endregion

  #region public sealed class WithStatementNavigator

  public sealed class WithStatementNavigator
  {
    private WithStatementNavigator(){}

		/// <summary>
		/// Accepts only an expression held under role 102 in a WithStatementStub; an expression
		/// inside the statement's body has another parent and gives null.
		/// </summary>
		public static IWithStatement GetByExpression(IExpression param)
		{
			if (param == null) 
			{
				return null;
			}
			JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) param;
			if (tn.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.WithStatementStub) 
			{
				if ((short) tn.parent.GetChildRole(tn) != 102) 
				{
					return null;
				}
				tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) tn.parent;
			}
			else 
			{
				return null;
			}
			return (JetBrains.MelbeTra.VB.Psi.IWithStatement) tn;
		}
  }

  #endregion

  #region public sealed class TypeParameterDeclarationNavigator

  /// <summary>
  /// Has no members beyond the private constructor.
  /// </summary>
  public sealed class TypeParameterDeclarationNavigator
  {
    private TypeParameterDeclarationNavigator(){}

  }

  #endregion

  #region public sealed class UsingStatementNavigator

  public sealed class UsingStatementNavigator
  {
    private UsingStatementNavigator(){}

		/// <summary>
		/// Accepts only a declaration held under role 102 in a UsingStatementStub.
		/// </summary>
		public static IUsingStatement GetByVariableDeclaration(IUsingVariableDeclaration param)
		{
			if (param == null) 
			{
				return null;
			}
			JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) param;
			if (tn.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.UsingStatementStub) 
			{
				if ((short) tn.parent.GetChildRole(tn) != 102) 
				{
					return null;
				}
				tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) tn.parent;
			}
			else 
			{
				return null;
			}
			return (JetBrains.MelbeTra.VB.Psi.IUsingStatement) tn;
		}
  }

  #endregion

  #region public sealed class WhileUntilConditionNavigator

  public sealed class WhileUntilConditionNavigator
  {
    private WhileUntilConditionNavigator(){}

		/// <summary>
		/// Accepts only an expression held under role 103 in a WhileUntilConditionStub.
		/// </summary>
		public static IWhileUntilCondition GetByExpression(IExpression param)
		{
			if (param == null) 
			{
				return null;
			}
			JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) param;
			if (tn.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.WhileUntilConditionStub) 
			{
				if ((short) tn.parent.GetChildRole(tn) != 103) 
				{
					return null;
				}
				tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) tn.parent;
			}
			else 
			{
				return null;
			}
			return (JetBrains.MelbeTra.VB.Psi.IWhileUntilCondition) tn;
		}
  }

  #endregion

  #region public sealed class StopStatementNavigator

  /// <summary>
  /// Has no members beyond the private constructor.
  /// </summary>
  public sealed class StopStatementNavigator
  {
    private StopStatementNavigator(){}

  }

  #endregion

  #region public sealed class ShiftExpressionNavigator

  public sealed class ShiftExpressionNavigator
  {
    private ShiftExpressionNavigator(){}

		/// <summary>
		/// The Left and Right methods differ only in the role they test, 23 or 25. GetChildRole
		/// returns a single value, so an operand satisfies at most one of them.
		/// </summary>
		public static IShiftExpression GetByLeftExpr(IExpression param)
		{
			if (param == null) 
			{
				return null;
			}
			JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) param;
			if (tn.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.ShiftExpressionStub) 
			{
				if ((short) tn.parent.GetChildRole(tn) != 23) 
				{
					return null;
				}
				tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) tn.parent;
			}
			else 
			{
				return null;
			}
			return (JetBrains.MelbeTra.VB.Psi.IShiftExpression) tn;
		}
		/// <summary>
		/// Uses the same walk as GetByLeftExpr but requires role 25.
		/// </summary>
		public static IShiftExpression GetByRightExpr(IExpression param)
		{
			if (param == null) 
			{
				return null;
			}
			JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) param;
			if (tn.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.ShiftExpressionStub) 
			{
				if ((short) tn.parent.GetChildRole(tn) != 25) 
				{
					return null;
				}
				tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) tn.parent;
			}
			else 
			{
				return null;
			}
			return (JetBrains.MelbeTra.VB.Psi.IShiftExpression) tn;
		}
  }

  #endregion

  #region public sealed class ImplementsClauseNavigator

  public sealed class ImplementsClauseNavigator
  {
    private ImplementsClauseNavigator(){}

		/// <summary>
		/// Accepts only a reference name held under role 102 in an ImplementsClauseStub.
		/// </summary>
		public static IImplementsClause GetByMemberSpecifier(IReferenceName param)
		{
			if (param == null) 
			{
				return null;
			}
			JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) param;
			if (tn.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.ImplementsClauseStub) 
			{
				if ((short) tn.parent.GetChildRole(tn) != 102) 
				{
					return null;
				}
				tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) tn.parent;
			}
			else 
			{
				return null;
			}
			return (JetBrains.MelbeTra.VB.Psi.IImplementsClause) tn;
		}
  }

  #endregion

  #region public sealed class TypeDeclarationNavigator

  /// <summary>
  /// Has no members beyond the private constructor.
  /// </summary>
  public sealed class TypeDeclarationNavigator
  {
    private TypeDeclarationNavigator(){}

  }

  #endregion

  #region public sealed class BlockNavigator

  /// <summary>
  /// Has no members beyond the private constructor.
  /// </summary>
  public sealed class BlockNavigator
  {
    private BlockNavigator(){}

  }

  #endregion

  #region public sealed class ModulusExpressionNavigator

  public sealed class ModulusExpressionNavigator
  {
    private ModulusExpressionNavigator(){}

		/// <summary>
		/// Uses the same 23 and 25 role pair as ShiftExpressionNavigator, but the parent must be a
		/// ModulusExpressionStub.
		/// </summary>
		public static IModulusExpression GetByLeftExpr(IExpression param)
		{
			if (param == null) 
			{
				return null;
			}
			JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) param;
			if (tn.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.ModulusExpressionStub) 
			{
				if ((short) tn.parent.GetChildRole(tn) != 23) 
				{
					return null;
				}
				tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) tn.parent;
			}
			else 
			{
				return null;
			}
			return (JetBrains.MelbeTra.VB.Psi.IModulusExpression) tn;
		}
		/// <summary>
		/// Requires role 25; the left operand gives null here.
		/// </summary>
		public static IModulusExpression GetByRightExpr(IExpression param)
		{
			if (param == null) 
			{
				return null;
			}
			JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) param;
			if (tn.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.ModulusExpressionStub) 
			{
				if ((short) tn.parent.GetChildRole(tn) != 25) 
				{
					return null;
				}
				tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) tn.parent;
			}
			else 
			{
				return null;
			}
			return (JetBrains.MelbeTra.VB.Psi.IModulusExpression) tn;
		}
  }

  #endregion

  #region public sealed class OnErrorStatementNavigator

  public sealed class OnErrorStatementNavigator
  {
    private OnErrorStatementNavigator(){}

		/// <summary>
		/// Accepts only an expression held under role 104 in an OnErrorStatementStub.
		/// </summary>
		public static IOnErrorStatement GetByGotoExpression(IExpression param)
		{
			if (param == null) 
			{
				return null;
			}
			JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) param;
			if (tn.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.OnErrorStatementStub) 
			{
				if ((short) tn.parent.GetChildRole(tn) != 104) 
				{
					return null;
				}
				tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) tn.parent;
			}
			else 
			{
				return null;
			}
			return (JetBrains.MelbeTra.VB.Psi.IOnErrorStatement) tn;
		}
  }

  #endregion

  #region public sealed class EnumDeclarationNavigator

  public sealed class EnumDeclarationNavigator
  {
    private EnumDeclarationNavigator(){}

		/// <summary>
		/// Requires role 115 in an EnumDeclarationStub. A member node nested any deeper than the
		/// enum's direct child gives null, because the method climbs only one level.
		/// </summary>
		public static IEnumDeclaration GetByEnumMemberDeclaration(IEnumMemberDeclaration param)
		{
			if (param == null) 
			{
				return null;
			}
			JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) param;
			if (tn.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.EnumDeclarationStub) 
			{
				if ((short) tn.parent.GetChildRole(tn) != 115) 
				{
					return null;
				}
				tn = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) tn.parent;
			}
			else 
			{
				return null;
			}
			return (JetBrains.MelbeTra.VB.Psi.IEnumDeclaration) tn;
		}
  }

  #endregion
}
