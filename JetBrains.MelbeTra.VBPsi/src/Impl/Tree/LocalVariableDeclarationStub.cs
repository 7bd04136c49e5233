/*
 * Tree node for a local variable declaration with two child roles: the identifier (VB_NAME, 37)
 * and the array modifiers list (VB_ARRAY_MODIFIERS_LIST, 36). The getters look each child up by
 * role. The two setters edit the children under a write lock, with the identifier expected first
 * and the modifiers list right after it.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.VB.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	internal abstract class LocalVariableDeclarationStub : VBNonCachedDeclarationBase, ILocalVariableDeclarationNode, ILocalVariableDeclaration
	{
		public const short VB_NAME = 37;
		public const short VB_ARRAY_MODIFIERS_LIST = 36;

		public LocalVariableDeclarationStub() : base(ElementType.LOCAL_VARIABLE_DECLARATION)
		{
		}

		public override void Accept(ElementVisitor visitor)
		{
			visitor.VisitLocalVariableDeclaration(this);
		}

		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitLocalVariableDeclarationNode(this);
		}

		public override short GetChildRole(TreeElement child)
		{
			if(child.type == ElementType.V_B_IDENTIFIER)
			{
				return VB_NAME;
			} else
			if(child.type == ElementType.ARRAY_MODIFIERS_LIST)
			{
				return VB_ARRAY_MODIFIERS_LIST;
			}
			return 0;
		}


		public IArrayModifiersListNode ArrayModifiersList
		{
			get
			{
				return (IArrayModifiersListNode) this.FindChildByRole(VB_ARRAY_MODIFIERS_LIST);
			}
		}


		public IVBIdentifierNode Name
		{
			get
			{
				return (IVBIdentifierNode) this.FindChildByRole(VB_NAME);
			}
		}


		/// <summary>
		/// Requires the first filtered child to be the identifier; with no children or a different
		/// first child, it returns null and changes nothing. Otherwise it examines the next child.
		/// If there is none, param is appended after the identifier. An existing modifiers list is
		/// replaced, or deleted when param is null. Any other node gets param inserted before it,
		/// so identifier, X becomes identifier, list, X.
		/// </summary>
		public virtual IArrayModifiersListNode SetArrayModifiersList(IArrayModifiersListNode param)
		{
			using (WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor = null;
				TreeElement first = this.GetNextFilteredChild(anchor);
				TreeElement whiteSpaceAnchor = null;
				first = this.GetNextFilteredChild(anchor);
				if (first == null)
				{
					TreeElement next = null;
					return (IArrayModifiersListNode) next;
				}
				else if (first.type == ElementType.V_B_IDENTIFIER)
				{
					anchor = first;
				}
				else
				{
					TreeElement next = null;
					return (IArrayModifiersListNode) next;
				}
				first = this.GetNextFilteredChild(anchor);
				if (first == null)
				{
					if (param == null)
						return null;
					whiteSpaceAnchor = anchor = ModificationUtil.AddChildAfter(this, anchor, param);
					TreeElement next = whiteSpaceAnchor;
					return (IArrayModifiersListNode) next;
				}
				else if (first.type == ElementType.ARRAY_MODIFIERS_LIST)
				{
					if (param != null)
					{
						whiteSpaceAnchor = anchor = ModificationUtil.ReplaceChild(first, param);
						TreeElement next = whiteSpaceAnchor;
						return (IArrayModifiersListNode) next;
					}
					else
					{
						anchor = this.GetNextFilteredChild(first);
						ModificationUtil.DeleteChild(first);
						return null;
					}
				}
				else
				{
					if (param == null)
						return null;
					whiteSpaceAnchor = ModificationUtil.AddChildBefore(first, param);
					anchor = first;
					return (IArrayModifiersListNode) whiteSpaceAnchor;
				}
			}
		}


		/// <summary>
		/// Works on the first filtered child only. If there is none, param becomes the first child.
		/// An identifier is replaced, or deleted for a null param. Any other node, such as a
		/// modifiers list with no name before it, gets param inserted ahead of it, which keeps the
		/// identifier first as SetArrayModifiersList expects.
		/// </summary>
		public virtual IVBIdentifierNode SetName(IVBIdentifierNode param)
		{
			using (WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor = null;
				TreeElement first = this.GetNextFilteredChild(anchor);
				TreeElement whiteSpaceAnchor = null;
				first = this.GetNextFilteredChild(anchor);
				if (first == null)
				{
					TreeElement next = null;
					if (param == null)
						return (IVBIdentifierNode) next;
					whiteSpaceAnchor = anchor = ModificationUtil.AddChildAfter(this, anchor, param);
					next = whiteSpaceAnchor;
					return (IVBIdentifierNode) next;
				}
				else if (first.type == ElementType.V_B_IDENTIFIER)
				{
					if (param != null)
					{
						whiteSpaceAnchor = anchor = ModificationUtil.ReplaceChild(first, param);
						TreeElement next = whiteSpaceAnchor;
						return (IVBIdentifierNode) next;
					}
					else
					{
						anchor = this.GetNextFilteredChild(first);
						ModificationUtil.DeleteChild(first);
						return null;
					}
				}
				else
				{
					if (param == null)
						return null;
					whiteSpaceAnchor = ModificationUtil.AddChildBefore(first, param);
					anchor = first;
					return (IVBIdentifierNode) whiteSpaceAnchor;
				}
			}
		}


		public override string ToString()
		{
			return "ILocalVariableDeclaration";
		}
	}
}
