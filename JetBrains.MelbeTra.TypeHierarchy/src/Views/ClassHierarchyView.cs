/*
 * Exposes the combined class hierarchy of one type as a type-hierarchy view, with
 * HierarchyTreeStructure wrapped in CachedTreeStructure and the same type as the main element.
 */
namespace JetBrains.MelbeTra.TypeHierarchy.Views
{
	using JetBrains.MelbeTra.Psi;
	using JetBrains.MelbeTra.TypeHierarchy.TreeStructure;
	using JetBrains.MelbeTra.TypeHierarchy.TypeHierarchy.Views;
	using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

	internal class ClassHierarchyView : ITypeHierarchyView
	{
		IAbstractTreeStructure myTreeStructure;
    ITypeElement myElement;

		public ClassHierarchyView(ITypeElement element)
		{
      myElement = element;

			myTreeStructure = new CachedTreeStructure(element,new HierarchyTreeStructure(element));
		}

		public TypeHierarchyViewType ViewType
		{
			get
			{
				return TypeHierarchyViewType.CLASS_HIERARCHY;
			}
		}

		public IAbstractTreeStructure TreeStructure
		{
			get
			{
				return myTreeStructure;
			}
		}

		public ITypeElement HierarchyStartElement
		{
			get
			{
				return myElement;
			}
		}

    /// <summary>
    /// Returns a fixed prefix that ends in a space.
    /// </summary>
    public string TabTitle
		{
			get
			{
				return "Hierarchy for ";
			}
		}

		/// <summary>
		/// Builds a new view for the same type, so all cached children and presentations are
		/// computed again.
		/// </summary>
		public ITypeHierarchyView Refresh()
		{
			return new ClassHierarchyView(myElement);
		}

		public ITypeHierarchyView CreateForElement(ITypeElement element)
		{
			return new ClassHierarchyView(element);
		}
	}
}
