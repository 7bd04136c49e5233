/*
 * Represents a syntax-tree node for an external function declaration, whose children follow a
 * fixed order: an optional attribute list and modifier list, the Declare keyword, an optional
 * charset modifier, the Function keyword, the identifier, the library clause, an optional alias
 * clause and parameter list, then As, an optional return attribute list and a type usage.
 * GetChildRole turns each child into a numeric role, by node type where the type is unique and by
 * position for attribute lists. The properties fetch children back by those role numbers. Each Set
 * method walks the children in the same order to find its slot, then replaces, inserts or deletes
 * there under a write lock.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	/// <summary>
	/// One object serves as both the tree-node interface and the declaration interface. The child
	/// navigation it relies on (GetNextFilteredChild, FindChildByRole, FindChildrenByRole) is
	/// inherited rather than defined here.
	/// </summary>
	internal class ExternalFunctionDeclarationStub : MethodDeclarationBase, IExternalFunctionDeclarationNode, IExternalFunctionDeclaration
	{
	  public virtual IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor) {
	    throw new System.NotImplementedException("AddParameterDeclarationAfter");
	  }

	  public virtual IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor) {
	    throw new System.NotImplementedException("AddParameterDeclarationBefore");
	  }

	  public virtual void RemoveParameterDeclaration(IParameterDeclaration param) {
	    throw new System.NotImplementedException("RemoveParameterDeclaration");
	  }


		/// <summary>
		/// Role numbers returned by GetChildRole and passed to FindChildByRole. Two attribute-list
		/// roles share one node type and are told apart only by position: 31 for the list before
		/// the modifiers and 32 for the list after As.
		/// </summary>
		public const short VB_ATTRIBUTE_LIST = 31;
		public const short MODIFIERS_LIST = 102;
		public const short DECLARE_KEYWORD = 103;
		public const short CHARSET_MODIFIER = 104;
		public const short FUNCTION_KEYWORD = 105;
		public const short VB_NAME = 37;
		public const short LIBRARY_CLAUSE = 107;
		public const short ALIAS_CLAUSE = 108;
		public const short VB_PARAMETERS_LIST = 33;
		public const short AS_KEYWORD = 110;
		public const short VB_RETURN_ATTRIBUTE_LIST = 32;
		public const short VB_TYPE_USAGE = 30;

		/// <summary>
		/// Groups the two type-usage node types, so that a predefined type and a user type in the
		/// return slot both map to VB_TYPE_USAGE with a single set lookup.
		/// </summary>
		private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(new NodeType[] { ElementType.PREDEFINED_TYPE_USAGE, ElementType.USER_TYPE_USAGE });

		/// <summary>
		/// Passes EXTERNAL_FUNCTION_DECLARATION to the base so the node reports that element type.
		/// Because the constructor is internal, instances can only be created from within this
		/// assembly.
		/// </summary>
		internal ExternalFunctionDeclarationStub() : base(ElementType.EXTERNAL_FUNCTION_DECLARATION)
		{
		}

		/// <summary>
		/// Double dispatch that routes element visitors to their declaration-level callback.
		/// </summary>
		public override void Accept(ElementVisitor visitor)
		{
			visitor.VisitExternalFunctionDeclaration(this);
		}

		/// <summary>
		/// Routes tree-node visitors to the node-level callback, which belongs to a separate
		/// visitor hierarchy from the element visitor above.
		/// </summary>
		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitExternalFunctionDeclarationNode(this);
		}

		/// <summary>
		/// Maps a child to its role number and returns 0 when no role fits. Node types that occur
		/// only once in this grammar are resolved directly by type. Attribute lists, error elements
		/// and any other type fall through to a positional walk that replays the expected child
		/// order.
		/// </summary>
		public override short GetChildRole(TreeElement child)
		{
			if (child.type == ElementType.V_B_IDENTIFIER)
				return VB_NAME;
			if (child.type == ElementType.CHARSET_MODIFIER)
				return CHARSET_MODIFIER;
			if (child.type == TokenType.AS_KEYWORD)
				return AS_KEYWORD;
			if (child.type == ElementType.ALIAS_CLAUSE)
				return ALIAS_CLAUSE;
			// Both kinds of type usage share one role (see CHILD_ROLE_0).
			if (CHILD_ROLE_0[child.type])
				return VB_TYPE_USAGE;
			if (child.type == ElementType.PARAMETER_LIST)
				return VB_PARAMETERS_LIST;
			if (child.type == TokenType.FUNCTION_KEYWORD)
				return FUNCTION_KEYWORD;
			if (child.type == TokenType.DECLARE_KEYWORD)
				return DECLARE_KEYWORD;
			if (child.type == ElementType.MODIFIER_LIST)
				return MODIFIERS_LIST;
			if (child.type == ElementType.LIBRARY_CLAUSE)
				return LIBRARY_CLAUSE;

			// The positional walk starts at the first filtered child. An optional slot is consumed
			// only when the current child has that slot's type. A required slot with the wrong
			// type ends the walk with 0. The first slot holding the child itself yields a literal
			// role number equal to the matching constant. Example: in Declare, Function, Name,
			// Lib, (params), As, Attr, Type, the trailing Attr passes every earlier slot and gets
			// 32.
			var curChild = GetNextFilteredChild(null);
			if (curChild == null)
				return 0;
			// A child whose parent is some other node gets role 0 before any walking is done.
			if (child.parent != this)
				return 0;
			// The leading attribute list gets role 31. Its position is the only thing that
			// separates it from the return attribute list after As.
			if (curChild.type == ElementType.ATTRIBUTE_LIST)
			{
				if (curChild == child) return 31;
				curChild = GetNextFilteredChild(curChild);
				if (curChild == null)
					return 0;
			}
			if (curChild.type == ElementType.MODIFIER_LIST)
			{
				if (curChild == child) return 102;
				curChild = GetNextFilteredChild(curChild);
				if (curChild == null)
					return 0;
			}
			// The Declare slot is taken whatever its type. A child sitting where Declare belongs
			// therefore gets role 103 even if it is an error element, because a real Declare
			// keyword already returned earlier by type.
			if (curChild == child) return 103;
			curChild = GetNextFilteredChild(curChild);
			if (curChild == null)
				return 0;
			if (curChild.type == ElementType.CHARSET_MODIFIER)
			{
				if (curChild == child) return 104;
				curChild = GetNextFilteredChild(curChild);
				if (curChild == null)
					return 0;
			}
			// Function, the identifier and the library clause are required. If the next child is
			// not of the expected type, the walk stops with 0.
			if (curChild.type == TokenType.FUNCTION_KEYWORD)
			{
				if (curChild == child) return 105;
				curChild = GetNextFilteredChild(curChild);
				if (curChild == null)
					return 0;
			}
			else
				return 0;
			if (curChild.type == ElementType.V_B_IDENTIFIER)
			{
				if (curChild == child) return 37;
				curChild = GetNextFilteredChild(curChild);
				if (curChild == null)
					return 0;
			}
			else
				return 0;
			if (curChild.type == ElementType.LIBRARY_CLAUSE)
			{
				if (curChild == child) return 107;
				curChild = GetNextFilteredChild(curChild);
				if (curChild == null)
					return 0;
			}
			else
				return 0;
			// The alias clause and parameter list are optional. When the type differs, the walk
			// moves on to the next slot without consuming the child.
			if (curChild.type == ElementType.ALIAS_CLAUSE)
			if (curChild.type == ElementType.ALIAS_CLAUSE)
			{
					if (curChild == child) return 108;
				curChild = GetNextFilteredChild(curChild);
					if (curChild == null)
					return 0;
			}
			else
				return 0;
			if (curChild.type == ElementType.PARAMETER_LIST)
			if (curChild.type == ElementType.PARAMETER_LIST)
			{
					if (curChild == child) return 33;
				curChild = GetNextFilteredChild(curChild);
					if (curChild == null)
					return 0;
			}
			else
				return 0;
			// The As keyword opens the return part. Without it, nothing after the parameter list
			// receives a positional role, so a trailing attribute list there gets 0.
			if (curChild.type == TokenType.AS_KEYWORD)
			{
				if (curChild.type == TokenType.AS_KEYWORD)
				{
					if (curChild == child) return 110;
					curChild = GetNextFilteredChild(curChild);
					if (curChild == null)
						return 0;
				}
				else
					return 0;
				// The return attribute list is optional between As and the type usage. If present
				// and it is the child in question, the role is 32.
				if (curChild.type == ElementType.ATTRIBUTE_LIST)
				{
					if (curChild.type == ElementType.ATTRIBUTE_LIST)
					{
						if (curChild == child) return 32;
						curChild = GetNextFilteredChild(curChild);
						if (curChild == null)
							return 0;
					}
					else
						return 0;
				}
				// The type usage is the last expected slot. A child beyond it, or a child that
				// never matched a slot, falls through to 0.
				if (curChild.type == ElementType.PREDEFINED_TYPE_USAGE || curChild.type == ElementType.USER_TYPE_USAGE)
				{
					if (curChild == child) return 30;
					curChild = GetNextFilteredChild(curChild);
					if (curChild == null)
						return 0;
				}
				else
					return 0;
			}
			return 0;
		}

		/// <summary>
		/// Each property casts the child found under its role number. The constants used here are
		/// the same numbers GetChildRole hands out.
		/// </summary>
		public IAliasClauseNode AliasClause
		{
			get { return (IAliasClauseNode) FindChildByRole(ALIAS_CLAUSE); }
		}

		public ITokenNode AsKeyword
		{
			get { return (ITokenNode) FindChildByRole(AS_KEYWORD); }
		}

		/// <summary>
		/// Returns only the leading attribute list (role 31). The list after As is exposed as
		/// ReturnAttributeList.
		/// </summary>
		public IAttributeListNode AttributeList
		{
			get { return (IAttributeListNode) FindChildByRole(VB_ATTRIBUTE_LIST); }
		}

		public ICharsetModifierNode CharsetModifier
		{
			get { return (ICharsetModifierNode) FindChildByRole(CHARSET_MODIFIER); }
		}

		public ITokenNode DeclareKeyword
		{
			get { return (ITokenNode) FindChildByRole(DECLARE_KEYWORD); }
		}

		public ITokenNode FunctionKeyword
		{
			get { return (ITokenNode) FindChildByRole(FUNCTION_KEYWORD); }
		}

		public ILibraryClauseNode LibraryClause
		{
			get { return (ILibraryClauseNode) FindChildByRole(LIBRARY_CLAUSE); }
		}

		public IModifierListNode ModifierList
		{
			get { return (IModifierListNode) FindChildByRole(MODIFIERS_LIST); }
		}

		public IVBIdentifierNode Name
		{
			get { return (IVBIdentifierNode) FindChildByRole(VB_NAME); }
		}

		public IParameterListNode ParameterList
		{
			get { return (IParameterListNode) FindChildByRole(VB_PARAMETERS_LIST); }
		}

		/// <summary>
		/// Returns the attribute list between As and the return type (role 32), which only
		/// GetChildRole's positional walk can identify.
		/// </summary>
		public IAttributeListNode ReturnAttributeList
		{
			get { return (IAttributeListNode) FindChildByRole(VB_RETURN_ATTRIBUTE_LIST); }
		}

		/// <summary>
		/// Returns either a predefined or a user type usage, since both map to VB_TYPE_USAGE.
		/// </summary>
		public ITypeUsageNode ReturnType
		{
			get { return (ITypeUsageNode) FindChildByRole(VB_TYPE_USAGE); }
		}

		public IParameterDeclaration[] ParameterDeclarations
		{
			get
			{
				var parametersList = (CompositeElement) FindChildByRole(VB_PARAMETERS_LIST);
				// Starts from the shared empty array, which is returned unchanged when the
				// declaration has no parameter-list child.
				IParameterDeclaration[] declarations = EmptyArrays.EMPTY_IParameterDeclaration;
				if (parametersList != null)
					declarations = (IParameterDeclaration[]) parametersList.FindChildrenByRole(MODIFIERS_LIST, declarations);
				return declarations;
			}
		}

		/// <summary>
		/// Sets, replaces or removes the alias clause. It walks the leading slots in grammar order,
		/// moving anchor past each child it finds. It returns null without changes if Declare,
		/// Function, the identifier or the library clause is missing. At the alias slot there are
		/// three cases. At the end of the children, param is appended after anchor. An existing
		/// alias clause is replaced by param, or deleted when param is null. Otherwise param is
		/// inserted before the next child. The new node is returned, or null after a deletion.
		/// </summary>
		public virtual IAliasClauseNode SetAliasClause(IAliasClauseNode param)
		{
			// Every edit below runs inside this lock scope, which is also disposed on each early
			// return.
			using (WriteLockCookie.Create(IsPhysical()))
			{
				// anchor is the last child confirmed to precede the target slot; null means the
				// slot is at the very start.
				TreeElement anchor = null;
				TreeElement curChild = GetNextFilteredChild(anchor);
				// current stays null until an edit happens, so every early return before the
				// target slot yields null.
				TreeElement current = null;
				curChild = GetNextFilteredChild(anchor);
				// Optional slot: the child becomes the anchor only when it has the slot's type;
				// otherwise the walk continues from the same anchor.
				if (curChild != null && curChild.type == ElementType.ATTRIBUTE_LIST)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (IAliasClauseNode) current;
					if (curChild.type == ElementType.ATTRIBUTE_LIST)
					{
						anchor = curChild;
					}
					else
						return (IAliasClauseNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.MODIFIER_LIST)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (IAliasClauseNode) current;
					if (curChild.type == ElementType.MODIFIER_LIST)
					{
						anchor = curChild;
					}
					else
						return (IAliasClauseNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (IAliasClauseNode) current;
				// Required slot: a missing child or a different type ends the method with null and
				// leaves the tree unchanged.
				if (curChild.type == TokenType.DECLARE_KEYWORD)
				{
					anchor = curChild;
				}
				else
					return (IAliasClauseNode) current;
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.CHARSET_MODIFIER)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (IAliasClauseNode) current;
					if (curChild.type == ElementType.CHARSET_MODIFIER)
					{
						anchor = curChild;
					}
					else
						return (IAliasClauseNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (IAliasClauseNode) current;
				if (curChild.type == TokenType.FUNCTION_KEYWORD)
				{
					anchor = curChild;
				}
				else
					return (IAliasClauseNode) current;
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (IAliasClauseNode) current;
				if (curChild.type == ElementType.V_B_IDENTIFIER)
				{
					anchor = curChild;
				}
				else
					return (IAliasClauseNode) current;
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (IAliasClauseNode) current;
				if (curChild.type == ElementType.LIBRARY_CLAUSE)
				{
					anchor = curChild;
				}
				else
					return (IAliasClauseNode) current;
				// The alias slot is reached with anchor on the library clause. Next come the three
				// cases: end of children, an existing alias clause, or some later child.
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
				{
					if (param == null)
						return null;
					current = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
				}
				else if (curChild.type == ElementType.ALIAS_CLAUSE)
				{
					if (param != null)
					{
						current = anchor = (TreeElement) ModificationUtil.ReplaceChild(curChild, param);
					}
					else
					{
						anchor = GetNextFilteredChild(curChild);
						// Removal leaves current null, so clearing the alias returns null.
						ModificationUtil.DeleteChild(curChild);
					}
				}
				else
				{
					if (param == null)
						return null;
					// Example: for Declare, Function, Name, Lib, (params) and a new alias, the
					// walk stops at Lib. The next child is the parameter list, so the alias is
					// inserted before it, giving Lib, Alias, (params).
					current = (TreeElement) ModificationUtil.AddChildBefore(curChild, param);
					anchor = curChild;
				}
				return (IAliasClauseNode) current;
			}
		}

		/// <summary>
		/// The attribute list is the first slot, so no walk is needed. With no children, param
		/// becomes the only child (AddChildAfter with a null anchor). A leading attribute list is
		/// replaced or deleted. Otherwise param goes before the current first child.
		/// </summary>
		public virtual IAttributeListNode SetAttributeList(IAttributeListNode param)
		{
			using (WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor = null;
				TreeElement curChild = GetNextFilteredChild(anchor);
				TreeElement current = null;
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
				{
					if (param == null)
						return null;
					current = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
				}
				else if (curChild.type == ElementType.ATTRIBUTE_LIST)
				{
					if (param != null)
					{
						current = anchor = (TreeElement) ModificationUtil.ReplaceChild(curChild, param);
					}
					else
					{
						anchor = GetNextFilteredChild(curChild);
						ModificationUtil.DeleteChild(curChild);
					}
				}
				else
				{
					if (param == null)
						return null;
					// Inserting before the first child keeps the leading attribute list ahead of
					// the modifiers and Declare, which is the position GetChildRole expects for
					// role 31.
					current = (TreeElement) ModificationUtil.AddChildBefore(curChild, param);
					anchor = curChild;
				}
				return (IAttributeListNode) current;
			}
		}

		/// <summary>
		/// Walks the optional attribute and modifier lists and the required Declare keyword, then
		/// edits the slot right after Declare. Example: for Declare, Function, Name, Lib with a new
		/// charset modifier, the child after Declare is Function, so the modifier is inserted
		/// before it. Passing null when no charset modifier exists returns null and leaves the tree
		/// unchanged.
		/// </summary>
		public virtual ICharsetModifierNode SetCharsetModifier(ICharsetModifierNode param)
		{
			using (WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor = null;
				TreeElement curChild = GetNextFilteredChild(anchor);
				TreeElement current = null;
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.ATTRIBUTE_LIST)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (ICharsetModifierNode) current;
					if (curChild.type == ElementType.ATTRIBUTE_LIST)
					{
						anchor = curChild;
					}
					else
						return (ICharsetModifierNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.MODIFIER_LIST)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (ICharsetModifierNode) current;
					if (curChild.type == ElementType.MODIFIER_LIST)
					{
						anchor = curChild;
					}
					else
						return (ICharsetModifierNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (ICharsetModifierNode) current;
				// Without a Declare keyword at this position the method gives up and returns null.
				if (curChild.type == TokenType.DECLARE_KEYWORD)
				{
					anchor = curChild;
				}
				else
					return (ICharsetModifierNode) current;
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
				{
					if (param == null)
						return null;
					current = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
				}
				else if (curChild.type == ElementType.CHARSET_MODIFIER)
				{
					if (param != null)
					{
						current = anchor = (TreeElement) ModificationUtil.ReplaceChild(curChild, param);
					}
					else
					{
						anchor = GetNextFilteredChild(curChild);
						ModificationUtil.DeleteChild(curChild);
					}
				}
				else
				{
					if (param == null)
						return null;
					current = (TreeElement) ModificationUtil.AddChildBefore(curChild, param);
					anchor = curChild;
				}
				return (ICharsetModifierNode) current;
			}
		}

		/// <summary>
		/// Walks past the optional attribute list, modifier list and charset modifier and the
		/// required Declare, Function and identifier, then edits the slot right after the
		/// identifier. A null param removes an existing library clause and returns null.
		/// </summary>
		public virtual ILibraryClauseNode SetLibraryClause(ILibraryClauseNode param)
		{
			using (WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor = null;
				TreeElement curChild = GetNextFilteredChild(anchor);
				TreeElement current = null;
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.ATTRIBUTE_LIST)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (ILibraryClauseNode) current;
					if (curChild.type == ElementType.ATTRIBUTE_LIST)
					{
						anchor = curChild;
					}
					else
						return (ILibraryClauseNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.MODIFIER_LIST)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (ILibraryClauseNode) current;
					if (curChild.type == ElementType.MODIFIER_LIST)
					{
						anchor = curChild;
					}
					else
						return (ILibraryClauseNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (ILibraryClauseNode) current;
				if (curChild.type == TokenType.DECLARE_KEYWORD)
				{
					anchor = curChild;
				}
				else
					return (ILibraryClauseNode) current;
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.CHARSET_MODIFIER)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (ILibraryClauseNode) current;
					if (curChild.type == ElementType.CHARSET_MODIFIER)
					{
						anchor = curChild;
					}
					else
						return (ILibraryClauseNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (ILibraryClauseNode) current;
				if (curChild.type == TokenType.FUNCTION_KEYWORD)
				{
					anchor = curChild;
				}
				else
					return (ILibraryClauseNode) current;
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (ILibraryClauseNode) current;
				if (curChild.type == ElementType.V_B_IDENTIFIER)
				{
					anchor = curChild;
				}
				else
					return (ILibraryClauseNode) current;
				// anchor is now the identifier, so an appended or inserted library clause lands
				// directly after the name, where GetChildRole expects it.
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
				{
					if (param == null)
						return null;
					current = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
				}
				else if (curChild.type == ElementType.LIBRARY_CLAUSE)
				{
					if (param != null)
					{
						current = anchor = (TreeElement) ModificationUtil.ReplaceChild(curChild, param);
					}
					else
					{
						anchor = GetNextFilteredChild(curChild);
						ModificationUtil.DeleteChild(curChild);
					}
				}
				else
				{
					if (param == null)
						return null;
					current = (TreeElement) ModificationUtil.AddChildBefore(curChild, param);
					anchor = curChild;
				}
				return (ILibraryClauseNode) current;
			}
		}

		/// <summary>
		/// Only the optional leading attribute list comes before this slot, so the walk is a single
		/// step. With an attribute list present, param is placed or replaced right after it;
		/// otherwise it goes at the front.
		/// </summary>
		public virtual IModifierListNode SetModifierList(IModifierListNode param)
		{
			using (WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor = null;
				TreeElement curChild = GetNextFilteredChild(anchor);
				TreeElement current = null;
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.ATTRIBUTE_LIST)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (IModifierListNode) current;
					if (curChild.type == ElementType.ATTRIBUTE_LIST)
					{
						anchor = curChild;
					}
					else
						return (IModifierListNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
				{
					if (param == null)
						return null;
					current = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
				}
				else if (curChild.type == ElementType.MODIFIER_LIST)
				{
					if (param != null)
					{
						current = anchor = (TreeElement) ModificationUtil.ReplaceChild(curChild, param);
					}
					else
					{
						anchor = GetNextFilteredChild(curChild);
						ModificationUtil.DeleteChild(curChild);
					}
				}
				else
				{
					if (param == null)
						return null;
					current = (TreeElement) ModificationUtil.AddChildBefore(curChild, param);
					anchor = curChild;
				}
				return (IModifierListNode) current;
			}
		}

		/// <summary>
		/// Edits the identifier slot after the Function keyword, skipping the optional charset
		/// modifier between Declare and Function when present. Example: for Declare, charset
		/// modifier, Function, OldName, Lib with a new identifier, anchor reaches Function and
		/// OldName is replaced; the new node is returned.
		/// </summary>
		public virtual IVBIdentifierNode SetName(IVBIdentifierNode param)
		{
			using (WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor = null;
				TreeElement curChild = GetNextFilteredChild(anchor);
				TreeElement current = null;
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.ATTRIBUTE_LIST)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (IVBIdentifierNode) current;
					if (curChild.type == ElementType.ATTRIBUTE_LIST)
					{
						anchor = curChild;
					}
					else
						return (IVBIdentifierNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.MODIFIER_LIST)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (IVBIdentifierNode) current;
					if (curChild.type == ElementType.MODIFIER_LIST)
					{
						anchor = curChild;
					}
					else
						return (IVBIdentifierNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (IVBIdentifierNode) current;
				if (curChild.type == TokenType.DECLARE_KEYWORD)
				{
					anchor = curChild;
				}
				else
					return (IVBIdentifierNode) current;
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.CHARSET_MODIFIER)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (IVBIdentifierNode) current;
					if (curChild.type == ElementType.CHARSET_MODIFIER)
					{
						anchor = curChild;
					}
					else
						return (IVBIdentifierNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (IVBIdentifierNode) current;
				if (curChild.type == TokenType.FUNCTION_KEYWORD)
				{
					anchor = curChild;
				}
				else
					return (IVBIdentifierNode) current;
				// If the children end right after Function, the identifier is appended as the last
				// child.
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
				{
					if (param == null)
						return null;
					current = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
				}
				else if (curChild.type == ElementType.V_B_IDENTIFIER)
				{
					if (param != null)
					{
						current = anchor = (TreeElement) ModificationUtil.ReplaceChild(curChild, param);
					}
					else
					{
						anchor = GetNextFilteredChild(curChild);
						ModificationUtil.DeleteChild(curChild);
					}
				}
				else
				{
					if (param == null)
						return null;
					current = (TreeElement) ModificationUtil.AddChildBefore(curChild, param);
					anchor = curChild;
				}
				return (IVBIdentifierNode) current;
			}
		}

		/// <summary>
		/// Walks through the required library clause and the optional alias clause, then edits the
		/// parameter-list slot. If nothing follows the library or alias clause, param is appended
		/// at the end.
		/// </summary>
		public virtual IParameterListNode SetParameterList(IParameterListNode param)
		{
			using (WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor = null;
				TreeElement curChild = GetNextFilteredChild(anchor);
				TreeElement current = null;
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.ATTRIBUTE_LIST)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (IParameterListNode) current;
					if (curChild.type == ElementType.ATTRIBUTE_LIST)
					{
						anchor = curChild;
					}
					else
						return (IParameterListNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.MODIFIER_LIST)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (IParameterListNode) current;
					if (curChild.type == ElementType.MODIFIER_LIST)
					{
						anchor = curChild;
					}
					else
						return (IParameterListNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (IParameterListNode) current;
				if (curChild.type == TokenType.DECLARE_KEYWORD)
				{
					anchor = curChild;
				}
				else
					return (IParameterListNode) current;
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.CHARSET_MODIFIER)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (IParameterListNode) current;
					if (curChild.type == ElementType.CHARSET_MODIFIER)
					{
						anchor = curChild;
					}
					else
						return (IParameterListNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (IParameterListNode) current;
				if (curChild.type == TokenType.FUNCTION_KEYWORD)
				{
					anchor = curChild;
				}
				else
					return (IParameterListNode) current;
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (IParameterListNode) current;
				if (curChild.type == ElementType.V_B_IDENTIFIER)
				{
					anchor = curChild;
				}
				else
					return (IParameterListNode) current;
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (IParameterListNode) current;
				if (curChild.type == ElementType.LIBRARY_CLAUSE)
				{
					anchor = curChild;
				}
				else
					return (IParameterListNode) current;
				// The alias clause is optional here, matching GetChildRole. Its absence leaves
				// anchor on the library clause.
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.ALIAS_CLAUSE)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (IParameterListNode) current;
					if (curChild.type == ElementType.ALIAS_CLAUSE)
					{
						anchor = curChild;
					}
					else
						return (IParameterListNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
				{
					if (param == null)
						return null;
					current = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
				}
				else if (curChild.type == ElementType.PARAMETER_LIST)
				{
					if (param != null)
					{
						current = anchor = (TreeElement) ModificationUtil.ReplaceChild(curChild, param);
					}
					else
					{
						anchor = GetNextFilteredChild(curChild);
						ModificationUtil.DeleteChild(curChild);
					}
				}
				else
				{
					if (param == null)
						return null;
					// Example: for Declare, Function, Name, Lib, As, Type with a new parameter
					// list, the next child after Lib is As, so the list is inserted before it.
					current = (TreeElement) ModificationUtil.AddChildBefore(curChild, param);
					anchor = curChild;
				}
				return (IParameterListNode) current;
			}
		}

		/// <summary>
		/// Walks to the return part past the optional alias clause and parameter list, then handles
		/// three slots in turn: As keyword, return attribute list and type usage. Only the middle
		/// slot receives param. The As and type-usage slots are either kept, filled with an empty
		/// error element when the children run out, or deleted when param is null.
		/// </summary>
		public virtual IAttributeListNode SetReturnAttributeList(IAttributeListNode param)
		{
			using (WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor = null;
				TreeElement curChild = GetNextFilteredChild(anchor);
				TreeElement current = null;
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.ATTRIBUTE_LIST)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (IAttributeListNode) current;
					if (curChild.type == ElementType.ATTRIBUTE_LIST)
					{
						anchor = curChild;
					}
					else
						return (IAttributeListNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.MODIFIER_LIST)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (IAttributeListNode) current;
					if (curChild.type == ElementType.MODIFIER_LIST)
					{
						anchor = curChild;
					}
					else
						return (IAttributeListNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (IAttributeListNode) current;
				if (curChild.type == TokenType.DECLARE_KEYWORD)
				{
					anchor = curChild;
				}
				else
					return (IAttributeListNode) current;
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.CHARSET_MODIFIER)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (IAttributeListNode) current;
					if (curChild.type == ElementType.CHARSET_MODIFIER)
					{
						anchor = curChild;
					}
					else
						return (IAttributeListNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (IAttributeListNode) current;
				if (curChild.type == TokenType.FUNCTION_KEYWORD)
				{
					anchor = curChild;
				}
				else
					return (IAttributeListNode) current;
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (IAttributeListNode) current;
				if (curChild.type == ElementType.V_B_IDENTIFIER)
				{
					anchor = curChild;
				}
				else
					return (IAttributeListNode) current;
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (IAttributeListNode) current;
				if (curChild.type == ElementType.LIBRARY_CLAUSE)
				{
					anchor = curChild;
				}
				else
					return (IAttributeListNode) current;
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.ALIAS_CLAUSE)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (IAttributeListNode) current;
					if (curChild.type == ElementType.ALIAS_CLAUSE)
					{
						anchor = curChild;
					}
					else
						return (IAttributeListNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.PARAMETER_LIST)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (IAttributeListNode) current;
					if (curChild.type == ElementType.PARAMETER_LIST)
					{
						anchor = curChild;
					}
					else
						return (IAttributeListNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				// When the children end after the parameter list, an empty error element is
				// appended in the As slot and becomes both anchor and current.
				if (curChild == null)
					current = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(String.Empty));
				else if (curChild.type == TokenType.AS_KEYWORD)
				{
					if (param != null)
					{
						anchor = curChild;
					}
					else
					{
						anchor = GetNextFilteredChild(curChild);
						ModificationUtil.DeleteChild(curChild);
					}
				}
				else
					return (IAttributeListNode) current;
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
				{
					if (param == null)
						return null;
					current = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
				}
				else if (curChild.type == ElementType.ATTRIBUTE_LIST)
				{
					if (param != null)
					{
						current = anchor = (TreeElement) ModificationUtil.ReplaceChild(curChild, param);
					}
					else
					{
						anchor = GetNextFilteredChild(curChild);
						ModificationUtil.DeleteChild(curChild);
					}
				}
				else
				{
					if (param == null)
						return null;
					current = (TreeElement) ModificationUtil.AddChildBefore(curChild, param);
					anchor = curChild;
				}
				// A type usage is expected after the attribute list. If the children end here, an
				// empty error element is appended as a placeholder. An existing type usage is kept
				// when param is non-null and deleted when it is null.
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(String.Empty));
				else if (curChild.type == ElementType.USER_TYPE_USAGE || curChild.type == ElementType.PREDEFINED_TYPE_USAGE)
				{
					if (param != null)
					{
						anchor = curChild;
					}
					else
					{
						anchor = GetNextFilteredChild(curChild);
						ModificationUtil.DeleteChild(curChild);
					}
				}
				else
					return (IAttributeListNode) current;
				return (IAttributeListNode) current;
			}
		}

		/// <summary>
		/// Walks to the return part like SetReturnAttributeList, passes the As keyword and the
		/// optional return attribute list, then edits the type-usage slot. Example: for children
		/// ending in (params), As, T with a new T2, anchor becomes As. No attribute list follows,
		/// so T is replaced by T2, which is returned.
		/// </summary>
		public virtual ITypeUsageNode SetReturnType(ITypeUsageNode param)
		{
			using (WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor = null;
				TreeElement curChild = GetNextFilteredChild(anchor);
				TreeElement current = null;
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.ATTRIBUTE_LIST)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (ITypeUsageNode) current;
					if (curChild.type == ElementType.ATTRIBUTE_LIST)
					{
						anchor = curChild;
					}
					else
						return (ITypeUsageNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.MODIFIER_LIST)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (ITypeUsageNode) current;
					if (curChild.type == ElementType.MODIFIER_LIST)
					{
						anchor = curChild;
					}
					else
						return (ITypeUsageNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (ITypeUsageNode) current;
				if (curChild.type == TokenType.DECLARE_KEYWORD)
				{
					anchor = curChild;
				}
				else
					return (ITypeUsageNode) current;
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.CHARSET_MODIFIER)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (ITypeUsageNode) current;
					if (curChild.type == ElementType.CHARSET_MODIFIER)
					{
						anchor = curChild;
					}
					else
						return (ITypeUsageNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (ITypeUsageNode) current;
				if (curChild.type == TokenType.FUNCTION_KEYWORD)
				{
					anchor = curChild;
				}
				else
					return (ITypeUsageNode) current;
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (ITypeUsageNode) current;
				if (curChild.type == ElementType.V_B_IDENTIFIER)
				{
					anchor = curChild;
				}
				else
					return (ITypeUsageNode) current;
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					return (ITypeUsageNode) current;
				if (curChild.type == ElementType.LIBRARY_CLAUSE)
				{
					anchor = curChild;
				}
				else
					return (ITypeUsageNode) current;
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.ALIAS_CLAUSE)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (ITypeUsageNode) current;
					if (curChild.type == ElementType.ALIAS_CLAUSE)
					{
						anchor = curChild;
					}
					else
						return (ITypeUsageNode) current;
				}
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.PARAMETER_LIST)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						return (ITypeUsageNode) current;
					if (curChild.type == ElementType.PARAMETER_LIST)
					{
						anchor = curChild;
					}
					else
						return (ITypeUsageNode) current;
				}
				// A missing As at the end of the children is filled with an empty error element.
				// With param null, an existing As is deleted and anchor moves to the child after
				// it.
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
					current = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(String.Empty));
				else if (curChild.type == TokenType.AS_KEYWORD)
				{
					if (param != null)
					{
						anchor = curChild;
					}
					else
					{
						anchor = GetNextFilteredChild(curChild);
						ModificationUtil.DeleteChild(curChild);
					}
				}
				else
					return (ITypeUsageNode) current;
				// The optional return attribute list is kept as the anchor when param is non-null
				// and deleted when param is null.
				curChild = GetNextFilteredChild(anchor);
				if (curChild != null && curChild.type == ElementType.ATTRIBUTE_LIST)
				{
					curChild = GetNextFilteredChild(anchor);
					if (curChild == null)
						current = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(String.Empty));
					else if (curChild.type == ElementType.ATTRIBUTE_LIST)
					{
						if (param != null)
						{
							anchor = curChild;
						}
						else
						{
							anchor = GetNextFilteredChild(curChild);
							ModificationUtil.DeleteChild(curChild);
						}
					}
					else
						return (ITypeUsageNode) current;
				}
				// This is the target slot. Both type-usage kinds count as an existing return type
				// to replace or delete.
				curChild = GetNextFilteredChild(anchor);
				if (curChild == null)
				{
					if (param == null)
						return null;
					current = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
				}
				else if (curChild.type == ElementType.USER_TYPE_USAGE || curChild.type == ElementType.PREDEFINED_TYPE_USAGE)
				{
					if (param != null)
					{
						current = anchor = (TreeElement) ModificationUtil.ReplaceChild(curChild, param);
					}
					else
					{
						anchor = GetNextFilteredChild(curChild);
						ModificationUtil.DeleteChild(curChild);
					}
				}
				else
				{
					if (param == null)
						return null;
					// When the next child is not a type usage, param is inserted before it, so the
					// return type still lands directly after As or the return attribute list.
					current = (TreeElement) ModificationUtil.AddChildBefore(curChild, param);
					anchor = curChild;
				}
				return (ITypeUsageNode) current;
			}
		}

		/// <summary>
		/// Returns the interface name rather than the declaration's source text, so string
		/// conversions show only the node kind.
		/// </summary>
		public override string ToString()
		{
			return "IExternalFunctionDeclaration";
		}
	}
}
