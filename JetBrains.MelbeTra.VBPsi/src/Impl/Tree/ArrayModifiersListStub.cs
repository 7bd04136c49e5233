/*
 * Models a list of array modifiers in a syntax tree. A child whose node type is an array rank
 * modifier or an array size modifier gets role 101, and the ArrayModifiers property collects every
 * child with that role. Visitors reach the node through Accept.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	internal class ArrayModifiersListStub : VBCompositeElement, IArrayModifiersListNode, IVBTreeNode, ITreeNode, IElement
	{
		public const short ARRAY_MODIFIER = 101;

		/// <summary>
		/// The two node types that GetChildRole tags with role 101; built once in the static
		/// constructor and shared by all instances.
		/// </summary>
		private static readonly NodeTypeSet CHILD_ROLE_0;

		static ArrayModifiersListStub()
		{
			NodeType[] array = new NodeType[2];
			array[0] = ElementType.ARRAY_RANK_MODIFIER;
			array[1] = ElementType.ARRAY_SIZE_MODIFIER;
			CHILD_ROLE_0 = new NodeTypeSet(array);
		}

		internal ArrayModifiersListStub() : base(ElementType.ARRAY_MODIFIERS_LIST)
		{
		}

		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitArrayModifiersListNode(this);
		}

		/// <summary>
		/// Any child outside CHILD_ROLE_0 gets role 0, so ArrayModifiers never returns it.
		/// </summary>
		public override short GetChildRole(TreeElement child)
		{
			if (CHILD_ROLE_0[child.type])
			{
				return 101;
			}
			return 0;
		}

		public IArrayModifierNode[] ArrayModifiers
		{
			get
			{
				// When no child has role 101, the supplied empty array is returned rather than
				// null.
				return ((IArrayModifierNode[])(object)(FindChildrenByRole((short)101, EmptyArrays.EMPTY_IArrayModifierNode)));
			}
		}

		public virtual IArrayModifierNode AddArrayModifierBefore(IArrayModifierNode param, IArrayModifierNode anchor)
		{
			throw new System.NotImplementedException("AddArrayModifierBefore");
		}

		public virtual IArrayModifierNode AddArrayModifierAfter(IArrayModifierNode param, IArrayModifierNode anchor)
		{
			throw new System.NotImplementedException("AddArrayModifierAfter");
		}

		public virtual void RemoveArrayModifier(IArrayModifierNode param)
		{
			throw new System.NotImplementedException("RemoveArrayModifier");
		}

		public override string ToString()
		{
			return "IArrayModifiersList";
		}
	}
}
