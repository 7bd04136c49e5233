
/*
 * Maps a lock statement's child back to the statement. Each lookup checks that the direct parent
 * is a lock statement node and that the child sits in the expected slot, and returns the parent or
 * null.
 */
namespace JetBrains.MelbeTra.Psi
{
	public sealed class LockStatementNavigator
	{
		private LockStatementNavigator()
		{
		}

		/// <summary>
		/// Matches only the lock's body statement.
		/// </summary>
		public static ILockStatement GetByBody(IStatement param)
		{
			if (param == null)
				return null;
			// The cast throws InvalidCastException for an implementation that is not a
			// CompositeElement, rather than returning null.
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.LockStatementStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_BODY)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (ILockStatement) target;
		}

		/// <summary>
		/// Matches only the locked expression slot, role 37, not the body.
		/// </summary>
		public static ILockStatement GetByMonitor(IExpression param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.LockStatementStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 37)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (ILockStatement) target;
		}
	}
}
