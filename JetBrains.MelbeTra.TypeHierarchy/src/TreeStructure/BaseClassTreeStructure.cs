/*
 * Supplies the supertype tree of a type: each item's children are the resolved type elements of
 * its direct supertypes, so the tree grows upward from the root type toward its bases. Only the
 * root is expanded at first.
 */
namespace JetBrains.MelbeTra.TypeHierarchy.TreeStructure
{
	using System.Collections;
	using JetBrains.MelbeTra.Psi;

	internal class BaseClassTreeStructure : TreeStructureBase
	{
		private readonly TypeElementItem myRootItem;

		public override TypeElementItem RootInternal
		{
			get
			{
				return myRootItem;
			}
		}

		public BaseClassTreeStructure(ITypeElement root)
		{
			myRootItem = new TypeElementItem(root);
		}

		public override ArrayList GetChildrenInternal(TypeElementItem item)
		{
			ArrayList result = new ArrayList();
      ITypeElement typeElement = item.TypeElement;

			// An invalid element yields no children, which also makes CanHaveChildernInternal
			// false for it.
			if (typeElement.IsValid())
			{
				foreach (IDeclaredType type in typeElement.GetSuperTypes())
				{
					// A supertype that does not resolve gives null here and is skipped.
					ITypeElement baseTypeElement = type.GetTypeElement();
					//in "interface" case don't add object type
					if (baseTypeElement != null)
						if (!(typeElement is IInterface) || (baseTypeElement != baseTypeElement.GetManager().Predefined.Type.Object.GetTypeElement()))
							result.Add(new TypeElementItem(baseTypeElement));
				}
			}
			return result;	
		}

		public override bool CanHaveChildernInternal(TypeElementItem item)
		{
			return GetChildrenInternal(item).Count > 0;
		}

		public override bool IsInitiallyExpandedInternal(TypeElementItem item)
		{
			return AreChildrenEquivalent(this.Root, item);
		}
	}
}
