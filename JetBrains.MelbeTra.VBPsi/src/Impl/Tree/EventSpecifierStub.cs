/*
 * Models a VB event specifier node whose children are a base (an identifier or the MyBase
 * keyword), a dot, and a member-name identifier, in that order. GetChildRole gives each child a
 * role number by walking the filtered children in that order, and the Base, Dot and MemberName
 * properties look children up by those roles. SetMemberName walks the same order under a write
 * lock and then changes the identifier after the dot.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.VB.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	internal class EventSpecifierStub : VBCompositeElement, IEventSpecifierNode
	{
		internal EventSpecifierStub()
			: base(ElementType.EVENT_SPECIFIER)
		{
		}

		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitEventSpecifierNode(this);
		}

		/// <summary>
		/// MyBase and dot tokens get BASE or DOT wherever they sit. Any other child gets a role
		/// only by position in the base, dot, identifier walk: a leading identifier gets BASE and
		/// the identifier after the dot gets MEMBER_NAME. An out-of-order child, a missing child or
		/// a child with another parent gives 0.
		/// </summary>
		public override short GetChildRole(TreeElement child)
		{
			if (child.type == TokenType.MYBASE_KEYWORD)
			{
				return BASE;
			}
			if (child.type == TokenType.DOT)
			{
				return DOT;
			}
			TreeElement node = GetNextFilteredChild(null);
			if (node == null)
			{
				return 0;
			}
			if (child.parent != this)
			{
				return 0;
			}
			if (node.type == ElementType.V_B_IDENTIFIER)
			{
				if (node == child)
				{
					return BASE;
				}
				node = GetNextFilteredChild(node);
				if (node == null) return 0;
			}
			else if (node.type == TokenType.MYBASE_KEYWORD)
			{
				if (node == child)
				{
					return BASE;
				}
				node = GetNextFilteredChild(node);
				if (node == null) return 0;
			}
			else
			{
				return 0;
			}
			if (node.type == TokenType.DOT)
			{
				if (node == child)
				{
					return DOT;
				}
				node = GetNextFilteredChild(node);
				if (node == null) return 0;
			}
			else
			{
				return 0;
			}
			if (node.type == ElementType.V_B_IDENTIFIER)
			{
				if (node == child)
				{
					return MEMBER_NAME;
				}
				node = GetNextFilteredChild(node);
				if (node == null) return 0;
			}
			else
			{
				return 0;
			}
			return 0;
		}

		public IVBTreeNode Base
		{
			get
			{
				return (IVBTreeNode) FindChildByRole(BASE);
			}
		}

		public ITokenNode Dot
		{
			get
			{
				return (ITokenNode) FindChildByRole(DOT);
			}
		}

		public IVBIdentifierNode MemberName
		{
			get
			{
				return (IVBIdentifierNode) FindChildByRole(MEMBER_NAME);
			}
		}

		/// <summary>
		/// Returns the inserted or replacing identifier. Returns null when there is no base
		/// followed by a dot, or when param is null.
		/// </summary>
		public virtual IVBIdentifierNode SetMemberName(IVBIdentifierNode param)
		{
			// The cookie lasts until the end of the using block, so every tree change below
			// happens inside it.
			using (WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement refChild = null;
				TreeElement node = GetNextFilteredChild(refChild);
				TreeElement result = null;
				node = GetNextFilteredChild(refChild);
				if (node.type == ElementType.V_B_IDENTIFIER)
				{
					node = GetNextFilteredChild(refChild);
					if (node == null) return (IVBIdentifierNode) result;
					if (node.type == ElementType.V_B_IDENTIFIER)
					{
						refChild = node;
					}
					else
					{
						return (IVBIdentifierNode) result;
					}
				}
				else if (node.type == TokenType.MYBASE_KEYWORD)
				{
					node = GetNextFilteredChild(refChild);
					if (node == null) return (IVBIdentifierNode) result;
					if (node.type == TokenType.MYBASE_KEYWORD)
					{
						refChild = node;
					}
					else
					{
						return (IVBIdentifierNode) result;
					}
				}
				else
				{
					return null;
				}
				node = GetNextFilteredChild(refChild);
				if (node == null) return (IVBIdentifierNode) result;
				if (node.type == TokenType.DOT)
				{
					refChild = node;
				}
				else
				{
					return (IVBIdentifierNode) result;
				}
				node = GetNextFilteredChild(refChild);
				// Nothing follows the dot, so the name is appended after it.
				if (node == null)
				{
					if (param == null) return null;
					result = refChild = (TreeElement)ModificationUtil.AddChildAfter(this, refChild, param);
				}
				else if (node.type == ElementType.V_B_IDENTIFIER)
				{
					// A non-null param replaces the existing name, and a null param deletes it.
					if (param != null)
					{
						result = refChild = (TreeElement)ModificationUtil.ReplaceChild(node, param);
					}
					else
					{
						refChild = GetNextFilteredChild(node);
						ModificationUtil.DeleteChild(node);
					}
				}
				else
				{
					if (param == null) return null;
					// Some other node follows the dot, so the name is inserted before that node.
					result = (TreeElement)ModificationUtil.AddChildBefore(node, param);
					refChild = node;
				}
				return (IVBIdentifierNode) result;
			}
		}

		public override string ToString()
		{
			return "IEventSpecifier";
		}

		/// <summary>
		/// Role numbers used by GetChildRole and FindChildByRole. 0 means the child has no role.
		/// </summary>
		public const short BASE = 101;
		public const short DOT = 103;
		public const short MEMBER_NAME = 104;
	}
}
