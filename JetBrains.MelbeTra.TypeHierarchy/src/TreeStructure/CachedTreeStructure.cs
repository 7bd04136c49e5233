/*
 * Adapts a TreeStructureBase for the tree builder by wrapping each TypeElementItem in a
 * CachedTreeItem that one TypeElementCachePresenter gives text and an icon. Children are built
 * once per node, sorted, linked to their parent and kept in a table, so later calls return the
 * same item objects. A child equal to any item on its parent chain is marked duplicate and gets no
 * children, which keeps cycles from expanding without end.
 */
namespace JetBrains.MelbeTra.TypeHierarchy.TreeStructure
{
	using System.Collections;
	using JetBrains.MelbeTra.Psi;
	using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

	public class CachedTreeStructure : IAbstractTreeStructure
	{
		private TreeStructureBase myTreeStrucute;
		private TypeElementCachePresenter myCachePresenter;
		private CachedTreeItem myRootItem;

		/// <summary>
		/// Holds the child list of each node, keyed by the parent CachedTreeItem. GetChildren fills
		/// it lazily and CanHaveChildren reads it.
		/// </summary>
		private Hashtable myCache = new Hashtable();
		private IComparer myTypeElementComparer = new TypeElementComparer();

		public CachedTreeStructure(ITypeElement mainElement, TreeStructureBase treeStructure)
		{
			myTreeStrucute = treeStructure;
      TypeElementItem root = treeStructure.RootInternal;
			myCachePresenter = new TypeElementCachePresenter(mainElement);
			myRootItem = myCachePresenter.PresentCache(root, false);
		}

		public object Root
		{
			get
			{
				return myRootItem;
			}
		}

		public ICollection GetChildren(object o)
		{
			CachedTreeItem element = (CachedTreeItem) o;
			// Duplicates are leaves, so their subtree is never requested from the wrapped
			// structure.
			if (element.IsDuplicate)
				return new object[0];

			if (!myCache.ContainsKey(element))
			{
        ArrayList elements = new ArrayList(myTreeStrucute.GetChildrenInternal(element.TypeElementItem));
				elements.Sort(myTypeElementComparer);

				ArrayList result = new ArrayList();
				foreach (TypeElementItem child in elements)
				{
					bool isDuplicate = (IsDuplicate(child, element));
					CachedTreeItem item = myCachePresenter.PresentCache(child, isDuplicate);
					// PresentCache returns null for invalid elements, so they are dropped from the
					// list.
					if (item != null)
					{
						result.Add(item);
						item.Parent = element;
					}
				}
				myCache[element] = result;
			}
			
			return (ICollection) myCache[element];
		}

		/// <summary>
		/// Walks up from parent itself through the Parent links and returns true if any ancestor,
		/// including the direct parent, holds an item equal to o. Example: under A &gt; B, a child
		/// A is a duplicate.
		/// </summary>
		bool IsDuplicate(TypeElementItem o, CachedTreeItem parent)
		{
			while (parent != null && !o.Equals(parent.TypeElementItem))
				parent = parent.Parent;

			return parent != null;
		}

		public bool AreChildrenEquivalent(object child1, object child2)
		{
			return child1.Equals(child2);
		}

		public int GetChildEquivalenceHashCode(object child)
		{
			return child.GetHashCode();
		}

		public object SaveItem(object child)
		{
			return child;
		}

		public object RestoreItem(object child)
		{
			return child;
		}

		public bool CanHaveChildren(object o)
		{
			CachedTreeItem element = (CachedTreeItem) o;
			if (element.IsDuplicate)
				return false;
			
			// Once a node's children are cached, the answer comes from their count, after invalid
			// children were dropped.
			if (myCache.ContainsKey(element))
			{
        ICollection children = (ICollection) myCache[element];
				return children.Count > 0;
			}
			return myTreeStrucute.CanHaveChildren(element.TypeElementItem);
		}

		public bool IsInitiallyExpanded(object item)
		{
			CachedTreeItem element = (CachedTreeItem) item;
			return myTreeStrucute.IsInitiallyExpanded(element.TypeElementItem);
		}

		public bool AutoExpandSingleChild
		{
			get
			{
				return myTreeStrucute.AutoExpandSingleChild;
			}
		}

		private class TypeElementComparer : IComparer
		{
			//this methid describes the order in the resulting tree
			public int CompareEx(TypeElementItem x, TypeElementItem y)
			{
        // Orders items by kind first, then by ShortName. Example: children class Foo, struct Baz
        // and interface IBar sort as IBar (0), Baz (5), Foo (10). Sort uses only the sign of the
        // returned 10 or -10.
        int widthX = this.TypeWidth(x.TypeElement);
				int widthY = this.TypeWidth(y.TypeElement);

				if (widthX < widthY)
					return -10;
				else if (widthX > widthY)
					return 10;

				return x.TypeElement.ShortName.CompareTo(y.TypeElement.ShortName);
			}

			//gets the index of a concrete type among other types
			private int TypeWidth(ITypeElement x)
			{
				if (x is IInterface)
					return 0;
				else if (x is IStruct)
					return 5;
				else if (x is IClass)
					return 10;
				else
					return 20;
			}

			public int Compare(object x, object y)
			{
				return this.CompareEx((TypeElementItem) x, (TypeElementItem)y);
			}
		}
	}
}
