
/*
 * Static lookups that climb from a child node to the method declaration holding it, checking at
 * each level that the parent is the expected stub type and that the child fills the expected role
 * in it. A null argument or any failed check yields null rather than a partial result. Each method
 * casts its argument to CompositeElement, so it must be passed a tree node of that kind.
 */
namespace JetBrains.MelbeTra.Psi
{
	public sealed class MethodDeclarationNavigator
	{
		private MethodDeclarationNavigator()
		{
		}

		/// <summary>
		/// Same four-level attribute walk as for interfaces, ending in a method declaration's
		/// attributes slot.
		/// </summary>
		public static IMethodDeclaration GetByAttribute(IAttribute param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.AttributeListStub) 
			{
				// The attribute must fill role 35 of its list; checking the role as well as the
				// parent type rejects a child of the right parent that sits in another slot.
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 35)
					return null;
				// target moves up only after both checks pass, so after the fourth level it is the
				// method declaration itself.
				target = target.parent;
			}
			else
				return null;
			if (target.parent is Psi.Impl.Tree.AttributeSectionStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 38)
					return null;
				target = target.parent;
			}
			else
				return null;
			if (target.parent is Psi.Impl.Tree.AttributeSectionListStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 35)
					return null;
				target = target.parent;
			}
			else
				return null;
			if (target.parent is Psi.Impl.Tree.MethodDeclarationStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_ATTRIBUTES)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IMethodDeclaration) target;
		}

		/// <summary>
		/// Only the method's block slot matches; blocks nested deeper return null.
		/// </summary>
		public static IMethodDeclaration GetByBody(IBlock param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.MethodDeclarationStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_BLOCK)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IMethodDeclaration) target;
		}

		/// <summary>
		/// The parameter must be in a formal parameter list that fills role 41 of the method.
		/// </summary>
		public static IMethodDeclaration GetByParameterDeclaration(IParameterDeclaration param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.FormalParameterListStub) 
			{
				// A parameter whose parent is a formal parameter list but whose role there is not
				// CSHARP_PARAMETER returns null.
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_PARAMETER)
					return null;
				target = target.parent;
			}
			else
				return null;
			if (target.parent is Psi.Impl.Tree.MethodDeclarationStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 41)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IMethodDeclaration) target;
		}
	}
}
