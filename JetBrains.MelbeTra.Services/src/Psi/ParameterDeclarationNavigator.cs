
/*
 * Finds the parameter declaration that owns an attribute or a type name by climbing a fixed chain
 * of parents. For an attribute the chain runs attribute list, attribute section, section list,
 * then parameter. For a type name it runs type usage, then parameter. Each step checks the
 * parent's node class and the child's role, and a null input or any mismatch gives null.
 */
namespace JetBrains.MelbeTra.Psi
{
	public sealed class ParameterDeclarationNavigator
	{
		private ParameterDeclarationNavigator()
		{
		}

		/// <summary>
		/// Same four-level attribute walk, ending at a parameter's attributes slot.
		/// </summary>
		public static IParameterDeclaration GetByAttribute(IAttribute param)
		{
			if (param == null)
				return null;
			// The cast gives access to the parent link and GetChildRole used at every step.
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.AttributeListStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 35)
					return null;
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
			// Last step: the section list must be a parameter's attributes child, so attributes
			// elsewhere give null.
			if (target.parent is Psi.Impl.Tree.ParameterDeclarationStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_ATTRIBUTES)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IParameterDeclaration) target;
		}

		/// <summary>
		/// The type usage must fill the parameter's type slot for the name to count.
		/// </summary>
		public static IParameterDeclaration GetByScalarTypeName(IReferenceName param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			// The name must fill the type slot of a type usage.
			if (target.parent is Psi.Impl.Tree.TypeUsageStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_TYPE)
					return null;
				target = target.parent;
			}
			else
				return null;
			// That type usage must itself be the parameter's type child; other uses of the same
			// name give null.
			if (target.parent is Psi.Impl.Tree.ParameterDeclarationStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_TYPE)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IParameterDeclaration) target;
		}
	}
}
