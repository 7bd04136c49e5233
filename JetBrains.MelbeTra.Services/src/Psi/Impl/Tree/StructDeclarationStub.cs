/*
 * Implements the syntax-tree node for a struct declaration. GetChildRole sorts each child into a
 * role by its type code, the getters find children by those roles, and the Set methods edit the
 * child sequence. The setters expect a fixed child order: optional attributes, optional modifiers,
 * the keyword, the name, an optional base list, then the body. Each setter walks that order from
 * the first child to find the slot it fills. Member getters such as MethodDeclarations look inside
 * the body child, so they yield empty arrays when there is no body.
 */
using System.Collections;
using System.IO;
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Types;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Reflection;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
	internal abstract class StructDeclarationStub : MemberOwnerDeclarationBase
	{
		public StructDeclarationStub() : base (261)
		{
		}
		
		/// <summary>
		/// MODIFIERS and KEYWORD are roles cast from plain integers; the other constants alias
		/// shared ChildRole members under the same names.
		/// </summary>
		public const ChildRole CSHARP_ATTRIBUTES = ChildRole.CSHARP_ATTRIBUTES;
		public const ChildRole MODIFIERS = ((ChildRole) 36);
		public const ChildRole KEYWORD = ((ChildRole) 37);
		public const ChildRole CSHARP_NAME = ChildRole.CSHARP_NAME;
		public const ChildRole CSHARP_BASE = ChildRole.CSHARP_BASE;
		public const ChildRole CSHARP_BLOCK = ChildRole.CSHARP_BLOCK;
		public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;
		/// <summary>
		/// The role depends only on the child's type code, so type 185 is always the body and 72
		/// the keyword; any type not listed here gets ChildRole.NONE.
		/// </summary>
		public override ChildRole GetChildRole(TreeElement child)
		{
			switch(child.type)
			{
				case 210: return ChildRole.CSHARP_BASE;
				case 236: return MODIFIERS;
				case 174: return ChildRole.CSHARP_ATTRIBUTES;
				case 185: return ChildRole.CSHARP_BLOCK;
				case 95: return ChildRole.CSHARP_SEMICOLON;
				case 5: return ChildRole.CSHARP_NAME;
				case 72: return KEYWORD;
			}
			return ChildRole.NONE;
		}
		/// <summary>
		/// Replaces, inserts or removes the body and returns the node now in the tree, or null. It
		/// first steps past the children that must come before the body. If the keyword or the name
		/// is missing, or a child is out of order, it returns null and changes nothing. For
		/// example, with children attributes, keyword, name and semicolon, the walk stops at the
		/// semicolon and the new body is inserted before it.
		/// </summary>
		public virtual ITreeNode SetBody(ITreeNode  param)
		{
			// The cookie is created from IsPhysical() and disposed on every return path, including
			// the early null returns.
			using(WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor = null;
				TreeElement child = null;
				TreeElement firstElement;
				firstElement = GetNextFilteredChild(null);
				// Optional attribute list: when the first child has type 174 it becomes the
				// anchor; otherwise the anchor stays null and the next probe starts again from the
				// first child.
				if (firstElement != null && firstElement.type == 174)
				{
					firstElement = GetNextFilteredChild(anchor);
					if (firstElement == null)
						return child;
					if (firstElement.type == 174)
						anchor = firstElement;
					else
						return child;
				}
				// Optional modifiers, probed after whatever anchor the attribute step left.
				firstElement = GetNextFilteredChild(anchor);
				if (firstElement != null && firstElement.type == 236)
				{
					firstElement = GetNextFilteredChild(anchor);
					if (firstElement == null)
						return child;
					if (firstElement.type == 236)
						anchor = firstElement;
					else
						return child;
				}
				// The keyword and then the name are required. If either is absent or another child
				// stands in its place, the method returns null without editing.
				firstElement = GetNextFilteredChild(anchor);
				if (firstElement == null)
					return child;
				if (firstElement.type == 72)
					anchor = firstElement;
				else
					return child;
				firstElement = GetNextFilteredChild(anchor);
				if (firstElement == null)
					return child;
				if (firstElement.type == 5)
					anchor = firstElement;
				else
					return child;
				// Optional base list, stepped over the same way as the attributes and modifiers.
				firstElement = GetNextFilteredChild(anchor);
				if (firstElement != null && firstElement.type == 210)
				{
					firstElement = GetNextFilteredChild(anchor);
					if (firstElement == null)
						return child;
					if (firstElement.type == 210)
						anchor = firstElement;
					else
						return child;
				}
				// Body slot. If nothing follows the anchor, param is appended right after the last
				// child that was stepped over.
				firstElement = GetNextFilteredChild(anchor);
				if (firstElement == null)
				{
					child = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
				}
				else
					if (firstElement.type == 185)
					{
						// An existing body is replaced by param, or deleted when param is null; in
						// the delete case child stays null, so null is returned.
						if (param != null)
							child = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstElement, param);
						else
						{
							anchor = GetNextFilteredChild(firstElement);
							ModifyUtil.DeleteChild(firstElement);
						}
					}
					else
					{
						// Some other child, such as the semicolon, follows the name or base list:
						// param is inserted before it, and that child stays.
						child = (TreeElement)ModifyUtil.AddChildBefore(firstElement, param);
						anchor = firstElement;
					}
				return child;
			}
		}
		/// <summary>
		/// Returns the child in the CSHARP_BLOCK role, or null; unlike BodyInternal it is not cast
		/// to IClassBodyNode.
		/// </summary>
		public ITreeNode Body
		{
			get
			{
				return FindChildByRole(ChildRole.CSHARP_BLOCK);
			}
		}
		/// <summary>
		/// Uses the same walk as SetBody but stops after the name. An existing type-210 base list
		/// is replaced by param, or deleted when param is null. Otherwise param is inserted before
		/// whatever follows, such as the body, so the list always lands directly after the name.
		/// </summary>
		public virtual IExtendsListNode SetImplementedInterfacesList(IExtendsListNode  param)
		{
			using(WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor = null;
				TreeElement child = null;
				TreeElement firstElement;
				firstElement = GetNextFilteredChild(null);
				if (firstElement != null && firstElement.type == 174)
				{
					firstElement = GetNextFilteredChild(anchor);
					if (firstElement == null)
						return (IExtendsListNode) child;
					if (firstElement.type == 174)
						anchor = firstElement;
					else
						return (IExtendsListNode) child;
				}
				firstElement = GetNextFilteredChild(anchor);
				if (firstElement != null && firstElement.type == 236)
				{
					firstElement = GetNextFilteredChild(anchor);
					if (firstElement == null)
						return (IExtendsListNode) child;
					if (firstElement.type == 236)
						anchor = firstElement;
					else
						return (IExtendsListNode) child;
				}
				firstElement = GetNextFilteredChild(anchor);
				if (firstElement == null)
					return (IExtendsListNode) child;
				if (firstElement.type == 72)
					anchor = firstElement;
				else
					return (IExtendsListNode) child;
				firstElement = GetNextFilteredChild(anchor);
				if (firstElement == null)
					return (IExtendsListNode) child;
				if (firstElement.type == 5)
					anchor = firstElement;
				else
					return (IExtendsListNode) child;
				firstElement = GetNextFilteredChild(anchor);
				if (firstElement == null)
				{
					child = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
				}
				else
					if (firstElement.type == 210)
					{
						if (param != null)
							child = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstElement, param);
						else
						{
							anchor = GetNextFilteredChild(firstElement);
							ModifyUtil.DeleteChild(firstElement);
						}
					}
					else
					{
						child = (TreeElement)ModifyUtil.AddChildBefore(firstElement, param);
						anchor = firstElement;
					}
				return (IExtendsListNode) child;
			}
		}
		public IExtendsListNode ImplementedInterfacesList
		{
			get
			{
				return (IExtendsListNode) FindChildByRole(ChildRole.CSHARP_BASE);
			}
		}
		/// <summary>
		/// Null when there is no modifiers child; if that child does not implement
		/// IModifiersListNode, the cast throws instead.
		/// </summary>
		public IModifiersListNode ModifiersList
		{
			get
			{
				CompositeElement this_ = this;
				IModifiersListNode result = null;
				TreeElement child = this_.FindChildByRole(MODIFIERS);
				if(child != null)
				{
						result = (IModifiersListNode) child;
				}
				return result;
			}
		}
		/// <summary>
		/// Only the optional attributes come before the modifiers slot. With no modifiers present,
		/// the new list is inserted before the keyword. Passing null deletes an existing list and
		/// returns null.
		/// </summary>
		public virtual IModifiersListNode SetModifiersList(IModifiersListNode  param)
		{
			using(WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor = null;
				TreeElement child = null;
				TreeElement firstElement;
				firstElement = GetNextFilteredChild(null);
				if (firstElement != null && firstElement.type == 174)
				{
					firstElement = GetNextFilteredChild(anchor);
					if (firstElement == null)
						return (IModifiersListNode) child;
					if (firstElement.type == 174)
						anchor = firstElement;
					else
						return (IModifiersListNode) child;
				}
				firstElement = GetNextFilteredChild(anchor);
				if (firstElement == null)
				{
					child = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
				}
				else
					if (firstElement.type == 236)
					{
						if (param != null)
							child = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstElement, param);
						else
						{
							anchor = GetNextFilteredChild(firstElement);
							ModifyUtil.DeleteChild(firstElement);
						}
					}
					else
					{
						child = (TreeElement)ModifyUtil.AddChildBefore(firstElement, param);
						anchor = firstElement;
					}
				return (IModifiersListNode) child;
			}
		}
		public IAttributeSectionListNode AttributesInternal
		{
			get
			{
				return (IAttributeSectionListNode) FindChildByRole(ChildRole.CSHARP_ATTRIBUTES);
			}
		}
		public IIdentifierNode NameInternal
		{
			get
			{
				return (IIdentifierNode) FindChildByRole(ChildRole.CSHARP_NAME);
			}
		}
		public ITokenNode Semicolon
		{
			get
			{
				return (ITokenNode) FindChildByRole(ChildRole.CSHARP_SEMICOLON);
			}
		}
		public ITokenNode StructKeyword
		{
			get
			{
				return (ITokenNode) FindChildByRole(KEYWORD);
			}
		}
		/// <summary>
		/// Returns a fixed type name, not the struct's own name, so the output is the same for
		/// every struct.
		/// </summary>
		public override string ToString()
		{
			return "IStructDeclaration";
		}

		/// <summary>
		/// Flattens two levels. For each role-35 child of the attributes container, it takes that
		/// child's role-38 child and collects its role-35 children. The result is an empty array,
		/// not null, when there are no attributes. ToArray throws if a collected node is not an
		/// IAttribute.
		/// </summary>
		public IAttribute[] Attributes
		{
			get
			{
				CompositeElement this_ = this;
				ArrayList newMembers = new ArrayList();
				CompositeElement sourceContainer = (CompositeElement) this_.FindChildByRole(ChildRole.CSHARP_ATTRIBUTES);
				if(sourceContainer != null)
				{
					foreach(CompositeElement listElement in sourceContainer.FindChildrenByRole((ChildRole) 35))
					{
						CompositeElement cs = (CompositeElement) listElement.FindChildByRole((ChildRole)38);
						if (cs != null)
						{
							foreach(TreeElement sourceElement in cs.FindChildrenByRole((ChildRole) 35))
							{
								newMembers.Add(sourceElement);
							}
						}
					}
				}
				return (IAttribute[]) newMembers.ToArray(typeof(IAttribute));
			}
		}
		/// <summary>
		/// Same null-or-cast pattern as ModifiersList, applied to the body.
		/// </summary>
		public IClassBodyNode BodyInternal
		{
			get
			{
				CompositeElement this_ = this;
				IClassBodyNode result = null;
				TreeElement child = this_.FindChildByRole(ChildRole.CSHARP_BLOCK);
				if(child != null)
				{
						result = (IClassBodyNode) child;
				}
				return result;
			}
		}
		/// <summary>
		/// Flattens the role-39 children of each role-37 child of the body into one array, in the
		/// order found; it is empty when there is no body.
		/// </summary>
		public IConstantDeclaration[] ConstantDeclarations
		{
			get
			{
				CompositeElement this_ = this;
				ArrayList newMembers = new ArrayList();
				CompositeElement sourceContainer = (CompositeElement) this_.FindChildByRole(ChildRole.CSHARP_BLOCK);
				if(sourceContainer != null)
				{
					foreach(CompositeElement listElement in sourceContainer.FindChildrenByRole((ChildRole) 37))
					{
						foreach(TreeElement sourceElement in listElement.FindChildrenByRole((ChildRole) 39))
						{
							newMembers.Add(sourceElement);
						}
					}
				}
				return (IConstantDeclaration[]) newMembers.ToArray(typeof(IConstantDeclaration));
			}
		}
		/// <summary>
		/// Starts from EmptyArrays' empty array, so a struct without a body yields an empty array
		/// rather than null. Otherwise it takes the body's role-41 children directly, with no
		/// nested level.
		/// </summary>
		public IConstructorDeclaration[] ConstructorDeclarations
		{
			get
			{
				CompositeElement this_ = this;
				IConstructorDeclaration[] newMembers = EmptyArrays.EMPTY_IConstructorDeclaration;
				CompositeElement sourceContainer = (CompositeElement) this_.FindChildByRole(ChildRole.CSHARP_BLOCK);
				if(sourceContainer != null)
				{
					newMembers = (IConstructorDeclaration[]) sourceContainer.FindChildrenByRole((ChildRole) 41, newMembers);
				}
				return newMembers;
			}
		}
		/// <summary>
		/// Same two-level flattening as ConstantDeclarations, here with roles 38 and then 39.
		/// </summary>
		public IEventDeclaration[] EventDeclarations
		{
			get
			{
				CompositeElement this_ = this;
				ArrayList newMembers = new ArrayList();
				CompositeElement sourceContainer = (CompositeElement) this_.FindChildByRole(ChildRole.CSHARP_BLOCK);
				if(sourceContainer != null)
				{
					foreach(CompositeElement listElement in sourceContainer.FindChildrenByRole((ChildRole) 38))
					{
						foreach(TreeElement sourceElement in listElement.FindChildrenByRole((ChildRole) 39))
						{
							newMembers.Add(sourceElement);
						}
					}
				}
				return (IEventDeclaration[]) newMembers.ToArray(typeof(IEventDeclaration));
			}
		}
		/// <summary>
		/// Two-level flattening again: role-48 children of the body, then their role-38 children.
		/// </summary>
		public IFieldDeclaration[] FieldDeclarations
		{
			get
			{
				CompositeElement this_ = this;
				ArrayList newMembers = new ArrayList();
				CompositeElement sourceContainer = (CompositeElement) this_.FindChildByRole(ChildRole.CSHARP_BLOCK);
				if(sourceContainer != null)
				{
					foreach(CompositeElement listElement in sourceContainer.FindChildrenByRole((ChildRole) 48))
					{
						foreach(TreeElement sourceElement in listElement.FindChildrenByRole((ChildRole) 38))
						{
							newMembers.Add(sourceElement);
						}
					}
				}
				return (IFieldDeclaration[]) newMembers.ToArray(typeof(IFieldDeclaration));
			}
		}
		/// <summary>
		/// Reads the role-17 children of the base list rather than the body, and is empty when
		/// there is no base list.
		/// </summary>
		public IDeclaredTypeUsageNode[] ImplementedInterfaceUsages
		{
			get
			{
				CompositeElement this_ = this;
				IDeclaredTypeUsageNode[] newMembers = EmptyArrays.EMPTY_IDeclaredTypeUsageNode;
				CompositeElement sourceContainer = (CompositeElement) this_.FindChildByRole(ChildRole.CSHARP_BASE);
				if(sourceContainer != null)
				{
					newMembers = (IDeclaredTypeUsageNode[]) sourceContainer.FindChildrenByRole((ChildRole) 17, newMembers);
				}
				return newMembers;
			}
		}
		/// <summary>
		/// A single-level lookup in the body like ConstructorDeclarations, here for role 43.
		/// </summary>
		public IIndexerDeclaration[] IndexerDeclarations
		{
			get
			{
				CompositeElement this_ = this;
				IIndexerDeclaration[] newMembers = EmptyArrays.EMPTY_IIndexerDeclaration;
				CompositeElement sourceContainer = (CompositeElement) this_.FindChildByRole(ChildRole.CSHARP_BLOCK);
				if(sourceContainer != null)
				{
					newMembers = (IIndexerDeclaration[]) sourceContainer.FindChildrenByRole((ChildRole) 43, newMembers);
				}
				return newMembers;
			}
		}
		/// <summary>
		/// Looks two levels down, since the brace lives inside the body. It returns null both when
		/// the body is missing and when the body has no left brace.
		/// </summary>
		public ITokenNode LBrace
		{
			get
			{
				CompositeElement this_ = this;
				ITokenNode result = null;
				CompositeElement body = (CompositeElement) this_.FindChildByRole(ChildRole.CSHARP_BLOCK);
				if(body != null)
				{
					TreeElement child = body.FindChildByRole(ChildRole.CSHARP_LBRACE);
					if(child != null)
					{
							result = (ITokenNode) child;
					}
				}
				return result;
			}
		}
		public IMethodDeclaration[] MethodDeclarations
		{
			get
			{
				CompositeElement this_ = this;
				IMethodDeclaration[] newMembers = EmptyArrays.EMPTY_IMethodDeclaration;
				CompositeElement sourceContainer = (CompositeElement) this_.FindChildByRole(ChildRole.CSHARP_BLOCK);
				if(sourceContainer != null)
				{
					newMembers = (IMethodDeclaration[]) sourceContainer.FindChildrenByRole((ChildRole) 44, newMembers);
				}
				return newMembers;
			}
		}
		/// <summary>
		/// The individual modifier tokens, read as role-35 children of the modifiers list; empty
		/// when there is no list.
		/// </summary>
		public ITokenNode[] ModifiersInternal
		{
			get
			{
				CompositeElement this_ = this;
				ITokenNode[] newMembers = EmptyArrays.EMPTY_ITokenNode;
				CompositeElement sourceContainer = (CompositeElement) this_.FindChildByRole(MODIFIERS);
				if(sourceContainer != null)
				{
					newMembers = (ITokenNode[]) sourceContainer.FindChildrenByRole((ChildRole) 35, newMembers);
				}
				return newMembers;
			}
		}
		public ITypeDeclaration[] NestedTypeDeclarations
		{
			get
			{
				CompositeElement this_ = this;
				ITypeDeclaration[] newMembers = EmptyArrays.EMPTY_ITypeDeclaration;
				CompositeElement sourceContainer = (CompositeElement) this_.FindChildByRole(ChildRole.CSHARP_BLOCK);
				if(sourceContainer != null)
				{
					newMembers = (ITypeDeclaration[]) sourceContainer.FindChildrenByRole((ChildRole) 40, newMembers);
				}
				return newMembers;
			}
		}
		public IOperatorDeclaration[] OperatorDeclarations
		{
			get
			{
				CompositeElement this_ = this;
				IOperatorDeclaration[] newMembers = EmptyArrays.EMPTY_IOperatorDeclaration;
				CompositeElement sourceContainer = (CompositeElement) this_.FindChildByRole(ChildRole.CSHARP_BLOCK);
				if(sourceContainer != null)
				{
					newMembers = (IOperatorDeclaration[]) sourceContainer.FindChildrenByRole((ChildRole) 39, newMembers);
				}
				return newMembers;
			}
		}
		/// <summary>
		/// Returns a namespace only when this struct sits directly in one. The parent must be a
		/// NamespaceBodyStub that holds this node in role 38. That body must in turn be the
		/// CSHARP_BLOCK child of a NamespaceDeclarationStub. Any other placement returns null.
		/// </summary>
		public INamespaceDeclaration OwnerNamespaceDeclaration
		{
			get
			{
				CompositeElement this_ = this;
				if(this_.parent is NamespaceBodyStub)
				{
					if(this_.parent.GetChildRole(this_) != (ChildRole) 38)
					{
						return null;
					}
					else
					{
						// Climbs one level, so the next check is made on the namespace body
						// against its own parent.
						this_ = (CompositeElement) this_.parent;
					}
				}
				else
				{
					return null;
				}
				if(this_.parent is NamespaceDeclarationStub)
				{
					if(this_.parent.GetChildRole(this_) != ChildRole.CSHARP_BLOCK)
					{
						return null;
					}
					else
					{
						this_ = (CompositeElement) this_.parent;
					}
				}
				else
				{
					return null;
				}
				return (INamespaceDeclaration) this_;
			}
		}
		public IPropertyDeclaration[] PropertyDeclarations
		{
			get
			{
				CompositeElement this_ = this;
				IPropertyDeclaration[] newMembers = EmptyArrays.EMPTY_IPropertyDeclaration;
				CompositeElement sourceContainer = (CompositeElement) this_.FindChildByRole(ChildRole.CSHARP_BLOCK);
				if(sourceContainer != null)
				{
					newMembers = (IPropertyDeclaration[]) sourceContainer.FindChildrenByRole((ChildRole) 45, newMembers);
				}
				return newMembers;
			}
		}
		/// <summary>
		/// Mirrors LBrace with CSHARP_RBRACE, and is null for a missing body or a missing right
		/// brace.
		/// </summary>
		public ITokenNode RBrace
		{
			get
			{
				CompositeElement this_ = this;
				ITokenNode result = null;
				CompositeElement body = (CompositeElement) this_.FindChildByRole(ChildRole.CSHARP_BLOCK);
				if(body != null)
				{
					TreeElement child = body.FindChildByRole(ChildRole.CSHARP_RBRACE);
					if(child != null)
					{
							result = (ITokenNode) child;
					}
				}
				return result;
			}
		}
	}
}
