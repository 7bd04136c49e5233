
/*
 * Static lookups that climb from a child node to its enclosing namespace declaration, each step
 * checking the parent's stub type and the role the child fills in it. Every walk ends by going
 * from a namespace body, held in the CSHARP_BLOCK slot, to the declaration. The walks differ in
 * the role checked inside the body: 36 for the using list, 37 for a nested namespace and 38 for a
 * type declaration. A null argument or any failed check returns null.
 */
namespace JetBrains.MelbeTra.Psi
{
	public sealed class NamespaceDeclarationNavigator
	{
		private NamespaceDeclarationNavigator()
		{
		}

		/// <summary>
		/// A using directive reaches the namespace through the using list, then the namespace body,
		/// then the namespace's block slot.
		/// </summary>
		public static INamespaceDeclaration GetByImport(IUsingDirective param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.UsingListStub) 
			{
				// The using directive must fill role 35 of the using list before the walk moves on
				// to the body.
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 35)
					return null;
				target = target.parent;
			}
			else
				return null;
			if (target.parent is Psi.Impl.Tree.NamespaceBodyStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 36)
					return null;
				target = target.parent;
			}
			else
				return null;
			if (target.parent is Psi.Impl.Tree.NamespaceDeclarationStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_BLOCK)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (INamespaceDeclaration) target;
		}

		/// <summary>
		/// Returns the directly enclosing namespace of a nested namespace; role 37 in the body.
		/// </summary>
		public static INamespaceDeclaration GetByNamespaceDeclaration(INamespaceDeclaration param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			// The result is the parent declaration, never param itself, because the walk climbs
			// from param through the body that holds it.
			if (target.parent is Psi.Impl.Tree.NamespaceBodyStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 37)
					return null;
				target = target.parent;
			}
			else
				return null;
			if (target.parent is Psi.Impl.Tree.NamespaceDeclarationStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_BLOCK)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (INamespaceDeclaration) target;
		}

		/// <summary>
		/// Role 38 in the namespace body marks a type declaration.
		/// </summary>
		public static INamespaceDeclaration GetByTypeDeclaration(ITypeDeclaration param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.NamespaceBodyStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 38)
					return null;
				target = target.parent;
			}
			else
				return null;
			// A body in a slot other than CSHARP_BLOCK stops the walk with null.
			if (target.parent is Psi.Impl.Tree.NamespaceDeclarationStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_BLOCK)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (INamespaceDeclaration) target;
		}
	}
}
