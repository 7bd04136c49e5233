/*
 * Models an indexer declaration node in a C# syntax tree. GetChildRole tags each child with a role
 * by its node type, and every getter finds its child by that role, so a child whose type is not in
 * that switch is never returned. The setters walk the children in declaration order (attribute
 * sections, modifiers, type, qualifier, name, left bracket, parameters) to reach the slot of the
 * part being set. They then insert, replace or delete there inside a WriteLockCookie scope. Each
 * setter returns the node now in the tree, or null when it deleted the part or the children before
 * the slot do not match that order.
 */
using JetBrains.MelbeTra.Lexing;
using System;
using System.Collections;

using JetBrains.MelbeTra.Shell;


using NodeType = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
	/// <summary>
	/// Single-parameter and accessor insertion is left to subclasses. Accessor removal is
	/// implemented here.
	/// </summary>
	internal abstract class IndexerDeclarationStub : TypeMemberDeclarationBase
	{
		/// <summary>
		/// These constants alias ChildRole values, so code can name a role through this class. Each
		/// equals the ChildRole member of the same name.
		/// </summary>
		public const ChildRole CSHARP_ATTRIBUTES = ChildRole.CSHARP_ATTRIBUTES;
		public const ChildRole MODIFIERS = ChildRole.MODIFIERS;
		public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;
		public const ChildRole CSHARP_QUALIFIER = ChildRole.CSHARP_QUALIFIER;
		public const ChildRole CSHARP_NAME = ChildRole.CSHARP_NAME;
		public const ChildRole CSHARP_LBRACKET = ChildRole.CSHARP_LBRACKET;
		public const ChildRole PARAMS = ChildRole.PARAMS;
		public const ChildRole CSHARP_RBRACKET = ChildRole.CSHARP_RBRACKET;
		public const ChildRole CSHARP_LBRACE = ChildRole.CSHARP_LBRACE;
		public const ChildRole ACCESSOR_DECL = ChildRole.ACCESSOR_DECL;
		public const ChildRole CSHARP_RBRACE = ChildRole.CSHARP_RBRACE;

		/// <summary>
		/// The node type is fixed to INDEXER_DECLARATION for every instance and every subclass.
		/// </summary>
		public IndexerDeclarationStub() : base(NodeType.INDEXER_DECLARATION)
		{}

#region GetChildRole

        public abstract IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor);
        public abstract IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor);
        public abstract void RemoveParameterDeclaration(IParameterDeclaration param);

        /// <summary>
        /// Roles are chosen by node type alone, so every ACCESSOR_DECLARATION child gets
        /// ACCESSOR_DECL and FindChildrenByRole can collect all of them. Any type not matched here,
        /// such as whitespace, falls through to NONE and is skipped by every role lookup below.
        /// </summary>
        public override ChildRole GetChildRole(TreeElement child)
        {
            switch (child.type)
            {
                case CSharpTokenType.RBRACE:
                    return ChildRole.CSHARP_RBRACE;
                case NodeType.ACCESSOR_DECLARATION:
                    return ChildRole.ACCESSOR_DECL;
                case NodeType.MODIFIERS_LIST:
                    return ChildRole.MODIFIERS;
                case CSharpTokenType.LBRACE:
                    return ChildRole.CSHARP_LBRACE;
                case ElementType.ATTRIBUTE_SECTION_LIST:
                    return ChildRole.CSHARP_ATTRIBUTES;
                case NodeType.FORMAL_PARAMETER_LIST:
                    return ChildRole.PARAMS;
                case CSharpTokenType.RBRACKET:
                    return ChildRole.CSHARP_RBRACKET;
                case NodeType.OWNER_QUALIFICATION:
                    return ChildRole.CSHARP_QUALIFIER;
                case CSharpTokenType.IDENTIFIER:
                    return ChildRole.CSHARP_NAME;
                case CSharpTokenType.LBRACKET:
                    return ChildRole.CSHARP_LBRACKET;
                case NodeType.TYPE_USAGE:
                    return ChildRole.CSHARP_TYPE;
            }

            return ChildRole.NONE;
        }

#endregion

#region Roles

#region AccessorDeclarations: AccessorDeclarations

