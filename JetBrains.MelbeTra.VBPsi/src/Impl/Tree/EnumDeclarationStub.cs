/*
 * Backs a VB enum declaration tree node. GetChildRole tags each child with a role key based on its
 * element or token type, and the typed accessors find children by those keys. The Set methods edit
 * the leading children in a fixed order (attributes, modifiers, Enum keyword, name): each skips
 * the earlier slots, then replaces, deletes or inserts the one it owns, all under a write lock.
 * Accept routes each visitor kind to its enum-specific method.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	internal abstract class EnumDeclarationStub : TypeMemberOwnerDeclarationBase, IEnumDeclarationNode, IEnumDeclaration
	{
	  public virtual IEnumMemberDeclaration AddEnumMemberDeclarationAfter(IEnumMemberDeclaration param, IEnumMemberDeclaration anchor) {
	    throw new System.NotImplementedException("AddEnumMemberDeclarationAfter");
	  }

	  public virtual IEnumMemberDeclaration AddEnumMemberDeclarationBefore(IEnumMemberDeclaration param, IEnumMemberDeclaration anchor) {
	    throw new System.NotImplementedException("AddEnumMemberDeclarationBefore");
	  }

	  public virtual void RemoveEnumMemberDeclaration(IEnumMemberDeclaration param) {
	    throw new System.NotImplementedException("RemoveEnumMemberDeclaration");
	  }


	  public virtual IEnumMemberDeclarationNode AddEnumMemberDeclarationsNodeAfter(IEnumMemberDeclarationNode param, IEnumMemberDeclarationNode anchor) {
	    throw new System.NotImplementedException("AddEnumMemberDeclarationsNodeAfter");
	  }

	  public virtual IEnumMemberDeclarationNode AddEnumMemberDeclarationsNodeBefore(IEnumMemberDeclarationNode param, IEnumMemberDeclarationNode anchor) {
	    throw new System.NotImplementedException("AddEnumMemberDeclarationsNodeBefore");
	  }

	  public virtual void RemoveEnumMemberDeclarationsNode(IEnumMemberDeclarationNode param) {
	    throw new System.NotImplementedException("RemoveEnumMemberDeclarationsNode");
	  }


		/// <summary>
		/// Role keys returned by GetChildRole and passed to FindChildByRole and FindChildrenByRole.
		/// TYPE_NAME is shared by several integral keyword tokens.
		/// </summary>
		public const short VB_ATTRIBUTE_LIST = 31;
		public const short MODIFIERS_LIST = 102;
		public const short ENUM_KEYWORD = 103;
		public const short VB_NAME = 37;
		public const short AS_KEYWORD = 105;
		public const short TYPE_NAME = 106;
		public const short LINE_TERMINATOR = 114;
		public const short MEMBER_DECLARATION = 115;
		public const short VB_END_DECLARATION = 40;
		
		public EnumDeclarationStub() : base(ElementType.ENUM_DECLARATION)
		{
		}
		
		/// <summary>
		/// Each Accept overload dispatches to the enum-specific visit method of its visitor kind.
		/// </summary>
		public override void Accept(ElementVisitor visitor) 
		{
			visitor.VisitEnumDeclaration(this);
		}
		
		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitEnumDeclarationNode(this);
		}
		
		/// <summary>
		/// Tests the child's type against each known element and token type in turn. The eight
		/// keyword tokens ULNG, SHORT, USHORT, INTEGER, BYTE, SBYTE, LONG and UINT all give
		/// TYPE_NAME. Any unlisted type gives 0, which matches none of the named roles.
		/// </summary>
		public override short GetChildRole(TreeElement child)
		{
			if (child.type == ElementType.ENUM_MEMBER_DECLARATION)
			{
				return MEMBER_DECLARATION;
			}
			
			if (child.type == ElementType.V_B_IDENTIFIER)
			{
				return VB_NAME;
			}
			
			if (child.type == TokenType.ULNG_KEYWORD)
			{
				return TYPE_NAME;
			}
			
			if (child.type == TokenType.END_ENUM)
			{
				return VB_END_DECLARATION;
			}
			
			if (child.type == TokenType.SHORT_KEYWORD)
			{
				return TYPE_NAME;
			}
			
			if (child.type == TokenType.USHORT_KEYWORD)
			{
				return TYPE_NAME;
			}
			
			if (child.type == TokenType.ENUM_KEYWORD)
			{
				return ENUM_KEYWORD;
			}
			
			if (child.type == TokenType.INTEGER_KEYWORD)
			{
				return TYPE_NAME;
			}
			
			if (child.type == TokenType.BYTE_KEYWORD)
			{
				return TYPE_NAME;
			}
			
			if (child.type == TokenType.AS_KEYWORD)
			{
				return AS_KEYWORD;
			}
			
			if (child.type == ElementType.ATTRIBUTE_LIST)
			{
				return VB_ATTRIBUTE_LIST;
			}
			
			if (child.type == TokenType.SBYTE_KEYWORD)
			{
				return TYPE_NAME;
			}
			
			if (child.type == ElementType.MODIFIER_LIST)
			{
				return MODIFIERS_LIST;
			}
			
			if (child.type == TokenType.LONG_KEYWORD)
			{
				return TYPE_NAME;
			}
			
			if (child.type == TokenType.UINT_KEYWORD)
			{
				return TYPE_NAME;
			}
			
			if (child.type == TokenType.LINE_TERMINATOR)
			{
				return LINE_TERMINATOR;
			}
			
			return 0;
		}
		
		public ITokenNode AsKeyword{
			get
			{
				return (ITokenNode) FindChildByRole(AS_KEYWORD);
			}
		}
		
		public IAttributeListNode AttributeList{
			get
			{
				return (IAttributeListNode) FindChildByRole(VB_ATTRIBUTE_LIST);
			}
		}
		
		/// <summary>
		/// Returns the first child tagged TYPE_NAME, whichever integral keyword it is. The result
		/// is cast to ITokenNode because each such child is a keyword token.
		/// </summary>
		public ITokenNode BaseTypeName{
			get
			{
				return (ITokenNode) FindChildByRole(TYPE_NAME);
			}
		}
		
		public ITokenNode EndEnum{
			get
			{
				return (ITokenNode) FindChildByRole(VB_END_DECLARATION);
			}
		}
		
		public ITokenNode EnumKeyword{
			get
			{
				return (ITokenNode) FindChildByRole(ENUM_KEYWORD);
			}
		}
		
		/// <summary>
		/// This property and EnumMemberDeclarationsNode collect the same MEMBER_DECLARATION
		/// children, typed either as declarations or as nodes. The empty array passed in is the
		/// result when there are none.
		/// </summary>
		public IEnumMemberDeclaration[] EnumMemberDeclarations{
			get
			{
				return (IEnumMemberDeclaration[]) FindChildrenByRole(MEMBER_DECLARATION, EmptyArrays.EMPTY_IEnumMemberDeclaration);
			}
		}
		
		public IEnumMemberDeclarationNode[] EnumMemberDeclarationsNode{
			get
			{
				return (IEnumMemberDeclarationNode[]) FindChildrenByRole(MEMBER_DECLARATION, EmptyArrays.EMPTY_IEnumMemberDeclarationNode);
			}
		}
		
		public IModifierListNode ModifierList{
			get
			{
				return (IModifierListNode)FindChildByRole(MODIFIERS_LIST);
			}
		}
		
		public IVBIdentifierNode Name{
			get
			{
				return (IVBIdentifierNode)FindChildByRole(VB_NAME);
			}
		}
		
		/// <summary>
		/// Collects all children tagged LINE_TERMINATOR, or the shared empty array if there are
		/// none.
		/// </summary>
		public ITokenNode[] lineTerminator{
			get
			{
				return (ITokenNode[]) FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode);
			}
		}
		
		/// <summary>
		/// Owns the first slot, because a null anchor makes the scan start at the first filtered
		/// child. If there is no child, param is appended, or null is returned. An existing
		/// attribute list is replaced, or deleted when param is null. Before any other first child,
		/// param is inserted. Returns the added node, or null when nothing was added.
		/// </summary>
		public virtual IAttributeListNode SetAttributeList(IAttributeListNode param)
		{
			// The write lock is created from whether this node is physical and is held until the
			// edit finishes.
			using(WriteLockCookie.Create(this.IsPhysical()))
			{
				TreeElement anchor = null;
				TreeElement oldElement = GetNextFilteredChild(anchor);
				TreeElement newElement = null;
				oldElement = GetNextFilteredChild(anchor);
				if (oldElement == null)
				{
					if (param == null)
					{
						return null;
					}
					
					newElement = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
				}
				else
				{
					if (oldElement.type == ElementType.ATTRIBUTE_LIST)
					{
						if (param != null)
						{
							newElement = anchor = (TreeElement) ModificationUtil.ReplaceChild(oldElement, param);
						}
						else
						{
							anchor = GetNextFilteredChild(oldElement);
							ModificationUtil.DeleteChild(oldElement);
						}
					}
					else
					{
						if (param == null)
						{
							return null;
						}
						
						newElement = (TreeElement) ModificationUtil.AddChildBefore(oldElement, param);
						anchor = oldElement;
					}
				}
				
				return (IAttributeListNode) newElement;
			}
		}
		
		/// <summary>
		/// Modifiers follow attributes, so the anchor first steps past a leading attribute list;
		/// the next slot is then edited as in SetAttributeList. Example: children Attributes, Enum,
		/// Name with a non-null param. The anchor becomes the attribute list, and the next child is
		/// the Enum keyword rather than a modifier list, so param is inserted before Enum.
		/// </summary>
		public virtual IModifierListNode SetModifierList(IModifierListNode param)
		{
			using(WriteLockCookie.Create(this.IsPhysical()))
			{
				TreeElement anchor = null;
				TreeElement oldElement = GetNextFilteredChild(anchor);
				TreeElement newElement = null;
				oldElement = GetNextFilteredChild(anchor);
				// Re-reading from the null anchor yields the same attribute list, which becomes
				// the anchor. The null and non-attribute branches return null and change nothing.
				if (oldElement != null && oldElement.type == ElementType.ATTRIBUTE_LIST)
				{
					oldElement = GetNextFilteredChild(anchor);
					if (oldElement == null)
					{
						return (IModifierListNode) newElement;
					}
					else
					{
						if (oldElement.type == ElementType.ATTRIBUTE_LIST)
						{
							anchor = oldElement;
						}
						else
						{
							return (IModifierListNode) newElement;
						}
					}
				}
				
				// The position is now just after the attributes, or at the start. An existing
				// modifier list is replaced or deleted; otherwise param is inserted before the
				// next child, or appended when there is none.
				oldElement = GetNextFilteredChild(anchor);
				if (oldElement == null)
				{
					if (param == null)
					{
						return null;
					}
					
					newElement = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
				}
				else
				{
					if (oldElement.type == ElementType.MODIFIER_LIST)
					{
						if (param != null)
						{
							newElement = anchor = (TreeElement) ModificationUtil.ReplaceChild(oldElement, param);
						}
						else
						{
							anchor = GetNextFilteredChild(oldElement);
							ModificationUtil.DeleteChild(oldElement);
						}
					}
					else
					{
						if (param == null)
						{
							return null;
						}
						
						newElement = (TreeElement) ModificationUtil.AddChildBefore(oldElement, param);
						anchor = oldElement;
					}
				}
				
				return (IModifierListNode) newElement;
			}
		}
		
		/// <summary>
		/// The name sits after attributes, modifiers and the Enum keyword, so these are skipped in
		/// that order. If the child reached after the optional lists is missing or is not
		/// ENUM_KEYWORD, null is returned and the tree is left unchanged.
		/// </summary>
		public virtual IVBIdentifierNode SetName(IVBIdentifierNode param)
		{
			using(WriteLockCookie.Create(this.IsPhysical()))
			{
				TreeElement anchor = null;
				TreeElement oldElement = GetNextFilteredChild(anchor);
				TreeElement newElement = null;
				oldElement = GetNextFilteredChild(anchor);
				if (oldElement != null && oldElement.type == ElementType.ATTRIBUTE_LIST)
				{
					oldElement = GetNextFilteredChild(anchor);
					if (oldElement == null)
					{
						return (IVBIdentifierNode) newElement;
					}
					else
					{
						if (oldElement.type == ElementType.ATTRIBUTE_LIST)
						{
							anchor = oldElement;
						}
						else
						{
							return (IVBIdentifierNode) newElement;
						}
					}
				}
				
				oldElement = GetNextFilteredChild(anchor);
				if (oldElement != null && oldElement.type == ElementType.MODIFIER_LIST)
				{
					oldElement = GetNextFilteredChild(anchor);
					if (oldElement == null)
					{
						return (IVBIdentifierNode) newElement;
					}
					else
					{
						if (oldElement.type == ElementType.MODIFIER_LIST)
						{
							anchor = oldElement;
						}
						else
						{
							return (IVBIdentifierNode) newElement;
						}
					}
				}
				
				// The Enum keyword is required here and becomes the anchor for the name slot.
				oldElement = GetNextFilteredChild(anchor);
				if (oldElement == null)
				{
					return (IVBIdentifierNode) newElement;
				}
				else
				{
					if (oldElement.type == TokenType.ENUM_KEYWORD)
					{
						anchor = oldElement;
					}
					else
					{
						return (IVBIdentifierNode) newElement;
					}
				}
				
				// An existing identifier is replaced, or deleted when param is null. Otherwise
				// param goes before whatever follows the keyword (before As in "Enum As Byte"), or
				// is appended when the keyword is last.
				oldElement = GetNextFilteredChild(anchor);
				if (oldElement == null)
				{
					if (param == null)
					{
						return null;
					}
					
					newElement = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
				}
				else
				{
					if (oldElement.type == ElementType.V_B_IDENTIFIER)
					{
						if (param != null)
						{
							newElement = anchor = (TreeElement) ModificationUtil.ReplaceChild(oldElement, param);
						}
						else
						{
							anchor = GetNextFilteredChild(oldElement);
							ModificationUtil.DeleteChild(oldElement);
						}
					}
					else
					{
						if (param == null)
						{
							return null;
						}
						
						newElement = (TreeElement) ModificationUtil.AddChildBefore(oldElement, param);
						anchor = oldElement;
					}
				}
				
				return (IVBIdentifierNode) newElement;
			}
		}
		
		/// <summary>
		/// Returns a fixed label, not any source text.
		/// </summary>
		public override string ToString()
		{
			return "IEnumDeclaration";
		}
	}
}
