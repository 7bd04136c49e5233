/*
 * Implements the tree node for a Visual Basic local declaration list: comma-separated variable
 * declarations followed by As, New, type-usage, argument-list, = and initializer children.
 * GetChildRole tags each direct child with a role constant by its type, and the read-only
 * properties fetch children through those roles. SetArgumentList, SetInitializer and SetType edit
 * the tree by walking the children from the head in grammar order, keeping an anchor on the last
 * matched child. When the walk reaches its own slot, it replaces, inserts or deletes the child
 * there. Each walk returns early with whatever it has built so far if it meets a child of an
 * unexpected type before that slot.
 */
using System;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.VB.Psi.CodeStyle;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	//
	// Node type: ElementType.LOCAL_DECLARATION_LIST
	//
	internal class LocalDeclarationListStub : VBCompositeElement, ILocalDeclarationListNode
	{
	  public virtual JetBrains.MelbeTra.VB.Psi.ILocalVariableDeclarationNode AddDeclarationAfter(JetBrains.MelbeTra.VB.Psi.ILocalVariableDeclarationNode param, JetBrains.MelbeTra.VB.Psi.ILocalVariableDeclarationNode anchor) {
	    throw new System.NotImplementedException("AddDeclarationAfter");
	  }

	  public virtual JetBrains.MelbeTra.VB.Psi.ILocalVariableDeclarationNode AddDeclarationBefore(JetBrains.MelbeTra.VB.Psi.ILocalVariableDeclarationNode param, JetBrains.MelbeTra.VB.Psi.ILocalVariableDeclarationNode anchor) {
	    throw new System.NotImplementedException("AddDeclarationBefore");
	  }

	  public virtual void RemoveDeclaration(JetBrains.MelbeTra.VB.Psi.ILocalVariableDeclarationNode param) {
	    throw new System.NotImplementedException("RemoveDeclaration");
	  }


		/// <summary>
		/// Role identifiers that GetChildRole hands out and the properties pass to FindChildByRole.
		/// The eight values are distinct and none is 0, which GetChildRole returns for unrecognised
		/// children, so a lookup by role never mixes two kinds of child.
		/// </summary>
		public const short DECLARATION = 101;
		public const short VB_COMMA = 5;
		public const short AS_KEYWORD = 103;
		public const short NEW_KEYWORD = 104;
		public const short VB_TYPE_USAGE = 30;
		public const short VB_ARGUMENT_LIST = 29;
		public const short VB_EQ = 2;
		public const short VB_INITIALIZER = 34;

		// constructors
		internal LocalDeclarationListStub() : base(ElementType.LOCAL_DECLARATION_LIST) {}

		/// <summary>
		/// Double dispatch: calls the visitor's local-declaration-list overload, so visitors need
		/// no type test on this node.
		/// </summary>
		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitLocalDeclarationListNode(this);
		}

		/// <summary>
		/// Classifies a direct child by its type alone, not its position. The five token and
		/// argument-list kinds are compared directly, expressions are matched through CHILD_ROLE_0,
		/// and type usages through CHILD_ROLE_1. For example, a LITERAL_EXPRESSION child yields
		/// VB_INITIALIZER. Any child whose type passes none of these checks yields 0 and is never
		/// found by the role-based properties below.
		/// </summary>
		public override short GetChildRole(TreeElement child)
		{
			if (child.type == TokenType.NEW_KEYWORD)
				return NEW_KEYWORD;
			if (child.type == TokenType.EQ)
				return VB_EQ;
			if (child.type == TokenType.COMMA)
				return VB_COMMA;
			if (child.type == ElementType.ARGUMENT_LIST)
				return VB_ARGUMENT_LIST;
			if (child.type == TokenType.AS_KEYWORD)
				return AS_KEYWORD;
			// Because the match is by type only, any expression-typed direct child is reported
			// with the initializer role.
			if (CHILD_ROLE_0[child.type])
				return VB_INITIALIZER;
			if (CHILD_ROLE_1[child.type])
				return VB_TYPE_USAGE;
			if (child.type == ElementType.LOCAL_VARIABLE_DECLARATION)
				return DECLARATION;
			return 0;
		}

		// ILocalDeclarationListNode
		public IArgumentListNode ArgumentList
		{
			get
			{
				// Returns the child that GetChildRole tagged VB_ARGUMENT_LIST; the cast relies on
				// that role being given only to ARGUMENT_LIST children.
				return (IArgumentListNode) FindChildByRole(VB_ARGUMENT_LIST);
			}
		}

		public ITokenNode AsKeyword
		{
			get
			{
				// The As token, found through the AS_KEYWORD role.
				return (ITokenNode) FindChildByRole(AS_KEYWORD);
			}
		}

		public ITokenNode[] Comma
		{
			get
			{
				// Every comma child separating the declarations; EMPTY_ITokenNode is passed as the
				// empty-result array.
				return (ITokenNode[]) FindChildrenByRole(VB_COMMA, EmptyArrays.EMPTY_ITokenNode);
			}
		}

		public ILocalVariableDeclarationNode [] Declarations
		{
			get
			{
				// All LOCAL_VARIABLE_DECLARATION children, which the Set walks below expect before
				// the As and = parts.
				return (ILocalVariableDeclarationNode []) FindChildrenByRole(DECLARATION, EmptyArrays.EMPTY_ILocalVariableDeclarationNode);
			}
		}

		public ITokenNode EqSign
		{
			get
			{
				// The = token, found through the VB_EQ role.
				return (ITokenNode) FindChildByRole(VB_EQ);
			}
		}

		public IVariableInitializerNode Initializer
		{
			get
			{
				// The expression child; only types in CHILD_ROLE_0 carry this role, so the cast to
				// IVariableInitializerNode rests on that set.
				return (IVariableInitializerNode) FindChildByRole(VB_INITIALIZER);
			}
		}

		public ITokenNode NewKeyword
		{
			get
			{
				// The New token, found through the NEW_KEYWORD role.
				return (ITokenNode) FindChildByRole(NEW_KEYWORD);
			}
		}

		public ITypeUsageNode Type
		{
			get
			{
				// The type usage child; only the two types in CHILD_ROLE_1 carry this role.
				return (ITypeUsageNode) FindChildByRole(VB_TYPE_USAGE);
			}
		}

		/// <summary>
		/// Expression element types accepted as the initializer. The three Set methods test the
		/// same 31 types with explicit comparisons when they step over, replace or delete the
		/// initializer. A type added here must also be added there to keep role lookup and editing
		/// in step.
		/// </summary>
		private static readonly JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree.NodeTypeSet CHILD_ROLE_0 = new JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree.NodeTypeSet(ElementType.ADDITIVE_EXPRESSION, ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, ElementType.ARRAY_ELEMENT_INITIALIZER, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION, ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.EXPONENTIATION_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION, ElementType.INTEGER_DIVISION_EXPRESSION, ElementType.IS_EXPRESSION, ElementType.IS_NOT_EXPRESSION, ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION, ElementType.LOGICAL_AND_EXPRESSION, ElementType.LOGICAL_NOT_EXPRESSION, ElementType.LOGICAL_OR_EXPRESSION, ElementType.LOGICAL_XOR_EXPRESSION, ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION, ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION, ElementType.TYPE_OF_IS_EXPRESSION, ElementType.UNARY_NEGATION_EXPRESSION);
		/// <summary>
		/// The two type-usage kinds, user and predefined; the Set methods test the same pair when
		/// they look for the type slot.
		/// </summary>
		private static readonly JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree.NodeTypeSet CHILD_ROLE_1 = new JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree.NodeTypeSet(ElementType.PREDEFINED_TYPE_USAGE, ElementType.USER_TYPE_USAGE);

		/// <summary>
		/// Puts param into the argument-list slot, or removes it when param is null, and returns
		/// the node now in the tree (null if nothing was added). The walk expects a declaration,
		/// then any number of comma-declaration pairs, a required As, an optional New, a required
		/// type usage, the slot, and an optional = with its initializer. Example: for "a, b As
		/// Integer = 1" the child after Integer is =, so param is inserted before = and returned.
		/// </summary>
		public virtual IArgumentListNode SetArgumentList(IArgumentListNode param)
		{
			// The using block holds the cookie from WriteLockCookie.Create(IsPhysical()) across
			// every edit and disposes it on each early return as well.
			using (WriteLockCookie.Create(IsPhysical()))
			{
				// anchor is the last child matched so far; with anchor null the first lookup must
				// yield the first declaration of the list.
				TreeElement anchor = null;
				TreeElement firstChild;
				firstChild = GetNextFilteredChild(anchor);
				// lastChild is the return value. It stays null until an error element or param is
				// put into the tree, and each later insertion overwrites it.
				ITreeNode lastChild = null;
				firstChild = GetNextFilteredChild(anchor);
				// A list must start with a declaration; an empty node or a different first child
				// ends the walk with nothing changed and null returned.
				if (firstChild == null)
				{
					return (IArgumentListNode) lastChild;
				}
				else if (firstChild.type == ElementType.LOCAL_VARIABLE_DECLARATION)
					anchor = firstChild;
				else
				{
					return (IArgumentListNode) lastChild;
				}
				firstChild = GetNextFilteredChild(anchor);
				// Consumes each comma-declaration pair; a comma followed by nothing or by a
				// non-declaration ends the walk unchanged, returning null.
				while (firstChild != null && firstChild.type == TokenType.COMMA)
				{
					anchor = firstChild;
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null)
					{
						return (IArgumentListNode) lastChild;
					}
					else if (firstChild.type == ElementType.LOCAL_VARIABLE_DECLARATION)
						anchor = firstChild;
					else
					{
						return (IArgumentListNode) lastChild;
					}
					firstChild = GetNextFilteredChild(anchor);
				}
				firstChild = GetNextFilteredChild(anchor);
				// As is required here. When the children run out, an empty error element is
				// appended in its place and becomes both the anchor and the provisional result.
				if (firstChild == null)
				{
					lastChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty));
				}
				else if (firstChild.type == TokenType.AS_KEYWORD)
				{
					if (param != null)
						anchor = firstChild;
					else
					{
						// The successor is fetched before DeleteChild so the walk can continue
						// from the node that followed the removed one; the same order is used at
						// every deletion below.
						anchor = GetNextFilteredChild(firstChild);
						ModificationUtil.DeleteChild(firstChild);
					}
				}
				else
				{
					return (IArgumentListNode) lastChild;
				}
				firstChild = GetNextFilteredChild(anchor);
				// New is optional: this block is entered only when the next child is New, which is
				// then kept or, for a null param, removed.
				if (firstChild != null && firstChild.type == TokenType.NEW_KEYWORD)
				{
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null)
					{
						lastChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty));
					}
					else if (firstChild.type == TokenType.NEW_KEYWORD)
					{
						if (param != null)
							anchor = firstChild;
						else
						{
							anchor = GetNextFilteredChild(firstChild);
							ModificationUtil.DeleteChild(firstChild);
						}
					}
					else
					{
						return (IArgumentListNode) lastChild;
					}
				}
				// The type usage is required after As or New; either of the two type-usage kinds
				// is accepted.
				firstChild = GetNextFilteredChild(anchor);
				if (firstChild == null)
				{
					lastChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty));
				}
				else if (firstChild.type == ElementType.USER_TYPE_USAGE || firstChild.type == ElementType.PREDEFINED_TYPE_USAGE)
				{
					if (param != null)
						anchor = firstChild;
					else
					{
						anchor = GetNextFilteredChild(firstChild);
						ModificationUtil.DeleteChild(firstChild);
					}
				}
				else
				{
					return (IArgumentListNode) lastChild;
				}
				// The target slot. If no children remain, param is appended, or null is returned
				// when clearing. An existing ARGUMENT_LIST is replaced by param or deleted. Any
				// other child gets param inserted before it.
				firstChild = GetNextFilteredChild(anchor);
				if (firstChild == null)
				{
					if (param == null)
						return null;
					else
						lastChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
				}
				else if (firstChild.type == ElementType.ARGUMENT_LIST)
				{
					if (param != null)
						lastChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
					else
					{
						anchor = GetNextFilteredChild(firstChild);
						ModificationUtil.DeleteChild(firstChild);
					}
				}
				else
				{
					// When the slot is empty and nothing is being set, the method returns null at
					// once without visiting the = part.
					if (param == null)
						return null;
					else
					{
						// anchor moves to the existing child, not the inserted one. In the "b As
						// Integer = 1" example anchor becomes =, the next child is the literal
						// rather than =, and so the = block below is skipped.
						lastChild = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
						anchor = firstChild;
					}
				}
				firstChild = GetNextFilteredChild(anchor);
				// The optional = part after the slot is only walked over, or removed when param is
				// null. Its expression must be one of the CHILD_ROLE_0 types.
				if (firstChild != null && firstChild.type == TokenType.EQ)
				{
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null)
					{
						lastChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty));
					}
					else if (firstChild.type == TokenType.EQ)
					{
						if (param != null)
							anchor = firstChild;
						else
						{
							anchor = GetNextFilteredChild(firstChild);
							ModificationUtil.DeleteChild(firstChild);
						}
					}
					else
					{
						return (IArgumentListNode) lastChild;
					}
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null)
					{
						lastChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty));
					}
					else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.ARRAY_ELEMENT_INITIALIZER || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
					{
						if (param != null)
							anchor = firstChild;
						else
						{
							anchor = GetNextFilteredChild(firstChild);
							ModificationUtil.DeleteChild(firstChild);
						}
					}
					else
					{
						return (IArgumentListNode) lastChild;
					}
				}
				// Returns lastChild as set by the last insertion or replacement on the walk.
				return (IArgumentListNode) lastChild;
			}
		}

		/// <summary>
		/// Puts param into the initializer slot after =, or removes it when param is null. Here the
		/// whole As part (As, optional New, type, optional argument list) is optional and is
		/// entered only when As follows the declarations, while = is required. Example: for "x As
		/// New Foo()" the walk passes As, New, Foo and the argument list. Finding no child where =
		/// belongs, it appends an empty error element, then appends param after it and returns
		/// param's node.
		/// </summary>
		public virtual IVariableInitializerNode SetInitializer(IVariableInitializerNode param)
		{
			using (WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor = null;
				TreeElement firstChild;
				firstChild = GetNextFilteredChild(anchor);
				ITreeNode lastChild = null;
				firstChild = GetNextFilteredChild(anchor);
				// Same list-head check as SetArgumentList: without a leading declaration nothing
				// changes and null is returned.
				if (firstChild == null)
				{
					return (IVariableInitializerNode) lastChild;
				}
				else if (firstChild.type == ElementType.LOCAL_VARIABLE_DECLARATION)
					anchor = firstChild;
				else
				{
					return (IVariableInitializerNode) lastChild;
				}
				firstChild = GetNextFilteredChild(anchor);
				// Steps over each comma-declaration pair; a dangling comma or a non-declaration
				// after a comma ends the walk, returning null.
				while (firstChild != null && firstChild.type == TokenType.COMMA)
				{
					anchor = firstChild;
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null)
					{
						return (IVariableInitializerNode) lastChild;
					}
					else if (firstChild.type == ElementType.LOCAL_VARIABLE_DECLARATION)
						anchor = firstChild;
					else
					{
						return (IVariableInitializerNode) lastChild;
					}
					firstChild = GetNextFilteredChild(anchor);
				}
				firstChild = GetNextFilteredChild(anchor);
				// Unlike SetArgumentList and SetType, the As part is optional here, so a list with
				// only declarations and = goes straight to the = check.
				if (firstChild != null && firstChild.type == TokenType.AS_KEYWORD)
				{
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null)
					{
						lastChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty));
					}
					else if (firstChild.type == TokenType.AS_KEYWORD)
					{
						if (param != null)
							anchor = firstChild;
						else
						{
							anchor = GetNextFilteredChild(firstChild);
							ModificationUtil.DeleteChild(firstChild);
						}
					}
					else
					{
						return (IVariableInitializerNode) lastChild;
					}
					firstChild = GetNextFilteredChild(anchor);
					// New inside the As part is optional and only stepped over, or removed for a
					// null param.
					if (firstChild != null && firstChild.type == TokenType.NEW_KEYWORD)
					{
						firstChild = GetNextFilteredChild(anchor);
						if (firstChild == null)
						{
							lastChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty));
						}
						else if (firstChild.type == TokenType.NEW_KEYWORD)
						{
							if (param != null)
								anchor = firstChild;
							else
							{
								anchor = GetNextFilteredChild(firstChild);
								ModificationUtil.DeleteChild(firstChild);
							}
						}
						else
						{
							return (IVariableInitializerNode) lastChild;
						}
					}
					firstChild = GetNextFilteredChild(anchor);
					// Inside the As part the type usage is required; missing at the end it is
					// replaced by an empty error element.
					if (firstChild == null)
					{
						lastChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty));
					}
					else if (firstChild.type == ElementType.USER_TYPE_USAGE || firstChild.type == ElementType.PREDEFINED_TYPE_USAGE)
					{
						if (param != null)
							anchor = firstChild;
						else
						{
							anchor = GetNextFilteredChild(firstChild);
							ModificationUtil.DeleteChild(firstChild);
						}
					}
					else
					{
						return (IVariableInitializerNode) lastChild;
					}
					firstChild = GetNextFilteredChild(anchor);
					// The argument list is optional and only stepped over, or removed for a null
					// param.
					if (firstChild != null && firstChild.type == ElementType.ARGUMENT_LIST)
					{
						firstChild = GetNextFilteredChild(anchor);
						if (firstChild == null)
						{
							lastChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty));
						}
						else if (firstChild.type == ElementType.ARGUMENT_LIST)
						{
							if (param != null)
								anchor = firstChild;
							else
							{
								anchor = GetNextFilteredChild(firstChild);
								ModificationUtil.DeleteChild(firstChild);
							}
						}
						else
						{
							return (IVariableInitializerNode) lastChild;
						}
					}
				}
				firstChild = GetNextFilteredChild(anchor);
				// = is required before the initializer. If missing at the end, it is replaced by
				// an empty error element; a different child ends the walk with the result so far.
				if (firstChild == null)
				{
					lastChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty));
				}
				else if (firstChild.type == TokenType.EQ)
				{
					if (param != null)
						anchor = firstChild;
					else
					{
						anchor = GetNextFilteredChild(firstChild);
						ModificationUtil.DeleteChild(firstChild);
					}
				}
				else
				{
					return (IVariableInitializerNode) lastChild;
				}
				// Target slot, as in SetArgumentList. If no children remain, param is appended, or
				// null is returned when clearing. An existing expression is replaced or deleted,
				// and any other child gets param inserted before it.
				firstChild = GetNextFilteredChild(anchor);
				if (firstChild == null)
				{
					if (param == null)
						return null;
					else
						lastChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
				}
				else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.ARRAY_ELEMENT_INITIALIZER || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
				{
					if (param != null)
						lastChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
					else
					{
						anchor = GetNextFilteredChild(firstChild);
						ModificationUtil.DeleteChild(firstChild);
					}
				}
				else
				{
					if (param == null)
						return null;
					else
					{
						// anchor moves to the existing child after the inserted initializer;
						// nothing is walked after this point.
						lastChild = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
						anchor = firstChild;
					}
				}
				// Returns the appended, replacing or inserted initializer, or the error element if
				// the slot was cleared after one was appended for =.
				return (IVariableInitializerNode) lastChild;
			}
		}

		/// <summary>
		/// Puts param into the type-usage slot after As or New, or removes it for a null param. As
		/// is required; New, the argument list and the = part are optional and are only walked
		/// over, or removed when param is null. Example: for "a As Integer", SetType(t) passes a
		/// and As, finds the PREDEFINED_TYPE_USAGE, replaces it with t and returns the replacing
		/// node. With no child after As, t is appended instead.
		/// </summary>
		public virtual ITypeUsageNode SetType(ITypeUsageNode param)
		{
			using (WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor = null;
				TreeElement firstChild;
				firstChild = GetNextFilteredChild(anchor);
				ITreeNode lastChild = null;
				firstChild = GetNextFilteredChild(anchor);
				// Same list-head check as the other Set methods: without a leading declaration
				// nothing changes and null is returned.
				if (firstChild == null)
				{
					return (ITypeUsageNode) lastChild;
				}
				else if (firstChild.type == ElementType.LOCAL_VARIABLE_DECLARATION)
					anchor = firstChild;
				else
				{
					return (ITypeUsageNode) lastChild;
				}
				firstChild = GetNextFilteredChild(anchor);
				// Steps over each comma-declaration pair, returning null on a dangling comma or an
				// unexpected child.
				while (firstChild != null && firstChild.type == TokenType.COMMA)
				{
					anchor = firstChild;
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null)
					{
						return (ITypeUsageNode) lastChild;
					}
					else if (firstChild.type == ElementType.LOCAL_VARIABLE_DECLARATION)
						anchor = firstChild;
					else
					{
						return (ITypeUsageNode) lastChild;
					}
					firstChild = GetNextFilteredChild(anchor);
				}
				firstChild = GetNextFilteredChild(anchor);
				// As is required before the type; it is filled with an empty error element when
				// the children end, and any other child ends the walk.
				if (firstChild == null)
				{
					lastChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty));
				}
				else if (firstChild.type == TokenType.AS_KEYWORD)
				{
					if (param != null)
						anchor = firstChild;
					else
					{
						anchor = GetNextFilteredChild(firstChild);
						ModificationUtil.DeleteChild(firstChild);
					}
				}
				else
				{
					return (ITypeUsageNode) lastChild;
				}
				firstChild = GetNextFilteredChild(anchor);
				// New is optional and only stepped over, or removed for a null param.
				if (firstChild != null && firstChild.type == TokenType.NEW_KEYWORD)
				{
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null)
					{
						lastChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty));
					}
					else if (firstChild.type == TokenType.NEW_KEYWORD)
					{
						if (param != null)
							anchor = firstChild;
						else
						{
							anchor = GetNextFilteredChild(firstChild);
							ModificationUtil.DeleteChild(firstChild);
						}
					}
					else
					{
						return (ITypeUsageNode) lastChild;
					}
				}
				firstChild = GetNextFilteredChild(anchor);
				// Target slot. If no children remain, param is appended, or null is returned when
				// clearing. An existing type usage of either kind is replaced or deleted, and any
				// other child gets param inserted before it.
				if (firstChild == null)
				{
					if (param == null)
						return null;
					else
						lastChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
				}
				else if (firstChild.type == ElementType.USER_TYPE_USAGE || firstChild.type == ElementType.PREDEFINED_TYPE_USAGE)
				{
					if (param != null)
						lastChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
					else
					{
						anchor = GetNextFilteredChild(firstChild);
						ModificationUtil.DeleteChild(firstChild);
					}
				}
				else
				{
					if (param == null)
						return null;
					else
					{
						// anchor moves to the existing child so the optional argument-list and =
						// checks continue after it.
						lastChild = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
						anchor = firstChild;
					}
				}
				firstChild = GetNextFilteredChild(anchor);
				// The optional argument list after the type is only walked over, or removed for a
				// null param.
				if (firstChild != null && firstChild.type == ElementType.ARGUMENT_LIST)
				{
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null)
					{
						lastChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty));
					}
					else if (firstChild.type == ElementType.ARGUMENT_LIST)
					{
						if (param != null)
							anchor = firstChild;
						else
						{
							anchor = GetNextFilteredChild(firstChild);
							ModificationUtil.DeleteChild(firstChild);
						}
					}
					else
					{
						return (ITypeUsageNode) lastChild;
					}
				}
				firstChild = GetNextFilteredChild(anchor);
				// The optional = part and its expression are only walked over, or removed for a
				// null param. The expression must be one of the CHILD_ROLE_0 types.
				if (firstChild != null && firstChild.type == TokenType.EQ)
				{
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null)
					{
						lastChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty));
					}
					else if (firstChild.type == TokenType.EQ)
					{
						if (param != null)
							anchor = firstChild;
						else
						{
							anchor = GetNextFilteredChild(firstChild);
							ModificationUtil.DeleteChild(firstChild);
						}
					}
					else
					{
						return (ITypeUsageNode) lastChild;
					}
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null)
					{
						lastChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty));
					}
					else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.ARRAY_ELEMENT_INITIALIZER || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
					{
						if (param != null)
							anchor = firstChild;
						else
						{
							anchor = GetNextFilteredChild(firstChild);
							ModificationUtil.DeleteChild(firstChild);
						}
					}
					else
					{
						return (ITypeUsageNode) lastChild;
					}
				}
				// Returns lastChild as set by the last insertion or replacement on the walk.
				return (ITypeUsageNode) lastChild;
			}
		}

		public override string ToString()
		{
			// Fixed text that names the node kind only and does not depend on the children.
			return "ILocalDeclarationList";
		}
	}
}
