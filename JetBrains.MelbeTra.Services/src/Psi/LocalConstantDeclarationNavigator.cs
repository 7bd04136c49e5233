
/*
 * Navigates from parts of a local constant declaration up to the declarations that contain them.
 * GetByScalarTypeName climbs from a type name through its type usage to the node that holds
 * several constants, and returns every declaration in that node. GetByValueExpression takes a
 * single step from an initializer expression to its declaration, under the
 * CSHARP_CONSTANT_EXPRESSION role.
 */
namespace JetBrains.MelbeTra.Psi
{
	public sealed class LocalConstantDeclarationNavigator
	{
		private LocalConstantDeclarationNavigator()
		{
		}

		/// <summary>
		/// A null input returns null, while a failed type or role check returns a new empty array,
		/// so callers must handle both results.
		/// </summary>
		public static ILocalConstantDeclaration[] GetByScalarTypeName(IReferenceName param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.TypeUsageStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_TYPE)
					return new ILocalConstantDeclaration[0];
				target = target.parent;
			}
			else
				return new ILocalConstantDeclaration[0];
			if (target.parent is Psi.Impl.Tree.MultipleLocalConstantDeclarationStub) 
			{
				// Both steps check the CSHARP_TYPE role: the name inside the type usage and the
				// type usage inside the multiple declaration.
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_TYPE)
					return new ILocalConstantDeclaration[0];
				target = target.parent;
			}
			else
				return new ILocalConstantDeclaration[0];
			ILocalConstantDeclaration[] _result = EmptyArrays.EMPTY_ILocalConstantDeclaration;
			// FindChildrenByRole gathers the multiple declaration's children with numeric role 37,
			// receiving the shared empty array, and its result is cast back to the typed array.
			// One shared type name can therefore map to several declarations.
			_result = (ILocalConstantDeclaration[]) target.FindChildrenByRole((Psi.Impl.Tree.ChildRole) (System.Int16) 37, _result);
			return _result;
		}

		public static ILocalConstantDeclaration GetByValueExpression(IExpression param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.LocalConstantDeclarationStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_CONSTANT_EXPRESSION)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (ILocalConstantDeclaration) target;
		}
	}
}
