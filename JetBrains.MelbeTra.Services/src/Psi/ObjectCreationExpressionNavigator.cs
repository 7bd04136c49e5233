
/*
 * Finds the object creation expression that encloses an argument or a type name by climbing parent
 * links two levels. At each level it checks both the parent's node class and the role the child
 * fills in that parent. A null input or any mismatch gives null, so a non-null result means the
 * input sits in exactly that slot.
 */
namespace JetBrains.MelbeTra.Psi
{
	public sealed class ObjectCreationExpressionNavigator
	{
		private ObjectCreationExpressionNavigator()
		{
		}

		/// <summary>
		/// An argument list counts only in role 38 of the creation expression.
		/// </summary>
		public static IObjectCreationExpression GetByArgument(IArgument param)
		{
			if (param == null)
				return null;
			// The implementation node type exposes the raw parent link and GetChildRole, which the
			// steps below need.
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.ArgumentListStub) 
			{
				// Only a child in the argument role passes, so other children of the list give
				// null.
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_ARGUMENT)
					return null;
				target = target.parent;
			}
			else
				return null;
			// Second level: the argument list itself must be a child of a creation expression.
			if (target.parent is Psi.Impl.Tree.ObjectCreationExpressionStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 38)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IObjectCreationExpression) target;
		}

		/// <summary>
		/// The name must sit in a declared type usage, which must fill the creation expression's
		/// type slot.
		/// </summary>
		public static IObjectCreationExpression GetByReferenceName(IReferenceName param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			// The name must be the type child of a declared type usage, not some other part of it.
			if (target.parent is Psi.Impl.Tree.DeclaredTypeUsageStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_TYPE)
					return null;
				target = target.parent;
			}
			else
				return null;
			// The same type role is then required one level up, in the creation expression.
			if (target.parent is Psi.Impl.Tree.ObjectCreationExpressionStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_TYPE)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IObjectCreationExpression) target;
		}
	}
}
