/*
 * Represents a user-declared type usage whose only recognized child is a reference name, tagged
 * with role 101. TypeName and TypeNameNode read that child through two different interfaces.
 * SetTypeName and SetTypeNameNode insert, replace or delete it while holding a write lock created
 * per call. No leading keyword is expected, so the setters examine the first filtered child
 * directly.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	internal class UserDeclaredTypeUsageStub : VBCompositeElement, IUserDeclaredTypeUsageNode, IDeclaredTypeUsageNode, IVBTreeNode, ITreeNode, IUserDeclaredTypeUsage, IVBElement, IElement
	{
		public const short TYPE_NAME = 101;

		internal UserDeclaredTypeUsageStub() : base(ElementType.USER_DECLARED_TYPE_USAGE)
		{
		}

		public override void Accept(ElementVisitor visitor)
		{
			visitor.VisitUserDeclaredTypeUsage(this);
		}

		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitUserDeclaredTypeUsageNode(this);
		}

		public override short GetChildRole(TreeElement child)
		{
			// Only REFERENCE_NAME children get role 101; everything else gets 0 and is invisible
			// to the getters.
			if (child.type == ElementType.REFERENCE_NAME)
			{
				return 101;
			}
			return 0;
		}

		public IReferenceName TypeName
		{
			get
			{
				// Null when no reference-name child is present.
				return ((IReferenceName)(object)(FindChildByRole((short)101)));
			}
		}

		public IReferenceNameNode TypeNameNode
		{
			get
			{
				return ((IReferenceNameNode)(object)(FindChildByRole((short)101)));
			}
		}

		public virtual IReferenceName SetTypeName(IReferenceName param)
		{
			WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
			try
			{
				TreeElement prev = null;
				TreeElement child;
				child = GetNextFilteredChild(prev);
				TreeElement resultElem = null;
				child = GetNextFilteredChild(prev);
				// No filtered children. A non-null param is added with prev still null as the
				// anchor. A null param leaves the node unchanged and returns null.
				if (child == null)
				{
					if (param == null)
					{
						return null;
					}
					resultElem = prev = (TreeElement)(object)ModificationUtil.AddChildAfter(this, prev, (ITreeNode)(object)param);
				}
				else if (child.type == ElementType.REFERENCE_NAME)
				{
					// The first child is the reference name. A non-null param replaces it and the
					// resulting node is returned. A null param deletes it and the method returns
					// null.
					if (param != null)
					{
						// we replace it
						resultElem = prev = (TreeElement)(object)ModificationUtil.ReplaceChild(child, (ITreeNode)(object)param);
					}
					else
					{
						// else delete it
						prev = GetNextFilteredChild(child);
						ModificationUtil.DeleteChild(child);
					}
				}
				else
				{
					// The first child is something else. A non-null param is inserted before it,
					// so the name becomes the first child. A null param changes nothing.
					if (param == null)
					{
						return null;
					}
					resultElem = (TreeElement)(object)ModificationUtil.AddChildBefore(child, (ITreeNode)(object)param);
					prev = child;
				}
				return (IReferenceName)(object)resultElem;
			}
			finally
			{
				{
					// Disposing the cookie in finally releases the lock on every path, including
					// the early returns.
					cookie.Dispose();
				}
			}
		}

		public virtual IReferenceNameNode SetTypeNameNode(IReferenceNameNode param)
		{
			// Follows the same steps as SetTypeName but takes and returns IReferenceNameNode, so
			// the two setters should be kept in step.
			WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
			try
			{
				TreeElement prev = null;
				TreeElement child;
				child = GetNextFilteredChild(prev);
				TreeElement resultElem = null;
				child = GetNextFilteredChild(prev);
				if (child == null)
				{
					if (param == null)
					{
						return null;
					}
					resultElem = prev = (TreeElement)(object)ModificationUtil.AddChildAfter(this, prev, param);
				}
				else if (child.type == ElementType.REFERENCE_NAME)
				{
					if (param != null)
					{
						// we replace it
						resultElem = prev = (TreeElement)(object)ModificationUtil.ReplaceChild(child, param);
					}
					else
					{
						// else delete it
						prev = GetNextFilteredChild(child);
						ModificationUtil.DeleteChild(child);
					}
				}
				else
				{
					if (param == null)
					{
						return null;
					}
					resultElem = (TreeElement)(object)ModificationUtil.AddChildBefore(child, param);
					prev = child;
				}
				return (IReferenceNameNode)(object)resultElem;
			}
			finally
			{
				{
					cookie.Dispose();
				}
			}
		}

		public override string ToString()
		{
			return "IUserDeclaredTypeUsage";
		}
	}
}
