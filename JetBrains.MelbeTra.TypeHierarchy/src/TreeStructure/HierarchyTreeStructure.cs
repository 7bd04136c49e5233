/*
 * Builds a combined tree: the chain of base classes of the start type, from the topmost class down
 * to the start type, with the start type's inheritors below it. The constructor fixes the chain in
 * myParentPath, mapping each class to a one-item list that holds the class just below it. Items
 * off the chain get their inheritors as children, alternating between plain and wrapped items
 * level by level.
 */
namespace JetBrains.MelbeTra.TypeHierarchy.TreeStructure
{
	using System.Collections;
	using JetBrains.MelbeTra.Psi;
	using JetBrains.MelbeTra.Util;

	internal class HierarchyTreeStructure : TreeStructureBase
	{
		private readonly ITypeElement myStartElement;
		private TypeElementItem myRoot;
		private TreeStructureBase myInheritorStructure;

		private Hashtable myParentPath = new Hashtable();

		public HierarchyTreeStructure(ITypeElement startElement)
		{
			myStartElement = startElement;

			BaseClassTreeStructure class_structure = new BaseClassTreeStructure(myStartElement);
			myInheritorStructure = new InheritorTreeStructure(startElement);

			TypeElementItem item = class_structure.RootInternal, next;
			bool first_iteration = true;

			// Guards the walk against supertype cycles: an item seen before ends the loop.
			HashSet previous_elements = new HashSet();
			do
			{
				if (previous_elements.Contains(item))
					break;
				previous_elements.Add(item);

				ArrayList object_types = class_structure.GetChildrenInternal(item);
				next = null;
				// Only the first supertype that is a class continues the chain, in GetSuperTypes
				// order; interfaces are not followed.
				foreach (TypeElementItem type in object_types)
				{
					if (type.TypeElement is IClass)
					{
						next = type;
						break;
					}
				}
				if (next != null)
				{
					// Example: with C : B : A, where A has no class supertype, the first pass maps
					// B to a wrapped C and the second maps A to B. The third pass finds no class,
					// so the root is A. Because C is wrapped, its children come from the inheritor
					// search.
					if (first_iteration)
					{
						myParentPath[next] = new ArrayList(new TypeElementItem[] { new HierarchyInheritorsTypeElementItem(item.TypeElement) });
						first_iteration = false;
					}
					else
						myParentPath[next] = new ArrayList(new TypeElementItem[] {item});
					item = next;
				}
			}
			while (next != null);
			myRoot = item;
		}

		public override TypeElementItem RootInternal
		{
			get
			{
				return myRoot;
			}
		}

		public override ArrayList GetChildrenInternal(TypeElementItem item)
		{
			if (item is HierarchyInheritorsTypeElementItem)
				return myInheritorStructure.GetChildrenInternal(item);

			if (myParentPath.ContainsKey(item))
				return (ArrayList) myParentPath[item];
			ArrayList result = new ArrayList();
			foreach(TypeElementItem type in myInheritorStructure.GetChildrenInternal(item))
			{
				result.Add(new HierarchyInheritorsTypeElementItem(type.TypeElement));
			}
			return result;
		}

		public override bool CanHaveChildernInternal(TypeElementItem item)
		{
			if (!item.TypeElement.IsValid())
				return false;
			return ((!(item is HierarchyInheritorsTypeElementItem)) && myParentPath.ContainsKey(item)) || myInheritorStructure.CanHaveChildernInternal(item);
		}

		public override bool IsInitiallyExpandedInternal(TypeElementItem item)
		{
			return item.TypeElement == myStartElement || myParentPath.ContainsKey(item);
		}

		private class HierarchyInheritorsTypeElementItem : TypeElementItem
		{
			public HierarchyInheritorsTypeElementItem(ITypeElement typeElement) : base(typeElement) {}

			public override bool Equals(object obj)
			{
				return obj is HierarchyInheritorsTypeElementItem && this.TypeElement == ((TypeElementItem) obj).TypeElement;
			}

			public override bool HasExtraCompare
			{
				get
				{
					return true;
				}
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}
		}
	}
}
