using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	///<summary>Navigator for IPropertyDeclaration</summary>
	public sealed class PropertyDeclarationNavigator
	{
		/// <summary>
		/// The private constructor keeps this class from being instantiated; it only holds static
		/// lookups.
		/// </summary>
		private PropertyDeclarationNavigator() {}
		///<summary>Navigate from specific node to parent IPropertyDeclaration by looking only one level up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IPropertyDeclaration, or null if navigation wasn't possible</returns>
		public static IPropertyDeclaration GetByAccessorDeclaration(IAccessorDeclaration param)
		{
			// A null start node yields null rather than an exception, so callers can chain
			// lookups.
			if (param == null)
				return null;

			// The node must be a CompositeElement at runtime, or this cast throws
			// InvalidCastException.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is PropertyDeclarationStub)
			{
				// An accessor counts only when its parent holds it in the member role; any other
				// role means it is not this property's accessor.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_MEMBER)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			// The cast succeeds only because the parent was just checked to be a
			// PropertyDeclarationStub.
			return (IPropertyDeclaration)ret;
		}

		///<summary>Navigate from specific node to parent IPropertyDeclaration by looking a fixed number of levels up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IPropertyDeclaration, or null if navigation wasn't possible</returns>
		public static IPropertyDeclaration GetByAttribute(IAttribute param)
		{
			if (param == null)
				return null;

			// The attribute must sit four levels below the property: attribute list, section,
			// section list, then property.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			// Each step returns null as soon as the parent kind or child role does not match, so a
			// partial path never yields a result.
			if (ret.parent is AttributeListStub)
			{
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_ELEMENT)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			if (ret.parent is AttributeSectionStub)
			{
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_ITEM)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			if (ret.parent is AttributeSectionListStub)
			{
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_ELEMENT)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			if (ret.parent is PropertyDeclarationStub)
			{
				// The section list must fill the attributes role, so an attribute list found
				// elsewhere under the property is rejected.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_ATTRIBUTES)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IPropertyDeclaration)ret;
		}

		///<summary>Navigate from specific node to parent IPropertyDeclaration by looking a fixed number of levels up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IPropertyDeclaration, or null if navigation wasn't possible</returns>
		public static IPropertyDeclaration GetByScalarTypeName(IReferenceName param)
		{
			if (param == null)
				return null;

			// A reference name reaches the property through its type usage, so the path is two
			// levels deep.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is TypeUsageStub)
			{
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_TYPE)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			if (ret.parent is PropertyDeclarationStub)
			{
				// Both levels use the type role; a reference name placed under the type usage in
				// another role is rejected at the first step.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_TYPE)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IPropertyDeclaration)ret;
		}

	}
}
