/*
 * Exposes the supertypes of one type as a type-hierarchy view, with BaseClassTreeStructure wrapped
 * in CachedTreeStructure and the same type as the main element, so the root's icon gets the
 * overlay.
 */
namespace JetBrains.MelbeTra.TypeHierarchy.Views
{
	using JetBrains.MelbeTra.Psi;
	using JetBrains.MelbeTra.TypeHierarchy.TreeStructure;
	using JetBrains.MelbeTra.TypeHierarchy.TypeHierarchy.Views;
	using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

	internal class SuperTypesHiererchyView : ITypeHierarchyView
  {
    IAbstractTreeStructure myTreeStructure;
    ITypeElement myElement;

    public SuperTypesHiererchyView(ITypeElement element)
    {
      myElement = element;

      myTreeStructure = new CachedTreeStructure(element, new BaseClassTreeStructure(element));
    }

    public TypeHierarchyViewType ViewType
    {
      get
      {
        return TypeHierarchyViewType.SUPERTYPE_HIERARCHY;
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
        return "Supertypes of ";
      }
    }

    /// <summary>
    /// A fresh view rebuilds the cached tree, so supertypes are read again from the current
    /// element.
    /// </summary>
    public ITypeHierarchyView Refresh()
    {
      return new SuperTypesHiererchyView(myElement);
    }

    /// <summary>
    /// Builds the same kind of view for another type; this view is left unchanged.
    /// </summary>
    public ITypeHierarchyView CreateForElement(ITypeElement element)
    {
      return new SuperTypesHiererchyView(element);
    }
  }
}
