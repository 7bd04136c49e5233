/*
 * Represents an Implements clause. GetChildRole tags the Implements keyword token with 101, each
 * predefined or user-declared type usage with 30, and each comma with 5. Comma and ImplementsTypes
 * return every child with their role, in order, as arrays. ImplementsKeyword returns the first
 * child with role 101, or null if there is none.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	internal class TypeImplementsClauseStub : VBCompositeElement, ITypeImplementsClauseNode, IVBTreeNode, ITreeNode, IElement
	{
		public const short IMPLEMENTS_KEYWORD = 101;

		public const short VB_TYPE_USAGE = 30;

		public const short VB_COMMA = 5;

		/// <summary>
		/// The two type-usage node types that get role 30 and are therefore listed by
		/// ImplementsTypes.
		/// </summary>
		private static readonly NodeTypeSet CHILD_ROLE_0;

		static TypeImplementsClauseStub()
		{
			NodeType[] array = new NodeType[2];
			array[0] = ElementType.PREDEFINED_DECLARED_TYPE_USAGE;
			array[1] = ElementType.USER_DECLARED_TYPE_USAGE;
			CHILD_ROLE_0 = new NodeTypeSet(array);
		}

		internal TypeImplementsClauseStub() : base(ElementType.TYPE_IMPLEMENTS_CLAUSE)
		{
		}

		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitTypeImplementsClauseNode(this);
		}

		public override short GetChildRole(TreeElement child)
		{
			// The type-usage check runs before the token checks. Any other child gets role 0 and
			// appears in none of the properties.
			if (CHILD_ROLE_0[child.type])
			{
				return 30;
			}
			if (child.type == TokenType.IMPLEMENTS_KEYWORD)
			{
				return 101;
			}
			if (child.type == TokenType.COMMA)
			{
				return 5;
			}
			return 0;
		}

		public ITokenNode[] Comma
		{
			get
			{
				// With no commas, such as when only one type is listed, the supplied empty array
				// is returned rather than null.
				return ((ITokenNode[])(object)(FindChildrenByRole((short)5, EmptyArrays.EMPTY_ITokenNode)));
			}
		}

		public ITokenNode ImplementsKeyword
		{
			get
			{
				return ((ITokenNode)(object)(FindChildByRole((short)101)));
			}
		}

		public IDeclaredTypeUsageNode[] ImplementsTypes
		{
			get
			{
				// Casts the role-30 children to IDeclaredTypeUsageNode; both node types in
				// CHILD_ROLE_0 are read through that single interface.
				return ((IDeclaredTypeUsageNode[])(object)(FindChildrenByRole((short)30, EmptyArrays.EMPTY_IDeclaredTypeUsageNode)));
			}
		}

		public virtual IDeclaredTypeUsageNode AddImplementsTypeBefore(IDeclaredTypeUsageNode param, IDeclaredTypeUsageNode anchor)
		{
			throw new System.NotImplementedException("AddImplementsTypeBefore");
		}

		public virtual IDeclaredTypeUsageNode AddImplementsTypeAfter(IDeclaredTypeUsageNode param, IDeclaredTypeUsageNode anchor)
		{
			throw new System.NotImplementedException("AddImplementsTypeAfter");
		}

		public virtual void RemoveImplementsType(IDeclaredTypeUsageNode param)
		{
			throw new System.NotImplementedException("RemoveImplementsType");
		}

		public override string ToString()
		{
			return "ITypeImplementsClause";
		}
	}
}