public IAccessorDeclaration[] AccessorDeclarations
		{
			get
			{
				// The typed empty array is handed in so that the result can be cast to
				// IAccessorDeclaration[], and it is what comes back when there are no accessors.
				return (IAccessorDeclaration[]) FindChildrenByRole(ChildRole.ACCESSOR_DECL, (Array) EmptyArrays.EMPTY_IAccessorDeclaration);
			}
		}

#endregion

#region Attributes: Attributes

/// <summary>
/// Attributes sit three levels down: the attribute section list, then each attribute declaration,
/// then its attribute list, then each attribute. A missing level at any point adds nothing, so with
/// no sections the result is an empty array, not null.
/// </summary>
public IAttribute[] Attributes
		{
			get
			{
				CompositeElement _this = (CompositeElement) this;
				ArrayList list = new ArrayList();
				CompositeElement parent1 = (CompositeElement) _this.FindChildByRole(ChildRole.CSHARP_ATTRIBUTES);
				if (parent1 != null)
				{
					foreach (CompositeElement parent2 in parent1.FindChildrenByRole(ChildRole.ATTRIBUTE_DECLARATION))
					{
						CompositeElement section = (CompositeElement) parent2.FindChildByRole(ChildRole.CSHARP_ATTRIBUTE_LIST);
						if (section != null)
						{
							foreach (TreeElement attribute in section.FindChildrenByRole(ChildRole.ATTRIBUTE))
							{
								list.Add(attribute);
							}
						}
					}
				}
				// ArrayList.ToArray(Type) throws InvalidCastException if any collected node does
				// not implement IAttribute.
				return (IAttribute[]) list.ToArray(typeof (IAttribute));
			}
		}

#endregion

#region AttributesInternal: AttributesInternal

public IAttributeSectionListNode AttributesInternal
		{
			get
			{
				return (IAttributeSectionListNode) FindChildByRole(ChildRole.CSHARP_ATTRIBUTES);
			}
		}

#endregion

#region InterfaceQualification: InterfaceQualification

public IOwnerQualificationNode InterfaceQualification
		{
			get
			{
				return (IOwnerQualificationNode) FindChildByRole(ChildRole.CSHARP_QUALIFIER);
			}
		}

#endregion

#region LBrace: LBrace

public ITokenNode LBrace
		{
			get
			{
				return (ITokenNode) FindChildByRole(ChildRole.CSHARP_LBRACE);
			}
		}

#endregion

#region LBracket: LBracket

public ITokenNode LBracket
		{
			get
			{
				return (ITokenNode) FindChildByRole(ChildRole.CSHARP_LBRACKET);
			}
		}

#endregion

#region ModifiersInternal: ModifiersInternal

public ITokenNode[] ModifiersInternal
		{
			get
			{
				CompositeElement _this = (CompositeElement) this;
				// Starting from the empty array means an indexer without a modifiers list yields
				// zero modifiers rather than null.
				ITokenNode[] res = EmptyArrays.EMPTY_ITokenNode;
				CompositeElement ml = (CompositeElement) _this.FindChildByRole(ChildRole.MODIFIERS);
				if (ml != null)
				{
					res = (ITokenNode[]) ml.FindChildrenByRole(ChildRole.CSHARP_MODIFIER, (Array) res);
				}
				return res;
			}
		}

#endregion

#region ModifiersList: ModifiersList

/// <summary>
/// This returns null when no MODIFIERS child exists. When one exists, the cast throws if that child
/// does not implement IModifiersListNode.
/// </summary>
public IModifiersListNode ModifiersList
		{
			get
			{
				CompositeElement _this = (CompositeElement) this;
				IModifiersListNode res = null;
				TreeElement ml = _this.FindChildByRole(ChildRole.MODIFIERS);
				if (ml != null)
				{
					res = (IModifiersListNode) ml;
				}
				return res;
			}
		}

#endregion

#region NameInternal: NameInternal

public ITokenNode NameInternal
		{
			get
			{
				return (ITokenNode) FindChildByRole(ChildRole.CSHARP_NAME);
			}
		}

#endregion

#region ParameterDeclarations: ParameterDeclarations

