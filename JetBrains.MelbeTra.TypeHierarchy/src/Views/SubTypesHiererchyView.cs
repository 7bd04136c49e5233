/*
 * Exposes the inheritors of one type as a type-hierarchy view, with InheritorTreeStructure wrapped
 * in CachedTreeStructure and the same type as the main element, so that type's non-duplicate icon
 * gets the overlay.
 */
namespace JetBrains.MelbeTra.TypeHierarchy.Views
{
	using JetBrains.MelbeTra.Psi;
	using JetBrains.MelbeTra.TypeHierarchy.TreeStructure;
	using JetBrains.MelbeTra.TypeHierarchy.TypeHierarchy.Views;
	using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

	internal class SubTypesHiererchyView : ITypeHierarchyView
  {
    IAbstractTreeStructure myTreeStructure;
    ITypeElement myElement;

    public SubTypesHiererchyView(ITypeElement element)
    {
      myElement = element;

      myTreeStructure = new CachedTreeStructure(element, new InheritorTreeStructure(element));
    }

    public TypeHierarchyViewType ViewType
    {
      get
      {
        return TypeHierarchyViewType.INHERITOR_HIERARCHY;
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

    public string TabTitle
    {
      get
      {
        return "Subtypes of ";
      }
    }

    /// <summary>
    /// Returns a new view for the same type instead of clearing caches, so the inheritor search
    /// runs again.
    /// </summary>
    public ITypeHierarchyView Refresh()
    {
      return new SubTypesHiererchyView(myElement);
    }

    /// <summary>
    /// The new view starts from the given type; this view is left unchanged.
    /// </summary>
    public ITypeHierarchyView CreateForElement(ITypeElement element)
    {
      return new SubTypesHiererchyView(element);
    }
  }
}
