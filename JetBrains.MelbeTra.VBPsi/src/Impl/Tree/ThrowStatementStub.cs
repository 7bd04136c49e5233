/*
 * Represents a Throw statement in the tree and lets callers read and edit its parts by role.
 * GetChildRole gives the Throw keyword token role 20, any child whose type is in CHILD_ROLE_0 role
 * 102, and every other child role 0. The getters look children up by those roles. The two setters
 * walk the filtered children under a write lock to insert, replace or delete the expression that
 * follows the keyword. The static constructor fills CHILD_ROLE_0 before any role lookup can use
 * it.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
	
	
	/// <summary>
	/// Composite node whose element type is THROW_STATEMENT; it exposes both the element view
	/// (IThrowStatement) and the tree-node view (IThrowStatementNode) of the same node.
	/// </summary>
	internal class ThrowStatementStub : VBCompositeElement, IThrowStatementNode, IStatementNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, IThrowStatement, IStatement, IVBElement, JetBrains.MelbeTra.Psi.IElement
	{
		
		/// <summary>
		/// Role number for the Throw keyword; GetChildRole and ThrowKeyword use the literal 20, so
		/// a change here must be made there as well.
		/// </summary>
		public const short VB_KEYWORD = 20;
		
		/// <summary>
		/// Role number for the thrown expression; GetChildRole, both getters and the setters'
		/// results depend on the literal 102 matching this value.
		/// </summary>
		public const short NEXT_EXPR = 102;
		
		/// <summary>
		/// Set of the 30 expression element types that count as the thrown expression; it is
		/// assigned once in the static constructor and read by GetChildRole.
		/// </summary>
		private static readonly NodeTypeSet CHILD_ROLE_0;
		
		/// <summary>
		/// Fixes the node's element type to THROW_STATEMENT, so a node built here is always a Throw
		/// statement.
		/// </summary>
		internal ThrowStatementStub() : 
				base(ElementType.THROW_STATEMENT)
		{
		}
		
		/// <summary>
		/// Dispatches to the element-level visitor callback for Throw statements.
		/// </summary>
		public override void Accept(ElementVisitor visitor)
		{
			visitor.VisitThrowStatement(this);
		}
		
		/// <summary>
		/// Dispatches to the tree-node visitor callback, which is separate from the element visitor
		/// above.
		/// </summary>
		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitThrowStatementNode(this);
		}
		
		/// <summary>
		/// Picks a role by the child's type. For example, a THROW_KEYWORD token gets 20 and a
		/// REFERENCE_EXPRESSION child gets 102. A child of any type outside CHILD_ROLE_0, other
		/// than the keyword, gets 0 and is found by neither getter.
		/// </summary>
		public override short GetChildRole(TreeElement child)
		{
			if ((child.type == TokenType.THROW_KEYWORD))
			{
				return 20;
			}
			else
			{
				if (CHILD_ROLE_0[child.type])
				{
					return 102;
				}
				else
				{
					return 0;
				}
			}
		}
		
		/// <summary>
		/// Casts whatever child holds role 102 to IExpression; it depends on GetChildRole having
		/// given that role only to expression types.
		/// </summary>
		public IExpression NextExpression
		{
			get
			{
				return ((IExpression)(FindChildByRole(102)));
			}
		}
		
		public IExpressionNode NextExpressionNode
		{
			get
			{
				return ((IExpressionNode)(FindChildByRole(102)));
			}
		}
		
		/// <summary>
		/// Looks the keyword up by role 20, the role that GetChildRole gives to THROW_KEYWORD
		/// tokens.
		/// </summary>
		public JetBrains.MelbeTra.Psi.ITokenNode ThrowKeyword
		{
			get
			{
				return ((JetBrains.MelbeTra.Psi.ITokenNode)(FindChildByRole(20)));
			}
		}
		
		/// <summary>
		/// Inserts, replaces or removes the expression after the Throw keyword and returns the new
		/// child, or null when nothing was added. Passing null removes an existing expression.
		/// </summary>
		public virtual IExpression SetNextExpression(IExpression param)
		{
			TreeElement anchor;
			TreeElement firstChild;
			TreeElement newChild;
			IExpression result;
			// The whole edit runs inside the write lock, whose creation takes IsPhysical(); every
			// early return still disposes it through the using block.
			using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
			{
				anchor = null;
				firstChild = GetNextFilteredChild(anchor);
				newChild = null;
				firstChild = GetNextFilteredChild(anchor);
				// Edits only when the first filtered child is the Throw keyword. With no children,
				// or with some other first child, it returns null and the tree stays unchanged.
				if ((firstChild == null))
				{
					return ((IExpression)(newChild));
				}
				else
				{
					if ((firstChild.type == TokenType.THROW_KEYWORD))
					{
						anchor = firstChild;
					}
					else
					{
						return ((IExpression)(newChild));
					}
				}
				// Looks at the child right after the keyword, the slot the expression occupies.
				firstChild = GetNextFilteredChild(anchor);
				// With nothing after the keyword, null means there is nothing to remove; otherwise
				// the new expression is appended after the keyword.
				if ((firstChild == null))
				{
					if ((param == null))
					{
						return null;
					}
					else
					{
						newChild = anchor = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, anchor, (JetBrains.MelbeTra.Psi.ITreeNode)param)));
					}
				}
				else
				{
					// These are the same 30 types as CHILD_ROLE_0, so the child here is an
					// existing expression.
					if ((firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION) 
								|| ((firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION) 
								|| ((firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION) 
								|| ((firstChild.type == ElementType.INDEX_EXPRESSION) 
								|| ((firstChild.type == ElementType.CONCATENATION_EXPRESSION) 
								|| ((firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION) 
								|| ((firstChild.type == ElementType.IS_EXPRESSION) 
								|| ((firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION) 
								|| ((firstChild.type == ElementType.PARENTHESIZED_EXPRESSION) 
								|| ((firstChild.type == ElementType.MODULUS_EXPRESSION) 
								|| ((firstChild.type == ElementType.LOGICAL_OR_EXPRESSION) 
								|| ((firstChild.type == ElementType.IS_NOT_EXPRESSION) 
								|| ((firstChild.type == ElementType.ADDRESS_OF_EXPRESSION) 
								|| ((firstChild.type == ElementType.RELATIONAL_EXPRESSION) 
								|| ((firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION) 
								|| ((firstChild.type == ElementType.EXPONENTIATION_EXPRESSION) 
								|| ((firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION) 
								|| ((firstChild.type == ElementType.REFERENCE_EXPRESSION) 
								|| ((firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION) 
								|| ((firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) 
								|| ((firstChild.type == ElementType.CAST_EXPRESSION) 
								|| ((firstChild.type == ElementType.LOGICAL_AND_EXPRESSION) 
								|| ((firstChild.type == ElementType.GET_TYPE_EXPRESSION) 
								|| ((firstChild.type == ElementType.SHIFT_EXPRESSION) 
								|| ((firstChild.type == ElementType.INSTANCE_EXPRESSION) 
								|| ((firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION) 
								|| ((firstChild.type == ElementType.LITERAL_EXPRESSION) 
								|| ((firstChild.type == ElementType.ADDITIVE_EXPRESSION) 
								|| ((firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) 
								|| (firstChild.type == ElementType.LIKE_EXPRESSION))))))))))))))))))))))))))))))
					{
						// For example, with a parameter on Throw New Exception() the object
						// creation is replaced and the replacement is returned; with null it is
						// deleted.
						if ((param != null))
						{
							newChild = anchor = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(firstChild, (JetBrains.MelbeTra.Psi.ITreeNode)param)));
						}
						else
						{
							// The following sibling is read before DeleteChild, while firstChild
							// is still attached to this node; the method then returns null because
							// newChild was never set.
							anchor = GetNextFilteredChild(firstChild);
							JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(firstChild);
						}
					}
					else
					{
						// The child after the keyword is not an expression, so a new expression is
						// placed before it and the following child stays in place.
						if ((param == null))
						{
							return null;
						}
						else
						{
							newChild = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(firstChild, (JetBrains.MelbeTra.Psi.ITreeNode)param)));
							anchor = firstChild;
						}
					}
				}
				result = ((IExpression)(newChild));
			}
			return result;
		}
		
		/// <summary>
		/// Same steps as SetNextExpression, but it takes the tree-node view and passes it to
		/// ModifyUtil without casting.
		/// </summary>
		public virtual IExpressionNode SetNextExpressionNode(IExpressionNode param)
		{
			TreeElement anchor;
			TreeElement firstChild;
			TreeElement newChild;
			IExpressionNode result;
			using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
			{
				anchor = null;
				firstChild = GetNextFilteredChild(anchor);
				newChild = null;
				firstChild = GetNextFilteredChild(anchor);
				if ((firstChild == null))
				{
					return ((IExpressionNode)(newChild));
				}
				else
				{
					if ((firstChild.type == TokenType.THROW_KEYWORD))
					{
						anchor = firstChild;
					}
					else
					{
						return ((IExpressionNode)(newChild));
					}
				}
				firstChild = GetNextFilteredChild(anchor);
				if ((firstChild == null))
				{
					if ((param == null))
					{
						return null;
					}
					else
					{
						newChild = anchor = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, anchor, param)));
					}
				}
				else
				{
					if ((firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION) 
								|| ((firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION) 
								|| ((firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION) 
								|| ((firstChild.type == ElementType.INDEX_EXPRESSION) 
								|| ((firstChild.type == ElementType.CONCATENATION_EXPRESSION) 
								|| ((firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION) 
								|| ((firstChild.type == ElementType.IS_EXPRESSION) 
								|| ((firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION) 
								|| ((firstChild.type == ElementType.PARENTHESIZED_EXPRESSION) 
								|| ((firstChild.type == ElementType.MODULUS_EXPRESSION) 
								|| ((firstChild.type == ElementType.LOGICAL_OR_EXPRESSION) 
								|| ((firstChild.type == ElementType.IS_NOT_EXPRESSION) 
								|| ((firstChild.type == ElementType.ADDRESS_OF_EXPRESSION) 
								|| ((firstChild.type == ElementType.RELATIONAL_EXPRESSION) 
								|| ((firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION) 
								|| ((firstChild.type == ElementType.EXPONENTIATION_EXPRESSION) 
								|| ((firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION) 
								|| ((firstChild.type == ElementType.REFERENCE_EXPRESSION) 
								|| ((firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION) 
								|| ((firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) 
								|| ((firstChild.type == ElementType.CAST_EXPRESSION) 
								|| ((firstChild.type == ElementType.LOGICAL_AND_EXPRESSION) 
								|| ((firstChild.type == ElementType.GET_TYPE_EXPRESSION) 
								|| ((firstChild.type == ElementType.SHIFT_EXPRESSION) 
								|| ((firstChild.type == ElementType.INSTANCE_EXPRESSION) 
								|| ((firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION) 
								|| ((firstChild.type == ElementType.LITERAL_EXPRESSION) 
								|| ((firstChild.type == ElementType.ADDITIVE_EXPRESSION) 
								|| ((firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) 
								|| (firstChild.type == ElementType.LIKE_EXPRESSION))))))))))))))))))))))))))))))
					{
						if ((param != null))
						{
							newChild = anchor = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(firstChild, param)));
						}
						else
						{
							anchor = GetNextFilteredChild(firstChild);
							JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(firstChild);
						}
					}
					else
					{
						if ((param == null))
						{
							return null;
						}
						else
						{
							newChild = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(firstChild, param)));
							anchor = firstChild;
						}
					}
				}
				result = ((IExpressionNode)(newChild));
			}
			return result;
		}
		
		/// <summary>
		/// Returns the interface name whatever the statement contains, so the text shows the node
		/// kind and not the source.
		/// </summary>
		public override string ToString()
		{
			return "IThrowStatement";
		}
		
		/// <summary>
		/// Runs before GetChildRole can read CHILD_ROLE_0. The list is alphabetical, unlike the
		/// chains in the setters, but it holds the same types.
		/// </summary>
		static ThrowStatementStub()
		{
			CHILD_ROLE_0 = new NodeTypeSet(new NodeType[] {
						ElementType.ADDITIVE_EXPRESSION,
						ElementType.ADDRESS_OF_EXPRESSION,
						ElementType.ARRAY_CREATION_EXPRESSION,
						ElementType.BUILT_IN_TYPE_NAME_EXPRESSION,
						ElementType.CAST_EXPRESSION,
						ElementType.CONCATENATION_EXPRESSION,
						ElementType.DICTIONARY_ACCESS_EXPRESSION,
						ElementType.EXPONENTIATION_EXPRESSION,
						ElementType.GET_TYPE_EXPRESSION,
						ElementType.INDEX_EXPRESSION,
						ElementType.INSTANCE_EXPRESSION,
						ElementType.INTEGER_DIVISION_EXPRESSION,
						ElementType.IS_EXPRESSION,
						ElementType.IS_NOT_EXPRESSION,
						ElementType.LIKE_EXPRESSION,
						ElementType.LITERAL_EXPRESSION,
						ElementType.LOGICAL_AND_EXPRESSION,
						ElementType.LOGICAL_NOT_EXPRESSION,
						ElementType.LOGICAL_OR_EXPRESSION,
						ElementType.LOGICAL_XOR_EXPRESSION,
						ElementType.MODULUS_EXPRESSION,
						ElementType.MULTIPLICATIVE_EXPRESSION,
						ElementType.NAMESPACE_PREFIX_EXPRESSION,
						ElementType.OBJECT_CREATION_EXPRESSION,
						ElementType.PARENTHESIZED_EXPRESSION,
						ElementType.REFERENCE_EXPRESSION,
						ElementType.RELATIONAL_EXPRESSION,
						ElementType.SHIFT_EXPRESSION,
						ElementType.TYPE_OF_IS_EXPRESSION,
						ElementType.UNARY_NEGATION_EXPRESSION});
		}
	}
}
