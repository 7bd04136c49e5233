/*
 * Implements syntax tree nodes for a Visual Basic attribute, a multi-constant declaration and a
 * ReDim clause. Each class sorts its children into numeric roles in GetChildRole, and its getters
 * fetch children by those roles. Its setters walk the filtered children with a prev/next cursor in
 * fixed grammar order until they reach the slot being set. Then they replace, delete or insert the
 * node there through ModificationUtil, inside a WriteLockCookie scope. Each class also routes
 * visitors to its own visit method.
 */
using System;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	//========================================================================
	// Interface implementations
	//========================================================================
	#region AttributeStub

	internal class AttributeStub : VBCompositeElement, IAttributeNode, IAttribute
	{
		/// <summary>
		/// Role numbers returned by GetChildRole and looked up by the getters; 0 is kept for
		/// children of any type not listed there.
		/// </summary>
		public const short TARGET = 101;
		public const short VB_COLON = 6;
		public const short VB_TYPE_USAGE = 30;
		public const short VB_ARGUMENT_LIST = 29;

		/// <exclude/>
		internal AttributeStub() : base(ElementType.ATTRIBUTE)
		{
		}
		
		/// <exclude/>
		public override void Accept(ElementVisitor visitor)
		{
			// Dispatches to the element-level visitor; the overload below dispatches to the
			// tree-node visitor, so one node serves both visitor kinds.
			visitor.VisitAttribute(this);
		}
		
		/// <exclude/>
		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitAttributeNode(this);
		}

		/// <exclude/>
		public override short GetChildRole(TreeElement child)
		{
			// Each check compares against a distinct type, so their order does not change the
			// result; an unlisted child type falls through to role 0.
			if (child.type == ElementType.ARGUMENT_LIST)
			{
				return VB_ARGUMENT_LIST;
			}
			if (child.type == ElementType.ATTRIBUTE_TARGET)
			{
				return TARGET;
			}
			if (child.type == ElementType.REFERENCE_NAME)
			{
				return VB_TYPE_USAGE;
			}
			if (child.type == TokenType.COLON)
			{
				return VB_COLON;
			}
			return 0;
		}

		/// <exclude/>
		public IArgumentListNode ArgumentList
		{
			get
			{
				return (IArgumentListNode) FindChildByRole(VB_ARGUMENT_LIST);
			}
		}
		
		/// <exclude/>
		public IReferenceName AttributeType
		{
			get
			{
				// AttributeType and AttributeTypeNode read the same VB_TYPE_USAGE child and differ
				// only in the interface it is cast to.
				return (IReferenceName) FindChildByRole(VB_TYPE_USAGE);
			}
		}
		/// <exclude/>
		public IReferenceNameNode AttributeTypeNode
		{
			get
			{
				return (IReferenceNameNode) FindChildByRole(VB_TYPE_USAGE);
			}
		}
		
		/// <exclude/>
		public ITokenNode Colon
		{
			get
			{
				return (ITokenNode) FindChildByRole(VB_COLON);
			}
		}
		
		/// <exclude/>
		public IAttributeTargetNode Target
		{
			get
			{
				return (IAttributeTargetNode) FindChildByRole(TARGET);
			}
		}
		
		//========================================================================
		//	Setters
		//========================================================================

		/// <exclude/>
		public virtual IArgumentListNode SetArgumentList(IArgumentListNode param)
		{
			// Walks the children in the order target, colon, type name, argument list, moving prev
			// past each one it accepts. If the children before the argument list slot don't have
			// this shape, it returns null without changing the tree. For example, with `Assembly:
			// Foo(1)` and a null param, it skips the target, colon and name, finds the argument
			// list and deletes it.
			using (WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical()))
			{
			TreeElement prev, next, newChild;
			prev = null;
			next = GetNextFilteredChild(prev);
			newChild = null;

			next = GetNextFilteredChild(prev);
			// Target and colon are optional and skipped only when the first child is a target; a
			// target not followed by a colon ends the method with null.
			if (next != null && next.type==ElementType.ATTRIBUTE_TARGET)
			{
				next = GetNextFilteredChild(prev);
				if (next == null)
				{
					return (IArgumentListNode) newChild;
				}
				
				if (next.type == ElementType.ATTRIBUTE_TARGET)
				{
					prev = next;
				}
				else
				{
					return (IArgumentListNode) newChild;
				}
				
				next = GetNextFilteredChild(prev);
				if (next == null)
				{
					return (IArgumentListNode) newChild;
				}
				
				if (next.type == TokenType.COLON)
				{
					prev = next;
				}
				else
				{
					return (IArgumentListNode) newChild;
				}
			}
			
			next = GetNextFilteredChild(prev);
			if (next == null)
			{
				return (IArgumentListNode) newChild;
			}
			
			// A type name must come before the argument list slot; any other child here ends the
			// method with null and no change.
			if (next.type == ElementType.REFERENCE_NAME)
			{
				prev = next;
			}
			else
			{
				return (IArgumentListNode) newChild;
			}
			
			// Nothing follows the type name, so there is no list to remove for a null param; a
			// non-null param is appended right after the name.
			next = GetNextFilteredChild(prev);
			if (next == null)
			{
				if (param == null)
				{
					return null;
				}
				else
				{
					newChild = prev = (TreeElement) ModificationUtil.AddChildAfter(this, prev, param);
				}
			}
			else
			{
				// An existing argument list is replaced by param, or deleted when param is null,
				// in which case the method returns null.
				if (next.type == ElementType.ARGUMENT_LIST)
				{
					if (param != null)
					{
						newChild = prev = (TreeElement) ModificationUtil.ReplaceChild(next, param);
					}
					else
					{
						prev = GetNextFilteredChild(next);
						ModificationUtil.DeleteChild(next);
					}
				}
				else
				{
					// Some other child follows the type name, so param is inserted before that
					// child, which keeps the new list directly after the name.
					if (param == null)
					{
						return null;
					}
					else
					{
						newChild = (TreeElement) ModificationUtil.AddChildBefore(next, param);
						prev = next;
					}
				}
			}
			// Returns the node that ModificationUtil placed in the tree, or null when the list was
			// deleted or nothing was changed.
			return (IArgumentListNode) newChild;
			}
		}

		/// <exclude/>
		public virtual IReferenceName SetAttributeType(IReferenceName param)
		{
			// Uses the same walk as SetArgumentList but stops at the type name slot, right after
			// the optional target and colon. For example, in `Assembly: Foo(1)` prev moves past
			// the target and colon, next is the Foo reference name, and a non-null param replaces
			// it.
			using (WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical()))
			{
			TreeElement prev, next, newChild;
			prev = null;
			next = GetNextFilteredChild(prev);
			newChild = null;

			next = GetNextFilteredChild(prev);
			if (next != null && next.type==ElementType.ATTRIBUTE_TARGET)
			{
				next = GetNextFilteredChild(prev);
				if (next == null)
				{
					return (IReferenceName) newChild;
				}
				
				if (next.type == ElementType.ATTRIBUTE_TARGET)
				{
					prev = next;
				}
				else
				{
					return (IReferenceName) newChild;
				}
				
				next = GetNextFilteredChild(prev);
				if (next == null)
				{
					return (IReferenceName) newChild;
				}
				
				if (next.type == TokenType.COLON)
				{
					prev = next;
				}
				else
				{
					return (IReferenceName) newChild;
				}
			}
			
			next = GetNextFilteredChild(prev);
			// With no child after the optional target and colon, param becomes the last child; a
			// null param leaves the tree unchanged.
			if (next == null)
			{
				if (param == null)
				{
					return null;
				}
				else
				{
					newChild = prev = (TreeElement) ModificationUtil.AddChildAfter(this, prev, (ITreeNode) param);
				}
			}
			else
			{
				if (next.type == ElementType.REFERENCE_NAME)
				{
					if (param != null)
					{
						newChild = prev = (TreeElement) ModificationUtil.ReplaceChild(next, (ITreeNode) param);
					}
					else
					{
						// Deleting the type name does not touch the argument list that follows it.
						prev = GetNextFilteredChild(next);
						ModificationUtil.DeleteChild(next);
					}
				}
				else
				{
					if (param == null)
					{
						return null;
					}
					else
					{
						// The child found here is not a type name, so param goes in front of it,
						// keeping the name ahead of any argument list.
						newChild = (TreeElement) ModificationUtil.AddChildBefore(next, (ITreeNode) param);
						prev = next;
					}
				}
			}
			return (IReferenceName) newChild;
			}
		}

		/// <exclude/>
		public virtual IReferenceNameNode SetAttributeTypeNode(IReferenceNameNode param)
		{
			// Same walk and slot as SetAttributeType, for the node-typed view of the
			// REFERENCE_NAME child; both setters act on that same child.
			using (WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical()))
			{
			TreeElement prev, next, newChild;
			prev = null;
			next = GetNextFilteredChild(prev);
			newChild = null;

			next = GetNextFilteredChild(prev);
			if (next != null && next.type==ElementType.ATTRIBUTE_TARGET)
			{
				next = GetNextFilteredChild(prev);
				if (next == null)
				{
					return (IReferenceNameNode) newChild;
				}
				
				if (next.type == ElementType.ATTRIBUTE_TARGET)
				{
					prev = next;
				}
				else
				{
					return (IReferenceNameNode) newChild;
				}
				
				next = GetNextFilteredChild(prev);
				if (next == null)
				{
					return (IReferenceNameNode) newChild;
				}
				
				if (next.type == TokenType.COLON)
				{
					prev = next;
				}
				else
				{
					return (IReferenceNameNode) newChild;
				}
			}
			
			next = GetNextFilteredChild(prev);
			if (next == null)
			{
				if (param == null)
				{
					return null;
				}
				else
				{
					newChild = prev = (TreeElement) ModificationUtil.AddChildAfter(this, prev, param);
				}
			}
			else
			{
				if (next.type == ElementType.REFERENCE_NAME)
				{
					if (param != null)
					{
						newChild = prev = (TreeElement) ModificationUtil.ReplaceChild(next, param);
					}
					else
					{
						prev = GetNextFilteredChild(next);
						ModificationUtil.DeleteChild(next);
					}
				}
				else
				{
					if (param == null)
					{
						return null;
					}
					else
					{
						newChild = (TreeElement) ModificationUtil.AddChildBefore(next, param);
						prev = next;
					}
				}
			}
			return (IReferenceNameNode) newChild;
			}
		}

		/// <exclude/>
		public virtual IAttributeTargetNode SetTarget(IAttributeTargetNode param)
		{
			// The target is the first slot, so no children are skipped: an existing target is
			// replaced or deleted, and otherwise param is inserted before the first child. A
			// second step then looks at the child after prev for the colon.
			using (WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical()))
			{
			TreeElement prev, next, newChild;
			prev = null;
			next = GetNextFilteredChild(prev);
			newChild = null;

			next = GetNextFilteredChild(prev);
			if (next == null)
			{
				if (param == null)
				{
					return null;
				}
				else
				{
					newChild = prev = (TreeElement) ModificationUtil.AddChildAfter(this, prev, param);
				}
			}
			else
			{
				// Only a leading ATTRIBUTE_TARGET counts as the current target; any other first
				// child means there is no target yet.
				if (next.type == ElementType.ATTRIBUTE_TARGET)
				{
					if (param != null)
					{
						newChild = prev = (TreeElement) ModificationUtil.ReplaceChild(next, param);
					}
					else
					{
						prev = GetNextFilteredChild(next);
						ModificationUtil.DeleteChild(next);
					}
				}
				else
				{
					if (param == null)
					{
						return null;
					}
					else
					{
						newChild = (TreeElement) ModificationUtil.AddChildBefore(next, param);
						prev = next;
					}
				}
			}			
			// prev is now the new target, the child that followed a deleted target, or the child
			// param was inserted before; the colon step starts from the child after prev.
			next = GetNextFilteredChild(prev);
			if (next == null)
			{
				// When nothing follows prev, an error element from TreeElementFactory is appended
				// after it and becomes the value returned.
				newChild = prev = (TreeElement) ModificationUtil.AddChildAfter(this, prev, TreeElementFactory.CreateErrorElement(""));
			}
			else
			{
				// A colon is kept when param is non-null and deleted when param is null; any other
				// child ends the method with the current result.
				if (next.type == TokenType.COLON)
				{
					if (param != null)
					{
						prev = next;
					}
					else
					{
						prev = GetNextFilteredChild(next);
						ModificationUtil.DeleteChild(next);
					}
				}
				else
				{
					return (IAttributeTargetNode) newChild;
				}
			}
			return (IAttributeTargetNode) newChild;
			}
		}
		#region ToString

		/// <exclude/>
		public override string ToString()
		{
			// Returns a fixed kind name rather than the node's source text.
			return "IAttribute";
		}

		#endregion
	}

	#endregion
	#region MultipleConstantDeclarationStub

	/// <summary>
	/// Node for a Const statement that declares several constants. It can hold an attribute list, a
	/// modifier list, the Const keyword, any number of constant declarations and the commas between
	/// them. The setters assume the attribute list comes before the modifier list.
	/// </summary>
	internal class MultipleConstantDeclarationStub : VBCompositeElement, IMultipleConstantDeclarationNode
	{
		/// <summary>
		/// Roles for this node's children; commas and constant declarations can occur many times,
		/// the others at most once as the setters read them.
		/// </summary>
		public const short VB_ATTRIBUTE_LIST = 31;
		public const short MODIFIERS_LIST = 102;
		public const short CONST_KEYWORD = 103;
		public const short DECLARATION_LIST = 104;
		public const short VB_COMMA = 5;

		/// <exclude/>
		internal MultipleConstantDeclarationStub() : base(ElementType.MULTIPLE_CONSTANT_DECLARATION)
		{
		}
		
		/// <exclude/>
		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitMultipleConstantDeclarationNode(this);
		}

		/// <exclude/>
		public override short GetChildRole(TreeElement child)
		{
			if (child.type == TokenType.CONST_KEYWORD)
			{
				return CONST_KEYWORD;
			}
			if (child.type == TokenType.COMMA)
			{
				return VB_COMMA;
			}
			if (child.type == ElementType.ATTRIBUTE_LIST)
			{
				return VB_ATTRIBUTE_LIST;
			}
			if (child.type == ElementType.CONSTANT_DECLARATION)
			{
				return DECLARATION_LIST;
			}
			if (child.type == ElementType.MODIFIER_LIST)
			{
				return MODIFIERS_LIST;
			}
			return 0;
		}

		/// <exclude/>
		public IAttributeListNode AttributeList
		{
			get
			{
				return (IAttributeListNode) FindChildByRole(VB_ATTRIBUTE_LIST);
			}
		}
		
		/// <exclude/>
		public ITokenNode[] Comma
		{
			get
			{
				// Collects every comma child, passing the typed empty array from EmptyArrays to
				// FindChildrenByRole.
				return (ITokenNode[]) FindChildrenByRole(VB_COMMA, EmptyArrays.EMPTY_ITokenNode);
			}
		}
		
		/// <exclude/>
		public ITokenNode ConstKeyword
		{
			get
			{
				return (ITokenNode) FindChildByRole(CONST_KEYWORD);
			}
		}
		
		/// <exclude/>
		public IConstantDeclarationNode[] DeclarationLists
		{
			get
			{
				return (IConstantDeclarationNode[]) FindChildrenByRole(DECLARATION_LIST, EmptyArrays.EMPTY_IConstantDeclarationNode);
			}
		}
		
		/// <exclude/>
		public IModifierListNode ModifierList
		{
			get
			{
				return (IModifierListNode) FindChildByRole(MODIFIERS_LIST);
			}
		}
		
		/// <exclude/>
		public IConstantDeclarationNode[] ConstantDeclarations
		{
			get
			{
				// Reads the same DECLARATION_LIST role as DeclarationLists, so both properties
				// return the same constant declaration children.
				IConstantDeclarationNode[] result = EmptyArrays.EMPTY_IConstantDeclarationNode;
				result = (IConstantDeclarationNode[]) FindChildrenByRole(DECLARATION_LIST, result);
				return result;
			}
		}
		
		//========================================================================
		//	Setters
		//========================================================================

		/// <exclude/>
		public virtual IAttributeListNode SetAttributeList(IAttributeListNode param)
		{
			// The attribute list is the first slot. An existing one is replaced, or deleted for a
			// null param. Otherwise param is inserted before the first child, or appended when
			// there are no children.
			using (WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical()))
			{
			TreeElement prev, next, newChild;
			prev = null;
			next = GetNextFilteredChild(prev);
			newChild = null;
			
			next = GetNextFilteredChild(prev);
			if (next == null)
			{
				if (param == null)
				{
					return null;
				}
				else
				{
					newChild = prev = (TreeElement) ModificationUtil.AddChildAfter(this, prev, param);
				}
			}
			else
			{
				if (next.type == ElementType.ATTRIBUTE_LIST)
				{
					if (param != null)
					{
						newChild = prev = (TreeElement) ModificationUtil.ReplaceChild(next, param);
					}
					else
					{
						prev = GetNextFilteredChild(next);
						ModificationUtil.DeleteChild(next);
					}
				}
				else
				{
					if (param == null)
					{
						return null;
					}
					else
					{
						newChild = (TreeElement) ModificationUtil.AddChildBefore(next, param);
						prev = next;
					}
				}
			}
			return (IAttributeListNode) newChild;
			}
		}

		/// <exclude/>
		public virtual IModifierListNode SetModifierList(IModifierListNode param)
		{
			using (WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical()))
			{
			TreeElement prev, next, newChild;
			prev = null;
			next = GetNextFilteredChild(prev);
			newChild = null;

			next = GetNextFilteredChild(prev);
			// Skips a leading attribute list before the modifier slot. For example, in `<A> Public
			// Const X = 1` prev moves to the attribute list and the modifier list after it is
			// replaced. In `Const X = 1` the first child is the Const keyword, so param is
			// inserted before it.
			if (next != null && next.type==ElementType.ATTRIBUTE_LIST)
			{
				next = GetNextFilteredChild(prev);
				if (next == null)
				{
					return (IModifierListNode) newChild;
				}
				
				if (next.type == ElementType.ATTRIBUTE_LIST)
				{
					prev = next;
				}
				else
				{
					return (IModifierListNode) newChild;
				}
			}
			
			next = GetNextFilteredChild(prev);
			if (next == null)
			{
				if (param == null)
				{
					return null;
				}
				else
				{
					newChild = prev = (TreeElement) ModificationUtil.AddChildAfter(this, prev, param);
				}
			}
			else
			{
				// Only a MODIFIER_LIST child right after the optional attribute list counts as the
				// current modifiers; a null param deletes it and returns null.
				if (next.type == ElementType.MODIFIER_LIST)
				{
					if (param != null)
					{
						newChild = prev = (TreeElement) ModificationUtil.ReplaceChild(next, param);
					}
					else
					{
						prev = GetNextFilteredChild(next);
						ModificationUtil.DeleteChild(next);
					}
				}
				else
				{
					if (param == null)
					{
						return null;
					}
					else
					{
						// Inserting before the first non-modifier child, such as the Const
						// keyword, keeps modifiers between the attribute list and the keyword.
						newChild = (TreeElement) ModificationUtil.AddChildBefore(next, param);
						prev = next;
					}
				}
			}
			return (IModifierListNode) newChild;
			}
		}
		
		//========================================================================
		//	"Add" methods for roles: optional many 
		//========================================================================
		/// <exclude/>
		public virtual IConstantDeclarationNode AddConstantDeclarationBefore(IConstantDeclarationNode param, IConstantDeclarationNode anchor)
		{
			throw new System.NotImplementedException("AddConstantDeclarationBefore");
		}
		/// <exclude/>
		public virtual IConstantDeclarationNode AddDeclarationListBefore(IConstantDeclarationNode param, IConstantDeclarationNode anchor)
		{
			throw new System.NotImplementedException("AddDeclarationListBefore");
		}
		/// <exclude/>
		public virtual IConstantDeclarationNode AddConstantDeclarationAfter(IConstantDeclarationNode param, IConstantDeclarationNode anchor)
		{
			throw new System.NotImplementedException("AddConstantDeclarationAfter");
		}
		/// <exclude/>
		public virtual IConstantDeclarationNode AddDeclarationListAfter(IConstantDeclarationNode param, IConstantDeclarationNode anchor)
		{
			throw new System.NotImplementedException("AddDeclarationListAfter");
		}
		//========================================================================
		//	"Remove" methods for roles: optional many 
		//========================================================================
		/// <exclude/>
		public virtual void RemoveConstantDeclaration(IConstantDeclarationNode param)
		{
			throw new System.NotImplementedException("RemoveConstantDeclaration");
		}
		/// <exclude/>
		public virtual void RemoveDeclarationList(IConstantDeclarationNode param)
		{
			throw new System.NotImplementedException("RemoveDeclarationList");
		}
		#region ToString

		/// <exclude/>
		public override string ToString()
		{
			return "IMultipleConstantDeclaration";
		}

		#endregion
	}

	#endregion
	#region RedimClauseStub

	/// <summary>
	/// Node for one ReDim clause whose only role is the expression child.
	/// </summary>
	internal class RedimClauseStub : VBCompositeElement, IRedimClauseNode, IRedimClause
	{
		public const short EXPR = 101;

		/// <exclude/>
		internal RedimClauseStub() : base(ElementType.REDIM_CLAUSE)
		{
		}
		
		/// <exclude/>
		public override void Accept(ElementVisitor visitor)
		{
			visitor.VisitRedimClause(this);
		}
		
		/// <exclude/>
		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitRedimClauseNode(this);
		}
		/// <summary>
		/// Every expression element type that counts as the clause's expression. A child of any
		/// other type gets role 0, so the Expression getter never returns it, and SetExpression
		/// inserts a new expression before it instead of replacing it.
		/// </summary>
		private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(ElementType.ADDITIVE_EXPRESSION, ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION, ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.EXPONENTIATION_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION, ElementType.INTEGER_DIVISION_EXPRESSION, ElementType.IS_EXPRESSION, ElementType.IS_NOT_EXPRESSION, ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION, ElementType.LOGICAL_AND_EXPRESSION, ElementType.LOGICAL_NOT_EXPRESSION, ElementType.LOGICAL_OR_EXPRESSION, ElementType.LOGICAL_XOR_EXPRESSION, ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION, ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION, ElementType.TYPE_OF_IS_EXPRESSION, ElementType.UNARY_NEGATION_EXPRESSION);
		/// <exclude/>
		public override short GetChildRole(TreeElement child)
		{
			if (CHILD_ROLE_0[child.type])
			{
				return EXPR;
			}
			return 0;
		}

		/// <exclude/>
		public IExpressionNode Expression
		{
			get
			{
				return (IExpressionNode) FindChildByRole(EXPR);
			}
		}
		
		//========================================================================
		//	Setters
		//========================================================================

		/// <exclude/>
		public virtual IExpressionNode SetExpression(IExpressionNode param)
		{
			// The expression is the first slot, so no children are skipped. For example, with an
			// index expression as the first child, a non-null param replaces it and a null param
			// deletes it and returns null.
			using (WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical()))
			{
			TreeElement prev, next, newChild;
			prev = null;
			next = GetNextFilteredChild(prev);
			newChild = null;
			
			next = GetNextFilteredChild(prev);
			if (next == null)
			{
				if (param == null)
				{
					return null;
				}
				else
				{
					newChild = prev = (TreeElement) ModificationUtil.AddChildAfter(this, prev, param);
				}
			}
			else
			{
				// Membership in CHILD_ROLE_0 decides whether the first child is the current
				// expression; it uses the same test as GetChildRole.
				if (CHILD_ROLE_0[next.type])
				{
					if (param != null)
					{
						newChild = prev = (TreeElement) ModificationUtil.ReplaceChild(next, param);
					}
					else
					{
						prev = GetNextFilteredChild(next);
						ModificationUtil.DeleteChild(next);
					}
				}
				else
				{
					if (param == null)
					{
						return null;
					}
					else
					{
						// The first child is not an expression, so param is placed in front of it
						// and becomes the clause's first child.
						newChild = (TreeElement) ModificationUtil.AddChildBefore(next, param);
						prev = next;
					}
				}
			}
			return (IExpressionNode) newChild;
			}
		}
		#region ToString

		/// <exclude/>
		public override string ToString()
		{
			// Returns a fixed kind name rather than the clause's source text.
			return "IRedimClause";
		}

		#endregion
	}

	#endregion
}
