
/*
 * Finds the invocation expression that owns a given argument or invoked expression by checking
 * parent types and child roles, and returns null as soon as one of them does not match or the
 * input is null.
 */
namespace JetBrains.MelbeTra.Psi
{
	public sealed class InvocationExpressionNavigator
	{
		private InvocationExpressionNavigator()
		{
		}

		/// <summary>
		/// Takes two steps: the argument must sit in an ArgumentListStub under CSHARP_ARGUMENT, and
		/// that list must sit in an InvocationExpressionStub under numeric role 37.
		/// </summary>
		public static IInvocationExpression GetByArgument(IArgument param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.ArgumentListStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_ARGUMENT)
					return null;
				target = target.parent;
			}
			else
				return null;
			if (target.parent is Psi.Impl.Tree.InvocationExpressionStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 37)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IInvocationExpression) target;
		}

		/// <summary>
		/// Takes a single step, so only an expression that is a direct child of an
		/// InvocationExpressionStub in role 35 passes; any deeper descendant returns null.
		/// </summary>
		public static IInvocationExpression GetByInvokedExpression(IExpression param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.InvocationExpressionStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 35)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IInvocationExpression) target;
		}
	}
}
