/*
 * Represents a return statement node whose children are tagged by role: the Return keyword token
 * gets role 20 and a child of any of thirty expression node types gets role 102. The Expression,
 * ExpressionNode and ReturnKeyword getters return the first child with the matching role.
 * SetExpression and SetExpressionNode walk the filtered children under a write lock to insert,
 * replace or delete the expression that follows the keyword. Both setters require the keyword to
 * be the first filtered child and otherwise leave the tree unchanged.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	internal class ReturnStatementStub : VBCompositeElement, IReturnStatementNode, IStatementNode, IVBTreeNode, ITreeNode, IReturnStatement, IStatement, IVBElement, IElement
	{
		public const short VB_KEYWORD = 20;

		public const short EXPR = 102;

		/// <summary>
		/// The thirty expression node types that GetChildRole maps to role 102. The setters test
		/// the same types one by one in their long condition, so a new expression type must be
		/// added in both places to be handled consistently.
		/// </summary>
		private static readonly NodeTypeSet CHILD_ROLE_0;

		static ReturnStatementStub()
		{
			NodeType[] array = new NodeType[30];
			array[0] = ElementType.ADDITIVE_EXPRESSION;
			array[1] = ElementType.ADDRESS_OF_EXPRESSION;
			array[2] = ElementType.ARRAY_CREATION_EXPRESSION;
			array[3] = ElementType.BUILT_IN_TYPE_NAME_EXPRESSION;
			array[4] = ElementType.CAST_EXPRESSION;
			array[5] = ElementType.CONCATENATION_EXPRESSION;
			array[6] = ElementType.DICTIONARY_ACCESS_EXPRESSION;
			array[7] = ElementType.EXPONENTIATION_EXPRESSION;
			array[8] = ElementType.GET_TYPE_EXPRESSION;
			array[9] = ElementType.INDEX_EXPRESSION;
			array[10] = ElementType.INSTANCE_EXPRESSION;
			array[11] = ElementType.INTEGER_DIVISION_EXPRESSION;
			array[12] = ElementType.IS_EXPRESSION;
			array[13] = ElementType.IS_NOT_EXPRESSION;
			array[14] = ElementType.LIKE_EXPRESSION;
			array[15] = ElementType.LITERAL_EXPRESSION;
			array[16] = ElementType.LOGICAL_AND_EXPRESSION;
			array[17] = ElementType.LOGICAL_NOT_EXPRESSION;
			array[18] = ElementType.LOGICAL_OR_EXPRESSION;
			array[19] = ElementType.LOGICAL_XOR_EXPRESSION;
			array[20] = ElementType.MODULUS_EXPRESSION;
			array[21] = ElementType.MULTIPLICATIVE_EXPRESSION;
			array[22] = ElementType.NAMESPACE_PREFIX_EXPRESSION;
			array[23] = ElementType.OBJECT_CREATION_EXPRESSION;
			array[24] = ElementType.PARENTHESIZED_EXPRESSION;
			array[25] = ElementType.REFERENCE_EXPRESSION;
			array[26] = ElementType.RELATIONAL_EXPRESSION;
			array[27] = ElementType.SHIFT_EXPRESSION;
			array[28] = ElementType.TYPE_OF_IS_EXPRESSION;
			array[29] = ElementType.UNARY_NEGATION_EXPRESSION;
			CHILD_ROLE_0 = new NodeTypeSet(array);
		}

		internal ReturnStatementStub() : base(ElementType.RETURN_STATEMENT)
		{
		}

		public override void Accept(ElementVisitor visitor)
		{
			visitor.VisitReturnStatement(this);
		}

		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitReturnStatementNode(this);
		}

		public override short GetChildRole(TreeElement child)
		{
			// The keyword test runs first. A child that is neither the keyword nor an expression
			// type gets role 0, and none of the getters returns it.
			if (child.type == TokenType.RETURN_KEYWORD)
			{
				return 20;
			}
			else if (CHILD_ROLE_0[child.type])
			{
				return 102;
			}
			return 0;
		}

		public IExpression Expression
		{
			get
			{
				// Yields null when no child has role 102, as for a bare Return with no value.
				return ((IExpression)(object)(FindChildByRole((short)102)));
			}
		}

		public IExpressionNode ExpressionNode
		{
			get
			{
				return ((IExpressionNode)(object)(FindChildByRole((short)102)));
			}
		}

		public ITokenNode ReturnKeyword
		{
			get
			{
				return ((ITokenNode)(object)(FindChildByRole((short)20)));
			}
		}

		public virtual IExpression SetExpression(IExpression param)
		{
			// The lock is created from IsPhysical(), and the finally block disposes it on every
			// exit path, including the early null returns.
			WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
			try
			{
				TreeElement prev = null;
				TreeElement child;
				child = GetNextFilteredChild(prev);
				TreeElement resultElem = null;
				child = GetNextFilteredChild(prev);
				// With no filtered children there is nothing to anchor on, so nothing changes and
				// null is returned.
				if (child == null)
				{
					return null;
				}
				// The keyword must be the first filtered child; once found it becomes the anchor
				// after which an expression is added.
				if (child.type == TokenType.RETURN_KEYWORD)
				{
					prev = child;
				}
				else
				{
					return null;
				}
				child = GetNextFilteredChild(prev);
				// The keyword is the last child. A non-null param is added right after it, turning
				// Return into Return x. A null param has nothing to clear, so null is returned.
				if (child == null)
				{
					if (param == null)
					{
						return null;
					}
					resultElem = prev = (TreeElement)(object)ModificationUtil.AddChildAfter(this, prev, (ITreeNode)(object)param);
				}
				else if (child.type == ElementType.OBJECT_CREATION_EXPRESSION || child.type == ElementType.LOGICAL_XOR_EXPRESSION || child.type == ElementType.UNARY_NEGATION_EXPRESSION || child.type == ElementType.INDEX_EXPRESSION || child.type == ElementType.CONCATENATION_EXPRESSION || child.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || child.type == ElementType.IS_EXPRESSION || child.type == ElementType.INTEGER_DIVISION_EXPRESSION || child.type == ElementType.PARENTHESIZED_EXPRESSION || child.type == ElementType.MODULUS_EXPRESSION || child.type == ElementType.LOGICAL_OR_EXPRESSION || child.type == ElementType.IS_NOT_EXPRESSION || child.type == ElementType.ADDRESS_OF_EXPRESSION || child.type == ElementType.RELATIONAL_EXPRESSION || child.type == ElementType.MULTIPLICATIVE_EXPRESSION || child.type == ElementType.EXPONENTIATION_EXPRESSION || child.type == ElementType.LOGICAL_NOT_EXPRESSION || child.type == ElementType.REFERENCE_EXPRESSION || child.type == ElementType.TYPE_OF_IS_EXPRESSION || child.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || child.type == ElementType.CAST_EXPRESSION || child.type == ElementType.LOGICAL_AND_EXPRESSION || child.type == ElementType.GET_TYPE_EXPRESSION || child.type == ElementType.SHIFT_EXPRESSION || child.type == ElementType.INSTANCE_EXPRESSION || child.type == ElementType.ARRAY_CREATION_EXPRESSION || child.type == ElementType.LITERAL_EXPRESSION || child.type == ElementType.ADDITIVE_EXPRESSION || child.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || child.type == ElementType.LIKE_EXPRESSION)
				{
					// The child after the keyword is an expression. A non-null param replaces it
					// and the resulting node is returned. A null param deletes it, resultElem
					// stays null, and the method returns null.
					if (param != null)
					{
						// we replace it
						resultElem = prev = (TreeElement)(object)ModificationUtil.ReplaceChild(child, (ITreeNode)(object)param);
					}
					else
					{
						// else delete it
						prev = GetNextFilteredChild(child);
						ModificationUtil.DeleteChild(child);
					}
				}
				else
				{
					// Some other child follows the keyword. A non-null param is inserted before
					// that child, so it lands between the keyword and that child. A null param
					// changes nothing.
					if (param == null)
					{
						return null;
					}
					resultElem = (TreeElement)(object)ModificationUtil.AddChildBefore(child, (ITreeNode)(object)param);
					prev = child;
				}
				// Returns the node produced by the ModificationUtil call, or null after a delete.
				return (IExpression)(object)resultElem;
			}
			finally
			{
				{
					cookie.Dispose();
				}
			}
		}

		public virtual IExpressionNode SetExpressionNode(IExpressionNode param)
		{
			// Follows the same steps as SetExpression but takes and returns IExpressionNode, so a
			// change to one setter should be mirrored in the other.
			WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
			try
			{
				TreeElement prev = null;
				TreeElement child;
				child = GetNextFilteredChild(prev);
				TreeElement resultElem = null;
				child = GetNextFilteredChild(prev);
				if (child == null)
				{
					return null;
				}
				if (child.type == TokenType.RETURN_KEYWORD)
				{
					prev = child;
				}
				else
				{
					return null;
				}
				child = GetNextFilteredChild(prev);
				if (child == null)
				{
					if (param == null)
					{
						return null;
					}
					resultElem = prev = (TreeElement)(object)ModificationUtil.AddChildAfter(this, prev, param);
				}
				else if (child.type == ElementType.OBJECT_CREATION_EXPRESSION || child.type == ElementType.LOGICAL_XOR_EXPRESSION || child.type == ElementType.UNARY_NEGATION_EXPRESSION || child.type == ElementType.INDEX_EXPRESSION || child.type == ElementType.CONCATENATION_EXPRESSION || child.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || child.type == ElementType.IS_EXPRESSION || child.type == ElementType.INTEGER_DIVISION_EXPRESSION || child.type == ElementType.PARENTHESIZED_EXPRESSION || child.type == ElementType.MODULUS_EXPRESSION || child.type == ElementType.LOGICAL_OR_EXPRESSION || child.type == ElementType.IS_NOT_EXPRESSION || child.type == ElementType.ADDRESS_OF_EXPRESSION || child.type == ElementType.RELATIONAL_EXPRESSION || child.type == ElementType.MULTIPLICATIVE_EXPRESSION || child.type == ElementType.EXPONENTIATION_EXPRESSION || child.type == ElementType.LOGICAL_NOT_EXPRESSION || child.type == ElementType.REFERENCE_EXPRESSION || child.type == ElementType.TYPE_OF_IS_EXPRESSION || child.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || child.type == ElementType.CAST_EXPRESSION || child.type == ElementType.LOGICAL_AND_EXPRESSION || child.type == ElementType.GET_TYPE_EXPRESSION || child.type == ElementType.SHIFT_EXPRESSION || child.type == ElementType.INSTANCE_EXPRESSION || child.type == ElementType.ARRAY_CREATION_EXPRESSION || child.type == ElementType.LITERAL_EXPRESSION || child.type == ElementType.ADDITIVE_EXPRESSION || child.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || child.type == ElementType.LIKE_EXPRESSION)
				{
					if (param != null)
					{
						// we replace it
						resultElem = prev = (TreeElement)(object)ModificationUtil.ReplaceChild(child, param);
					}
					else
					{
						// else delete it
						prev = GetNextFilteredChild(child);
						ModificationUtil.DeleteChild(child);
					}
				}
				else
				{
					if (param == null)
					{
						return null;
					}
					resultElem = (TreeElement)(object)ModificationUtil.AddChildBefore(child, param);
					prev = child;
				}
				return (IExpressionNode)(object)resultElem;
			}
			finally
			{
				{
					cookie.Dispose();
				}
			}
		}

		public override string ToString()
		{
			return "IReturnStatement";
		}
	}
}
