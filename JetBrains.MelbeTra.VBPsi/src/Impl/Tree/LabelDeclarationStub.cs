/*
 * Tree node for a label declaration whose only recognised child role is the label name.
 * GetChildRole tags LABEL_NAME children with role 101, LabelName finds that child by role, and
 * SetLabelName inserts, replaces or deletes it under a write lock. Both visitor kinds are routed
 * to their label-declaration visits.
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
	internal abstract class LabelDeclarationStub : VBNonCachedDeclarationBase, ILabelDeclarationNode, ILabelDeclaration
	{
		public const short LABEL_NAME = 101;

		public LabelDeclarationStub() : base(ElementType.LABEL_DECLARATION)
		{
		}

		public override void Accept(ElementVisitor visitor)
		{
			visitor.VisitLabelDeclaration(this);
		}

		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitLabelDeclarationNode(this);
		}

		/// <summary>
		/// Every child that is not a LABEL_NAME element gets role 0.
		/// </summary>
		public override short GetChildRole(TreeElement child)
		{
			if(child.type == ElementType.LABEL_NAME)
			{
				return LABEL_NAME;
			}
			return 0;
		}


		public ILabelNameNode LabelName
		{
			get
			{
				return (ILabelNameNode) this.FindChildByRole(LABEL_NAME);
			}
		}


		/// <summary>
		/// Looks only at the first filtered child. If there is none, param becomes the first child.
		/// If that child is the label name, it is replaced by param, or deleted when param is null.
		/// Otherwise param is inserted before that child. Returns the node now in the tree, or null
		/// when nothing was added.
		/// </summary>
		public virtual ILabelNameNode SetLabelName(ILabelNameNode param)
		{
			using (WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor = null;
				TreeElement first = this.GetNextFilteredChild(anchor);
				if (first == null)
				{
					TreeElement next = null;
					if (param == null)
						return (ILabelNameNode) next;
					anchor = ModificationUtil.AddChildAfter(this, null, param);
					next = anchor;
					return (ILabelNameNode) next;
				}
				else if (first.type == ElementType.LABEL_NAME)
				{
					if (param != null)
					{
						anchor = ModificationUtil.ReplaceChild(first, param);
						TreeElement next = anchor;
						return (ILabelNameNode) next;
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
					TreeElement next = ModificationUtil.AddChildBefore(first, param);
					anchor = first;
					return (ILabelNameNode) next;
				}
			}
		}


		public override string ToString()
		{
			return "ILabelDeclaration";
		}
	}
}