public IParameterDeclaration[] ParameterDeclarations
		{
			get
			{
				CompositeElement _this = (CompositeElement) this;
				// As with modifiers, a missing parameter list gives an empty array.
				// FORMAL_PARAMETER children are looked up inside the list node, not directly under
				// this node.
				IParameterDeclaration[] res = EmptyArrays.EMPTY_IParameterDeclaration;
				CompositeElement pl = (CompositeElement) _this.FindChildByRole(ChildRole.PARAMS);
				if (pl != null)
				{
					res = (IParameterDeclaration[]) pl.FindChildrenByRole(ChildRole.FORMAL_PARAMETER, (Array) res);
				}
				return res;
			}
		}

#endregion

#region Params: Params

public IFormalParameterListNode Params
		{
			get
			{
				return (IFormalParameterListNode) FindChildByRole(ChildRole.PARAMS);
			}
		}

#endregion

#region RBrace: RBrace

public ITokenNode RBrace
		{
			get
			{
				return (ITokenNode) FindChildByRole(ChildRole.CSHARP_RBRACE);
			}
		}

#endregion

#region RBracket: RBracket

public ITokenNode RBracket
		{
			get
			{
				return (ITokenNode) FindChildByRole(ChildRole.CSHARP_RBRACKET);
			}
		}

#endregion

#region TypeUsage: TypeUsage

public ITypeUsageNode TypeUsage
		{
			get
			{
				return (ITypeUsageNode) FindChildByRole(ChildRole.CSHARP_TYPE);
			}
		}

#endregion

#endregion

#region Setters

#region SetInterfaceQualification

/// <summary>
/// Example with children [ATTRIBUTE_SECTION_LIST, MODIFIERS_LIST, TYPE_USAGE, IDENTIFIER, LBRACKET,
/// ...]: anchor1 moves to TYPE_USAGE, and the next child is IDENTIFIER rather than a qualifier. The
/// branch at the end therefore inserts param before IDENTIFIER and returns it.
/// </summary>
public virtual IOwnerQualificationNode SetInterfaceQualification(IOwnerQualificationNode param)
		{
			using(WriteLockCookie.Create(IsPhysical()))
			{
				// anchor1 is the last child matched so far, and the walk begins from a null
				// anchor. anchor2 holds the node to return and stays null on every early exit.
				TreeElement anchor1 = null, anchor2 = null, anchor3 = null, rootChild = GetNextFilteredChild(anchor1);
				
				// An attribute section list is optional. When the first child is one, it becomes
				// the anchor for the next step.
				if(rootChild != null && rootChild.type == ElementType.ATTRIBUTE_SECTION_LIST)
				{
					rootChild = GetNextFilteredChild(anchor1);
					
					if (rootChild == null)
						return (IOwnerQualificationNode) anchor2;
					
					if (rootChild.type == ElementType.ATTRIBUTE_SECTION_LIST)
						anchor1 = rootChild;
					else
						return (IOwnerQualificationNode) anchor2;
				}
				
				rootChild = GetNextFilteredChild(anchor1);
				// The modifiers list is optional too. It is stepped over only when it directly
				// follows the anchor.
				if(rootChild != null && rootChild.type == NodeType.MODIFIERS_LIST)
				{
					rootChild = GetNextFilteredChild(anchor1);
					
					if (rootChild == null)
						return (IOwnerQualificationNode) anchor2;
					
					if (rootChild.type == NodeType.MODIFIERS_LIST)
						anchor1 = rootChild;
					else
						return (IOwnerQualificationNode) anchor2;
				}
				
				rootChild = GetNextFilteredChild(anchor1);
				// The type is required here. Without a TYPE_USAGE at this position the structure
				// is not recognised, and the method returns null without changing the tree.
				if (rootChild != null && rootChild.type == NodeType.TYPE_USAGE)
					anchor1 = rootChild;
				else
					return (IOwnerQualificationNode) anchor2;
						
				rootChild = GetNextFilteredChild(anchor1);
				// No child after the type means the qualifier goes at the end, right after
				// TYPE_USAGE.
				if (rootChild == null)
					anchor2 = anchor3 = (TreeElement) ModifyUtil.AddChildAfter(this, anchor1, param);
				else if(rootChild.type == NodeType.OWNER_QUALIFICATION)
					if (param != null)
						anchor2 = anchor3 = (TreeElement) ModifyUtil.ReplaceChild(rootChild, param);
					else
					{
						// The child after the qualifier is read before the qualifier is deleted.
						// With a null param the qualifier is removed and the method returns null.
						anchor3 = GetNextFilteredChild(rootChild);
						ModifyUtil.DeleteChild(rootChild);
					}
				else
				{
					// Any other node in the slot, such as the name, means no qualifier exists yet,
					// so param is placed in front of that node.
					anchor2 = (TreeElement) ModifyUtil.AddChildBefore(rootChild, param);
					anchor3 = rootChild;
				}
				return (IOwnerQualificationNode) anchor2;
			}
		}

