/*
 * Defines what a hierarchy view offers its panel: kind, tree structure, start element and
 * tab-title prefix, plus Refresh and CreateForElement, which each return a view to display.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

namespace JetBrains.MelbeTra.TypeHierarchy.TypeHierarchy.Views
{
  public interface ITypeHierarchyView
  {
    TypeHierarchyViewType ViewType { get; }
    IAbstractTreeStructure TreeStructure { get; }
    ITypeElement HierarchyStartElement { get; }
    string TabTitle { get; }

    ITypeHierarchyView Refresh();
    ITypeHierarchyView CreateForElement(ITypeElement element);
  }

  public enum TypeHierarchyViewType
  {
    CLASS_HIERARCHY = 0,
    SUPERTYPE_HIERARCHY = 1,
    INHERITOR_HIERARCHY = 2,
  }
}
