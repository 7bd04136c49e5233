using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	///<summary>Navigator for IStructDeclaration</summary>
	public sealed class StructDeclarationNavigator
	{
		/// <summary>
		/// The private constructor keeps this static-only class from being instantiated.
		/// </summary>
		private StructDeclarationNavigator() {}
		///<summary>Navigate from specific node to parent IStructDeclaration by looking a fixed number of levels up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IStructDeclaration, or null if navigation wasn't possible</returns>
		public static IStructDeclaration GetByAttribute(IAttribute param)
		{
			if (param == null)
				return null;

			// The attribute must sit four levels below the struct: attribute list, section,
			// section list, then struct.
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
				// Inside a section the attribute list is held in the item role, unlike the element
				// role at the other levels.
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

			if (ret.parent is StructDeclarationStub)
			{
				// The section list must fill the attributes role of the struct itself.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_ATTRIBUTES)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IStructDeclaration)ret;
		}

		///<summary>Navigate from specific node to parent IStructDeclaration by looking a fixed number of levels up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IStructDeclaration, or null if navigation wasn't possible</returns>
		public static IStructDeclaration GetByConstantDeclaration(IConstantDeclaration param)
		{
			if (param == null)
				return null;

			// A constant is reached through a multiple-constant group, then the class body, then
			// the struct.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is MultipleConstantDeclarationStub)
			{
				// The constant must be in the declaration role of its group.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_DECLARATION)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			if (ret.parent is ClassBodyStub)
			{
				// The group must sit in the content role of the class body.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_CONTENT)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			if (ret.parent is StructDeclarationStub)
			{
				// Every member path ends by requiring the class body to fill the struct's block
				// role.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_BLOCK)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IStructDeclaration)ret;
		}

		///<summary>Navigate from specific node to parent IStructDeclaration by looking a fixed number of levels up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IStructDeclaration, or null if navigation wasn't possible</returns>
		public static IStructDeclaration GetByConstructorDeclaration(IConstructorDeclaration param)
		{
			if (param == null)
				return null;

			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is ClassBodyStub)
			{
				// A constructor must hold the member role in the class body.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_MEMBER)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			if (ret.parent is StructDeclarationStub)
			{
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_BLOCK)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IStructDeclaration)ret;
		}

		///<summary>Navigate from specific node to parent IStructDeclaration by looking a fixed number of levels up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IStructDeclaration, or null if navigation wasn't possible</returns>
		public static IStructDeclaration GetByEventDeclaration(IEventDeclaration param)
		{
			if (param == null)
				return null;

			// An event is reached through its multiple-event group before the class body.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is MultipleEventDeclarationStub)
			{
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_DECLARATION)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			if (ret.parent is ClassBodyStub)
			{
				// Event groups are held in the item role of the class body, unlike constant groups
				// in the content role.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_ITEM)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			if (ret.parent is StructDeclarationStub)
			{
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_BLOCK)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IStructDeclaration)ret;
		}

		///<summary>Navigate from specific node to parent IStructDeclaration by looking a fixed number of levels up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IStructDeclaration, or null if navigation wasn't possible</returns>
		public static IStructDeclaration GetByFieldDeclaration(IFieldDeclaration param)
		{
			if (param == null)
				return null;

			// A field is reached through its multiple-field group before the class body.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is MultipleFieldDeclarationStub)
			{
				// Inside the group the field takes the item role.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_ITEM)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			if (ret.parent is ClassBodyStub)
			{
				// The field group must take the fields role of the class body.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_FIELDS)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			if (ret.parent is StructDeclarationStub)
			{
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_BLOCK)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IStructDeclaration)ret;
		}

		///<summary>Navigate from specific node to parent IStructDeclaration by looking a fixed number of levels up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IStructDeclaration, or null if navigation wasn't possible</returns>
		public static IStructDeclaration GetByIndexerDeclaration(IIndexerDeclaration param)
		{
			if (param == null)
				return null;

			// An indexer is a direct child of the class body, so the path is two levels deep.
			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is ClassBodyStub)
			{
				// The indexer must hold the indexer role in the class body.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_INDEXER)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			if (ret.parent is StructDeclarationStub)
			{
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_BLOCK)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IStructDeclaration)ret;
		}

		///<summary>Navigate from specific node to parent IStructDeclaration by looking a fixed number of levels up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IStructDeclaration, or null if navigation wasn't possible</returns>
		public static IStructDeclaration GetByMethodDeclaration(IMethodDeclaration param)
		{
			if (param == null)
				return null;

			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			// A method must hold the method role in the class body.
			if (ret.parent is ClassBodyStub)
			{
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_METHOD)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			if (ret.parent is StructDeclarationStub)
			{
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_BLOCK)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IStructDeclaration)ret;
		}

		///<summary>Navigate from specific node to parent IStructDeclaration by looking a fixed number of levels up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IStructDeclaration, or null if navigation wasn't possible</returns>
		public static IStructDeclaration GetByNestedTypeDeclaration(ITypeDeclaration param)
		{
			if (param == null)
				return null;

			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is ClassBodyStub)
			{
				// A nested type must hold the type-declaration role in the class body.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_TYPE_DECLARATION)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			if (ret.parent is StructDeclarationStub)
			{
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_BLOCK)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IStructDeclaration)ret;
		}

		///<summary>Navigate from specific node to parent IStructDeclaration by looking a fixed number of levels up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IStructDeclaration, or null if navigation wasn't possible</returns>
		public static IStructDeclaration GetByOperatorDeclaration(IOperatorDeclaration param)
		{
			if (param == null)
				return null;

			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is ClassBodyStub)
			{
				// An operator must hold the declaration role in the class body.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_DECLARATION)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			if (ret.parent is StructDeclarationStub)
			{
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_BLOCK)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IStructDeclaration)ret;
		}

		///<summary>Navigate from specific node to parent IStructDeclaration by looking a fixed number of levels up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found IStructDeclaration, or null if navigation wasn't possible</returns>
		public static IStructDeclaration GetByPropertyDeclaration(IPropertyDeclaration param)
		{
			if (param == null)
				return null;

			CompositeElement ret = (Psi.Impl.Tree.CompositeElement)param;
			if (ret.parent is ClassBodyStub)
			{
				// A property must hold the property role in the class body.
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_PROPERTY)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			if (ret.parent is StructDeclarationStub)
			{
				if (ret.parent.GetChildRole(ret) == ChildRole.CSHARP_BLOCK)
					ret = ret.parent;
				else
					return null;
			}
			else
				return null;

			return (IStructDeclaration)ret;
		}

	}
}