#endregion

#region SetModifiersList

/// <summary>
/// This uses the same slot logic as SetInterfaceQualification, but the slot comes right after the
/// optional attribute section list. When no such list exists, anchor1 stays null.
/// </summary>
public virtual IModifiersListNode SetModifiersList(IModifiersListNode param)
		{
			using(WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor1 = null, anchor2 = null, anchor3 = null, rootChild = GetNextFilteredChild(anchor1);
				
				if(rootChild != null && rootChild.type == ElementType.ATTRIBUTE_SECTION_LIST)
				{
					rootChild = GetNextFilteredChild(anchor1);
					
					if (rootChild == null)
						return (IModifiersListNode) anchor2;
					
					if (rootChild.type == ElementType.ATTRIBUTE_SECTION_LIST)
						anchor1 = rootChild;
					else
						return (IModifiersListNode) anchor2;
				}
				
				rootChild = GetNextFilteredChild(anchor1);
				if (rootChild == null)
					anchor2 = anchor3 = (TreeElement) ModifyUtil.AddChildAfter(this, anchor1, param);
				else if(rootChild.type == NodeType.MODIFIERS_LIST)
					if (param != null)
						anchor2 = anchor3 = (TreeElement) ModifyUtil.ReplaceChild(rootChild, param);
					else
					{
						anchor3 = GetNextFilteredChild(rootChild);
						ModifyUtil.DeleteChild(rootChild);
					}
				else
				{
					anchor2 = (TreeElement) ModifyUtil.AddChildBefore(rootChild, param);
					anchor3 = rootChild;
				}
				return (IModifiersListNode) anchor2;
			}
		}

#endregion

#region SetParams

/// <summary>
/// The parameter list slot is reached only after TYPE_USAGE, an optional qualifier, IDENTIFIER and
/// LBRACKET in that order. Any mismatch returns null and leaves the tree unchanged.
/// </summary>
public virtual IFormalParameterListNode SetParams(IFormalParameterListNode param)
		{
			using(WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor1 = null, anchor2 = null, anchor3 = null, rootChild = GetNextFilteredChild(anchor1);
				
				if(rootChild != null && rootChild.type == ElementType.ATTRIBUTE_SECTION_LIST)
				{
					rootChild = GetNextFilteredChild(anchor1);
					
					if (rootChild == null)
						return (IFormalParameterListNode) anchor2;
					
					if (rootChild.type == ElementType.ATTRIBUTE_SECTION_LIST)
						anchor1 = rootChild;
					else
						return (IFormalParameterListNode) anchor2;
				}
				
				rootChild = GetNextFilteredChild(anchor1);
				if(rootChild != null && rootChild.type == NodeType.MODIFIERS_LIST)
				{
					rootChild = GetNextFilteredChild(anchor1);
					
					if (rootChild == null)
						return (IFormalParameterListNode) anchor2;
					
					if (rootChild.type == NodeType.MODIFIERS_LIST)
						anchor1 = rootChild;
					else
						return (IFormalParameterListNode) anchor2;
				}
				
				rootChild = GetNextFilteredChild(anchor1);
				// From here on, running out of children before the slot is reached means the
				// declaration is incomplete, so nothing is added.
				if (rootChild == null)
					return (IFormalParameterListNode) anchor2;
					
				if (rootChild.type == NodeType.TYPE_USAGE)
					anchor1 = rootChild;
				else
					return (IFormalParameterListNode) anchor2;
				
				rootChild = GetNextFilteredChild(anchor1);
				// The qualifier is optional at this point, as in SetInterfaceQualification. It is
				// only stepped over when present.
				if (rootChild != null && rootChild.type == NodeType.OWNER_QUALIFICATION)
					anchor1 = rootChild;
				
				rootChild = GetNextFilteredChild(anchor1);
				if (rootChild == null)
					return (IFormalParameterListNode) anchor2;
					
				if (rootChild.type == CSharpTokenType.IDENTIFIER)
					anchor1 = rootChild;
				else
					return (IFormalParameterListNode) anchor2;
				
				rootChild = GetNextFilteredChild(anchor1);
				if (rootChild == null)
					return (IFormalParameterListNode) anchor2;
					
				if (rootChild.type == CSharpTokenType.LBRACKET)
					anchor1 = rootChild;
				else
					return (IFormalParameterListNode) anchor2;
						
				rootChild = GetNextFilteredChild(anchor1);
				// Example: for [TYPE_USAGE, IDENTIFIER, LBRACKET, RBRACKET], the next child after
				// LBRACKET is RBRACKET. It is not a parameter list, so param is inserted before
				// RBRACKET.
				if (rootChild == null)
					anchor2 = anchor3 = (TreeElement) ModifyUtil.AddChildAfter(this, anchor1, param);
				else if(rootChild.type == NodeType.FORMAL_PARAMETER_LIST)
					if (param != null)
						anchor2 = anchor3 = (TreeElement) ModifyUtil.ReplaceChild(rootChild, param);
					else
					{
						anchor3 = GetNextFilteredChild(rootChild);
						ModifyUtil.DeleteChild(rootChild);
					}
				else
				{
					anchor2 = (TreeElement) ModifyUtil.AddChildBefore(rootChild, param);
					anchor3 = rootChild;
				}
				return (IFormalParameterListNode) anchor2;
			}
		}

