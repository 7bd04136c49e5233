
/*
 * Navigates from an initializer or a type name up to the local variable declarations that own
 * them. GetByInitial takes one parent step, checked against the CSHARP_INITIALIZER role.
 * GetByScalarTypeName mirrors the local-constant lookup: it climbs two levels and collects
 * declarations from the multiple declaration it reaches.
 */
namespace JetBrains.MelbeTra.Psi
{
	public sealed class LocalVariableDeclarationNavigator
	{
		private LocalVariableDeclarationNavigator()
		{
		}

		public static ILocalVariableDeclaration GetByInitial(IVariableInitializer param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.LocalVariableDeclarationStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_INITIALIZER)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (ILocalVariableDeclaration) target;
		}

		/// <summary>
		/// As with constants, a null input returns null, while a type or role mismatch at either
		/// level returns a new empty array.
		/// </summary>
		public static ILocalVariableDeclaration[] GetByScalarTypeName(IReferenceName param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.TypeUsageStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_TYPE)
					return new ILocalVariableDeclaration[0];
				target = target.parent;
			}
			else
				return new ILocalVariableDeclaration[0];
			if (target.parent is Psi.Impl.Tree.MultipleLocalVariableDeclarationStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_TYPE)
					return new ILocalVariableDeclaration[0];
				target = target.parent;
			}
			else
				return new ILocalVariableDeclaration[0];
			ILocalVariableDeclaration[] _result = EmptyArrays.EMPTY_ILocalVariableDeclaration;
			// The children are read from the MultipleLocalVariableDeclarationStub two levels up,
			// using role 36 rather than the 37 used for constants.
			_result = (ILocalVariableDeclaration[]) target.FindChildrenByRole((Psi.Impl.Tree.ChildRole) (System.Int16) 36, _result);
			return _result;
		}
	}
}
