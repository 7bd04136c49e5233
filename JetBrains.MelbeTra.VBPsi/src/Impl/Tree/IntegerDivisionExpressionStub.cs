/*
 * Implements the syntax tree node for a Visual Basic integer division, laid out as a left operand
 * expression, a backslash token and a right operand expression. GetChildRole walks the node's
 * filtered children in that fixed order and gives each child a role number. The LeftExpr, OpSign
 * and RightExpr getters read their child back through FindChildByRole with that number. The Set
 * methods walk the same order under a write lock to add, replace or delete an operand. The two
 * Accept overloads send visitors to the integer-division callbacks.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
	/// <summary>
	/// Node for `left \ right`. A child's position counts only together with its type: each operand
	/// must have one of the 30 expression element types listed in GetChildRole, and the sign must
	/// be a BACKSLASH token.
	/// </summary>
	internal class IntegerDivisionExpressionStub : VBBinaryExpressionBase, IIntegerDivisionExpressionNode, IIntegerDivisionExpression
	{
	
		/// <summary>
		/// Role numbers given out by GetChildRole and looked up by the getters. 0 is the result for
		/// "no role", so none of these constants may be 0. VB_OP1 marks the left operand.
		/// </summary>
		public const short VB_OP1 = 23;
		/// <summary>
		/// Role of the backslash token that sits between the two operands.
		/// </summary>
		public const short VB_OP_SIGN = 24;
		/// <summary>
		/// Role of the right operand, the expression found after the backslash.
		/// </summary>
		public const short VB_OP2 = 25;
		//
		// Ctor for the stub
		//

		internal IntegerDivisionExpressionStub()
			: base ( ElementType.INTEGER_DIVISION_EXPRESSION )
		{
		}

		
		/// <summary>
		/// Double dispatch for element visitors. The callback receives this node typed as an
		/// integer division, so visitors need no type test.
		/// </summary>
		public override void Accept ( ElementVisitor visitor )
		{
			// Passes this node itself, so the visitor reaches the operands through the LeftExpr
			// and RightExpr getters.
			visitor.VisitIntegerDivisionExpression ( this );
		}

		/// <summary>
		/// The tree-node visitor overload. It dispatches to the node-level callback rather than the
		/// element-level one above.
		/// </summary>
		public override void Accept ( TreeNodeVisitor visitor )
		{
			// The callback receives the IIntegerDivisionExpressionNode view of this same object.
			visitor.VisitIntegerDivisionExpressionNode ( this );
		}

		/// <summary>
		/// Finds a child's role by walking the filtered children in order: left operand, then
		/// backslash, then right operand. A step returns 0 as soon as a child has the wrong type or
		/// the children run out. Example for `a \ b`, asking about `b`: the first child is a
		/// REFERENCE_EXPRESSION but not `b`, so the walk moves on. The next child is the BACKSLASH
		/// token but not `b`, so it moves on again. The third child is a REFERENCE_EXPRESSION and
		/// is `b`, so the result is VB_OP2, which is 25.
		/// </summary>
		public override short GetChildRole ( TreeElement child )
		{
			// This type test runs before any walk and before the parent check. Any child of
			// BACKSLASH type therefore gets VB_OP_SIGN straight away.
			if ( child.type == TokenType.BACKSLASH ) return VB_OP_SIGN;
			// The walk starts by passing null to GetNextFilteredChild, the same start value the
			// setters use for firstChild.
			TreeElement currChild = GetNextFilteredChild ( null );
			// A node with no filtered children has nothing to give a role, so every child gets 0.
			if ( currChild == null ) return 0;
			// A child whose parent is another node has no role here. This check comes after the
			// empty-node check, so it is reached only when this node has children.
			if ( child.parent != this ) return 0;
			// The accepted left-operand types, 30 in all. INTEGER_DIVISION_EXPRESSION is among
			// them, so `a \ b \ c` can nest on this side. The same 30 types appear, in a different
			// order, in the right-operand test below and in every setter. Adding a type means
			// changing each of those lists.
			if ( currChild.type == ElementType.ADDITIVE_EXPRESSION || currChild.type == ElementType.ADDRESS_OF_EXPRESSION || currChild.type == ElementType.ARRAY_CREATION_EXPRESSION || currChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || currChild.type == ElementType.CAST_EXPRESSION || currChild.type == ElementType.CONCATENATION_EXPRESSION || currChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || currChild.type == ElementType.EXPONENTIATION_EXPRESSION || currChild.type == ElementType.GET_TYPE_EXPRESSION || currChild.type == ElementType.INDEX_EXPRESSION || currChild.type == ElementType.INSTANCE_EXPRESSION || currChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || currChild.type == ElementType.IS_EXPRESSION || currChild.type == ElementType.IS_NOT_EXPRESSION || currChild.type == ElementType.LIKE_EXPRESSION || currChild.type == ElementType.LITERAL_EXPRESSION || currChild.type == ElementType.LOGICAL_AND_EXPRESSION || currChild.type == ElementType.LOGICAL_NOT_EXPRESSION || currChild.type == ElementType.LOGICAL_OR_EXPRESSION || currChild.type == ElementType.LOGICAL_XOR_EXPRESSION || currChild.type == ElementType.MODULUS_EXPRESSION || currChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || currChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || currChild.type == ElementType.OBJECT_CREATION_EXPRESSION || currChild.type == ElementType.PARENTHESIZED_EXPRESSION || currChild.type == ElementType.REFERENCE_EXPRESSION || currChild.type == ElementType.RELATIONAL_EXPRESSION || currChild.type == ElementType.SHIFT_EXPRESSION || currChild.type == ElementType.TYPE_OF_IS_EXPRESSION || currChild.type == ElementType.UNARY_NEGATION_EXPRESSION ) {
				// If the asked-for child is the first operand-typed child, it is the left operand.
				if ( currChild == child ) return VB_OP1;
				// Moves past the left operand to where the backslash should be.
				currChild = GetNextFilteredChild ( currChild );
				// A node holding only a left operand gives no role to anything that was not
				// matched above.
				if ( currChild == null ) return 0;
			} else {
				// If the first filtered child is not an operand type, the expected order is
				// broken, so no child gets a role.
				return 0;
			}
			if ( currChild.type == TokenType.BACKSLASH ) {
				if ( currChild == child ) return VB_OP_SIGN;
				// Moves past the sign to the right operand slot.
				currChild = GetNextFilteredChild ( currChild );
				// A node written as `a \` with no right operand ends here with 0.
				if ( currChild == null ) return 0;
			} else {
				return 0;
			}
			// The right operand accepts the same 30 types as the left one.
			if ( currChild.type == ElementType.ADDITIVE_EXPRESSION || currChild.type == ElementType.ADDRESS_OF_EXPRESSION || currChild.type == ElementType.ARRAY_CREATION_EXPRESSION || currChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || currChild.type == ElementType.CAST_EXPRESSION || currChild.type == ElementType.CONCATENATION_EXPRESSION || currChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || currChild.type == ElementType.EXPONENTIATION_EXPRESSION || currChild.type == ElementType.GET_TYPE_EXPRESSION || currChild.type == ElementType.INDEX_EXPRESSION || currChild.type == ElementType.INSTANCE_EXPRESSION || currChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || currChild.type == ElementType.IS_EXPRESSION || currChild.type == ElementType.IS_NOT_EXPRESSION || currChild.type == ElementType.LIKE_EXPRESSION || currChild.type == ElementType.LITERAL_EXPRESSION || currChild.type == ElementType.LOGICAL_AND_EXPRESSION || currChild.type == ElementType.LOGICAL_NOT_EXPRESSION || currChild.type == ElementType.LOGICAL_OR_EXPRESSION || currChild.type == ElementType.LOGICAL_XOR_EXPRESSION || currChild.type == ElementType.MODULUS_EXPRESSION || currChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || currChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || currChild.type == ElementType.OBJECT_CREATION_EXPRESSION || currChild.type == ElementType.PARENTHESIZED_EXPRESSION || currChild.type == ElementType.REFERENCE_EXPRESSION || currChild.type == ElementType.RELATIONAL_EXPRESSION || currChild.type == ElementType.SHIFT_EXPRESSION || currChild.type == ElementType.TYPE_OF_IS_EXPRESSION || currChild.type == ElementType.UNARY_NEGATION_EXPRESSION ) {
				// A match at the third position gives the right-operand role.
				if ( currChild == child ) return VB_OP2;
				// Moves past the right operand. Anything after it is not matched against any role.
				currChild = GetNextFilteredChild ( currChild );
				// No child after the right operand, so the asked-for child was not found in any
				// slot.
				if ( currChild == null ) return 0;
			} else {
				// If the third filtered child is not an operand type, no child gets the
				// right-operand role.
				return 0;
			}
			// Any child after the right operand, such as a fourth child, has no role and gets 0.
			return 0;
		}


		// RoleProperty GetterTemplate
		public IExpression LeftExpr { get { return (IExpression)FindChildByRole(VB_OP1); } }
		/// <summary>
		/// Same left child as LeftExpr, seen through the node interface. Both getters cast the
		/// result of the same role lookup.
		/// </summary>
		public IExpressionNode LeftExprNode { get { return (IExpressionNode)FindChildByRole(VB_OP1); } }
		/// <summary>
		/// The backslash token, or whatever FindChildByRole returns when no child has the sign
		/// role.
		/// </summary>
		public ITokenNode OpSign { get { return (ITokenNode)FindChildByRole(VB_OP_SIGN); } }
		/// <summary>
		/// The right operand, found by the role that GetChildRole gives the third filtered child.
		/// </summary>
		public IExpression RightExpr { get { return (IExpression)FindChildByRole(VB_OP2); } }
		/// <summary>
		/// Node-interface view of the right operand, using the same lookup as RightExpr.
		/// </summary>
		public IExpressionNode RightExprNode { get { return (IExpressionNode)FindChildByRole(VB_OP2); } }
 

		// RoleProperty SetterTemplate
		public virtual IExpression SetLeftExpr ( IExpression param )
		{
			// Every tree change below happens inside the write-lock scope. IsPhysical() is passed
			// to its Create call. The method looks only at the first filtered child. A null param
			// removes the left operand, and a non-null param puts one in place.
			using ( WriteLockCookie.Create ( IsPhysical() ) ) {

				/// <summary>
				///   Removes (if param is null) or replaces first child of <see cref="IntegerDivisionExpressionStub"/> node at VB_OP1 role
				/// </summary>
				TreeElement firstChild = null;
				TreeElement currChild = this.GetNextFilteredChild ( firstChild );
				TreeElement res = null;
				currChild = GetNextFilteredChild ( firstChild );
        // With no children at all, param is added with a null anchor and becomes the only child.
        if ( currChild == null  )
				{
					// Removing the left operand from an empty node changes nothing and returns
					// null.
					if ( param == null  )  
						return null;

					// The result is the node that AddChildAfter returns, so the caller gets what
					// is now in the tree.
					res = firstChild = (TreeElement)ModificationUtil . AddChildAfter ( this, firstChild, (ITreeNode)param );
				} else 
				if ( ( (object) ( currChild . type ) == ( object ) ( ElementType . OBJECT_CREATION_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . LOGICAL_XOR_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . UNARY_NEGATION_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . INDEX_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . CONCATENATION_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . DICTIONARY_ACCESS_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . IS_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . INTEGER_DIVISION_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . PARENTHESIZED_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . MODULUS_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . LOGICAL_OR_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . IS_NOT_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . ADDRESS_OF_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . RELATIONAL_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . MULTIPLICATIVE_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . EXPONENTIATION_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . LOGICAL_NOT_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . REFERENCE_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . TYPE_OF_IS_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . BUILT_IN_TYPE_NAME_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . CAST_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . LOGICAL_AND_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . GET_TYPE_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . SHIFT_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . INSTANCE_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . ARRAY_CREATION_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . LITERAL_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . ADDITIVE_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . NAMESPACE_PREFIX_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . LIKE_EXPRESSION ) ) ) {
					// The first child already holds an operand, so param replaces it in place.
					// ReplaceChild's return value is given back to the caller.
					if ( param != null  )  {
						res = firstChild = (TreeElement)ModificationUtil . ReplaceChild ( currChild, (ITreeNode)param );
					} else {
						// On removal, firstChild moves to the child after the deleted one before
						// the deletion happens. res stays null, so removal returns null.
						firstChild = GetNextFilteredChild ( currChild );
						// After this deletion the node starts with the backslash. A later
						// SetLeftExpr then takes the insert-before branch below.
						ModificationUtil . DeleteChild ( currChild );
					}
				}
				else {
					// The first child is not an operand, for example a node that starts with a
					// backslash. A null param leaves the tree unchanged.
					if ( param == null  )  
						return null;

					// The new left operand goes in front of the existing first child. This brings
					// back the operand, backslash, operand order that GetChildRole expects.
					res = firstChild = (TreeElement)ModificationUtil . AddChildBefore ( currChild, (ITreeNode)param );
					firstChild = currChild;
				}
        // Returns the inserted or replacing node, or null when the operand was deleted or there
        // was nothing to delete.
        return (IExpression)res;
			}
		}


		// RoleProperty SetterTemplate
		public virtual IExpressionNode SetLeftExprNode ( IExpressionNode param )
		{
			// Same steps as SetLeftExpr for the node-interface type. param is passed to
			// ModificationUtil without the ITreeNode cast used there.
			using ( WriteLockCookie.Create ( IsPhysical() ) ) {

				/// <summary>
				///   Removes (if param is null) or replaces first child of <see cref="IntegerDivisionExpressionStub"/> node at VB_OP1 role
				/// </summary>
				TreeElement firstChild = null;
				// Both this line and the next get the first filtered child starting from null.
				TreeElement currChild = this.GetNextFilteredChild ( firstChild );
				TreeElement res = null;
				currChild = GetNextFilteredChild ( firstChild );
        // Empty node: param, if it is not null, becomes the only child.
        if ( currChild == null  )
				{
					// A null param on an empty node returns null without a change.
					if ( param == null  )  
						return null;

					// Unlike SetLeftExpr, param is passed without a cast.
					res = firstChild = (TreeElement)ModificationUtil . AddChildAfter ( this, firstChild, param );
				} else 
				if ( ( (object) ( currChild . type ) == ( object ) ( ElementType . OBJECT_CREATION_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . LOGICAL_XOR_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . UNARY_NEGATION_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . INDEX_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . CONCATENATION_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . DICTIONARY_ACCESS_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . IS_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . INTEGER_DIVISION_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . PARENTHESIZED_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . MODULUS_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . LOGICAL_OR_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . IS_NOT_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . ADDRESS_OF_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . RELATIONAL_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . MULTIPLICATIVE_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . EXPONENTIATION_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . LOGICAL_NOT_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . REFERENCE_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . TYPE_OF_IS_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . BUILT_IN_TYPE_NAME_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . CAST_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . LOGICAL_AND_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . GET_TYPE_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . SHIFT_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . INSTANCE_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . ARRAY_CREATION_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . LITERAL_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . ADDITIVE_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . NAMESPACE_PREFIX_EXPRESSION ) ) || ( (object) ( currChild . type ) == ( object ) ( ElementType . LIKE_EXPRESSION ) ) ) {
					// Replaces the existing left operand and returns the node now in the tree.
					if ( param != null  )  {
						res = firstChild = (TreeElement)ModificationUtil . ReplaceChild ( currChild, param );
					} else {
						// Removal path: res stays null, so the method returns null after the
						// delete.
						firstChild = GetNextFilteredChild ( currChild );
						ModificationUtil . DeleteChild ( currChild );
					}
				}
				else {
					// The first child is not an operand, so a null param has nothing to remove.
					if ( param == null  )  
						return null;

					// Inserts the new left operand before the current first child, for example
					// before a leading backslash.
					res = firstChild = (TreeElement)ModificationUtil . AddChildBefore ( currChild, param );
					firstChild = currChild;
				}
        // The inserted or replacing node, or null after a removal.
        return (IExpressionNode)res;
			}
		}


		// RoleProperty SetterTemplate
		public virtual IExpression SetRightExpr ( IExpression param )
		{
			// Sets the right operand, but only on a node whose first two filtered children are an
			// operand and a backslash. Otherwise it returns null and leaves the tree as it is,
			// even for a non-null param.
			using ( WriteLockCookie.Create ( IsPhysical() ) ) {

				/// <summary>
				///   Removes (if param is null) or replaces first child of <see cref="IntegerDivisionExpressionStub"/> node at VB_OP2 role
				/// </summary>
				TreeElement firstChild = null;
				TreeElement currChild = this . GetNextFilteredChild ( firstChild );
				TreeElement res = null;

				currChild = GetNextFilteredChild ( firstChild );
				// An empty node has no sign to follow, so no right operand is added and null is
				// returned.
				if ( currChild == null ) {
					return (IExpression)res;
				}
				// The left operand must be present, using the same 30 types. A node that starts
				// with anything else is left unchanged.
				if ( ( (object)(currChild.type) == (object)(ElementType.OBJECT_CREATION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LOGICAL_XOR_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.UNARY_NEGATION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.INDEX_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.CONCATENATION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.DICTIONARY_ACCESS_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.IS_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.INTEGER_DIVISION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.PARENTHESIZED_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.MODULUS_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LOGICAL_OR_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.IS_NOT_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.ADDRESS_OF_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.RELATIONAL_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.MULTIPLICATIVE_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.EXPONENTIATION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LOGICAL_NOT_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.REFERENCE_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.TYPE_OF_IS_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.CAST_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LOGICAL_AND_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.GET_TYPE_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.SHIFT_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.INSTANCE_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.ARRAY_CREATION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LITERAL_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.ADDITIVE_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.NAMESPACE_PREFIX_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LIKE_EXPRESSION)) ) {
					firstChild = currChild;
				} 
				else {
					return (IExpression)res;
				}
				// Moves to the second filtered child, which must be the sign.
				currChild = GetNextFilteredChild ( firstChild );
				// A node holding only a left operand gets no right operand and returns null.
				if ( currChild == null ) {
					return (IExpression)res;
				}
				// Only a BACKSLASH token is accepted as the anchor after which the right operand
				// sits.
				if ( ( (object)(currChild.type) == (object)(TokenType.BACKSLASH))) {
					firstChild = currChild;
				}
				else {
					// A left operand followed by anything other than the sign returns null
					// unchanged.
					return (IExpression)res;
				}
				// The child after the sign decides whether to add, replace or insert.
				currChild = GetNextFilteredChild ( firstChild );
				// `a \` with nothing after the sign: param is appended right after the backslash,
				// giving `a \ b`.
				if ( currChild == null  ) {
					// Removing a right operand that is not there changes nothing.
					if ( param == null  )  
						return null;

					// firstChild is the backslash at this point, so AddChildAfter anchors the new
					// operand to the sign.
					res = firstChild = (TreeElement)ModificationUtil . AddChildAfter ( this, firstChild, (ITreeNode)param );
				}
				else if ( ( (object)(currChild.type) == (object)(ElementType.OBJECT_CREATION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LOGICAL_XOR_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.UNARY_NEGATION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.INDEX_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.CONCATENATION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.DICTIONARY_ACCESS_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.IS_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.INTEGER_DIVISION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.PARENTHESIZED_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.MODULUS_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LOGICAL_OR_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.IS_NOT_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.ADDRESS_OF_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.RELATIONAL_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.MULTIPLICATIVE_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.EXPONENTIATION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LOGICAL_NOT_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.REFERENCE_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.TYPE_OF_IS_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.CAST_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LOGICAL_AND_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.GET_TYPE_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.SHIFT_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.INSTANCE_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.ARRAY_CREATION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LITERAL_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.ADDITIVE_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.NAMESPACE_PREFIX_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LIKE_EXPRESSION)) ) {
					// An operand already follows the sign, so param replaces it.
					if ( param != null ) {
						res = firstChild = (TreeElement)ModificationUtil . ReplaceChild ( currChild, (ITreeNode)param );
					} else {
						// Removal: firstChild moves to the child after the operand, the operand is
						// deleted, and null is returned.
						firstChild = GetNextFilteredChild ( currChild );
						ModificationUtil . DeleteChild ( currChild );
					}
				} else {
					// Something that is not an operand follows the sign. A null param leaves it in
					// place.
					if ( param == null  )  
						return null;

					// The new right operand goes between the sign and the existing non-operand
					// child, so the new operand is the third filtered child.
					res = firstChild = (TreeElement)ModificationUtil . AddChildBefore ( currChild, (ITreeNode)param );
					firstChild = currChild;
				}
				// The inserted or replacing node, or null for removal or for a node without a left
				// operand and sign.
				return (IExpression)res;
			}
		}


		// RoleProperty SetterTemplate
		public virtual IExpressionNode SetRightExprNode ( IExpressionNode param )
		{
			// Node-interface version of SetRightExpr, with the same checks on the left operand and
			// the backslash before anything changes.
			using ( WriteLockCookie.Create ( IsPhysical() ) ) {

				/// <summary>
				///   Removes (if param is null) or replaces first child of <see cref="IntegerDivisionExpressionStub"/> node at VB_OP2 role
				/// </summary>
				TreeElement firstChild = null;
				TreeElement currChild = this . GetNextFilteredChild ( firstChild );
				TreeElement res = null;

				currChild = GetNextFilteredChild ( firstChild );
				// An empty node returns null with no change.
				if ( currChild == null ) {
					return (IExpressionNode)res;
				}
				// The left operand must have one of the 30 accepted expression types. Otherwise
				// nothing is changed.
				if ( ( (object)(currChild.type) == (object)(ElementType.OBJECT_CREATION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LOGICAL_XOR_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.UNARY_NEGATION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.INDEX_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.CONCATENATION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.DICTIONARY_ACCESS_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.IS_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.INTEGER_DIVISION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.PARENTHESIZED_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.MODULUS_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LOGICAL_OR_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.IS_NOT_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.ADDRESS_OF_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.RELATIONAL_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.MULTIPLICATIVE_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.EXPONENTIATION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LOGICAL_NOT_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.REFERENCE_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.TYPE_OF_IS_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.CAST_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LOGICAL_AND_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.GET_TYPE_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.SHIFT_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.INSTANCE_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.ARRAY_CREATION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LITERAL_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.ADDITIVE_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.NAMESPACE_PREFIX_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LIKE_EXPRESSION)) ) {
					firstChild = currChild;
				} 
				else {
					return (IExpressionNode)res;
				}
				// Moves to the second child to check for the sign.
				currChild = GetNextFilteredChild ( firstChild );
				// No sign after the left operand, so null is returned.
				if ( currChild == null ) {
					return (IExpressionNode)res;
				}
				// Only the backslash token can anchor the right operand.
				if ( ( (object)(currChild.type) == (object)(TokenType.BACKSLASH))) {
					firstChild = currChild;
				}
				else {
					// A non-backslash second child ends the method without a change.
					return (IExpressionNode)res;
				}
				// Looks at what follows the sign.
				currChild = GetNextFilteredChild ( firstChild );
				// Nothing follows the sign, so param is added right after the backslash.
				if ( currChild == null  ) {
					// A null param with no right operand in place returns null.
					if ( param == null  )  
						return null;

					// param is passed without a cast, as in SetLeftExprNode.
					res = firstChild = (TreeElement)ModificationUtil . AddChildAfter ( this, firstChild, param );
				}
				else if ( ( (object)(currChild.type) == (object)(ElementType.OBJECT_CREATION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LOGICAL_XOR_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.UNARY_NEGATION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.INDEX_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.CONCATENATION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.DICTIONARY_ACCESS_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.IS_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.INTEGER_DIVISION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.PARENTHESIZED_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.MODULUS_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LOGICAL_OR_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.IS_NOT_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.ADDRESS_OF_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.RELATIONAL_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.MULTIPLICATIVE_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.EXPONENTIATION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LOGICAL_NOT_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.REFERENCE_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.TYPE_OF_IS_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.CAST_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LOGICAL_AND_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.GET_TYPE_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.SHIFT_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.INSTANCE_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.ARRAY_CREATION_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LITERAL_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.ADDITIVE_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.NAMESPACE_PREFIX_EXPRESSION)) || ( (object)(currChild.type) == (object)(ElementType.LIKE_EXPRESSION)) ) {
					// Replaces the existing right operand and returns the replacing node.
					if ( param != null ) {
						res = firstChild = (TreeElement)ModificationUtil . ReplaceChild ( currChild, param );
					} else {
						// Removal: res stays null, so the method returns null after the delete.
						firstChild = GetNextFilteredChild ( currChild );
						ModificationUtil . DeleteChild ( currChild );
					}
				} else {
					// The child after the sign is not an operand, so there is nothing to remove
					// for a null param.
					if ( param == null  )  
						return null;
					
					// Inserts the new right operand in front of that child, directly after the
					// sign.
					res = firstChild = (TreeElement)ModificationUtil . AddChildBefore ( currChild, param );
					firstChild = currChild;
				}
				// Returns the node now holding the right-operand role, or null.
				return (IExpressionNode)res;
			}
		}

		
		/// <summary>
		/// The text is the same for every instance, so the operands never appear in it.
		/// </summary>
		public override string ToString ()
		{
			// The interface name as a fixed string. Nothing about the node's children is read.
			return "IIntegerDivisionExpression";
		}
	}
}