#endregion

#region SetTypeUsage

/// <summary>
/// The type slot follows the optional attribute section list and modifiers list. It is the first
/// required part of the walk, so this setter can add a missing type instead of giving up.
/// </summary>
public virtual ITypeUsageNode SetTypeUsage(ITypeUsageNode param)
		{
			using(WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor1 = null, anchor2 = null, anchor3 = null, rootChild = GetNextFilteredChild(anchor1);
				
				if(rootChild != null && rootChild.type == ElementType.ATTRIBUTE_SECTION_LIST)
				{
					rootChild = GetNextFilteredChild(anchor1);
					
					if (rootChild == null)
						return (ITypeUsageNode) anchor2;
					
					if (rootChild.type == ElementType.ATTRIBUTE_SECTION_LIST)
						anchor1 = rootChild;
					else
						return (ITypeUsageNode) anchor2;
				}
				
				rootChild = GetNextFilteredChild(anchor1);
				if(rootChild != null && rootChild.type == NodeType.MODIFIERS_LIST)
				{
					rootChild = GetNextFilteredChild(anchor1);
					
					if (rootChild == null)
						return (ITypeUsageNode) anchor2;
					
					if (rootChild.type == NodeType.MODIFIERS_LIST)
						anchor1 = rootChild;
					else
						return (ITypeUsageNode) anchor2;
				}
				
				rootChild = GetNextFilteredChild(anchor1);
				if (rootChild == null)
					anchor2 = anchor3 = (TreeElement) ModifyUtil.AddChildAfter(this, anchor1, param);
				else if(rootChild.type == NodeType.TYPE_USAGE)
					if (param != null)
						anchor2 = anchor3 = (TreeElement) ModifyUtil.ReplaceChild(rootChild, param);
					else
					{
						anchor3 = GetNextFilteredChild(rootChild);
						ModifyUtil.DeleteChild(rootChild);
					}
				else
				{
					anchor2 = (TreeElement) ModifyUtil.AddChildBefore(rootChild, param);
					anchor3 = rootChild;
				}
				return (ITypeUsageNode) anchor2;
			}
		}

#endregion

#endregion

#region ToString() override

/// <summary>
/// The text is fixed and does not include the indexer's content.
/// </summary>
public override string ToString()
		{
			return "IIndexerDeclaration";
		}

#endregion

		public abstract IAccessorDeclaration AddAccessorDeclarationBefore(IAccessorDeclaration param, IAccessorDeclaration anchor);
		public abstract IAccessorDeclaration AddAccessorDeclarationAfter(IAccessorDeclaration param, IAccessorDeclaration anchor);

		/// <summary>
		/// This removes the accessor through ChildRoleUtil using its tree node. Unlike the add
		/// methods, it does not depend on a subclass.
		/// </summary>
		public void RemoveAccessorDeclaration(IAccessorDeclaration param)
		{
			ChildRoleUtil.Remove(param.ToTreeNode());
		}
	}
}
