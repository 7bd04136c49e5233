using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	///<summary>Navigator for ISignOperatorDeclaration</summary>
	public sealed class SignOperatorDeclarationNavigator
	{
		/// <summary>
		/// The private constructor keeps this static-only class from being instantiated.
		/// </summary>
		private SignOperatorDeclarationNavigator() {}
		///<summary>Navigate from specific node to parent ISignOperatorDeclaration by looking a fixed number of levels up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found ISignOperatorDeclaration, or null if navigation wasn't possible</returns>
		public static ISignOperatorDeclaration GetByAttribute(IAttribute param)
		{
			if (param == null)
				return null;

			// The attribute must sit four levels below the operator: attribute list, section,
			// section list, then operator.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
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
				// Inside a section the attribute list is held in the item role, not the element
				// role used at the other levels.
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

			if (ret.parent is SignOperatorDeclarationStub)
			{
				// The section list must fill the attributes role of the operator declaration.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_ATTRIBUTES)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (ISignOperatorDeclaration)ret;
		}

		///<summary>Navigate from specific node to parent ISignOperatorDeclaration by looking only one level up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found ISignOperatorDeclaration, or null if navigation wasn't possible</returns>
		public static ISignOperatorDeclaration GetByBody(IBlock param)
		{
			if (param == null)
				return null;

			// The block must be the operator's direct child in the block role.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is SignOperatorDeclarationStub)
			{
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_BLOCK)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (ISignOperatorDeclaration)ret;
		}

		///<summary>Navigate from specific node to parent ISignOperatorDeclaration by looking a fixed number of levels up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found ISignOperatorDeclaration, or null if navigation wasn't possible</returns>
		public static ISignOperatorDeclaration GetByParameterDeclaration(IParameterDeclaration param)
		{
			if (param == null)
				return null;

			// A parameter reaches the operator through the formal parameter list, so the path is
			// two levels deep.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is FormalParameterListStub)
			{
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_PARAMETER)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			if (ret.parent is SignOperatorDeclarationStub)
			{
				// The parameter list must fill the parameter-list role; a parameter list in any
				// other role returns null.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_PARAMETER_LIST)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (ISignOperatorDeclaration)ret;
		}

	}
}
