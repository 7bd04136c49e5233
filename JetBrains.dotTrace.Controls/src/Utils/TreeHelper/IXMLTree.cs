using System.Xml;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

namespace Utils.TreeHelper
{
  /// <summary>
  /// An XML element (with its attributes, without children) for an item of a tree structure.
  /// </summary>
  public interface IXMLTreePresenter
  {
    XmlNode GetXMLNode(XmlDocument doc, object item);
  }

  /// <summary>
  /// A view whose tree can be written out as XML: its structure and the element of each item.
  /// </summary>
  public interface IXMLTree
  {
    IAbstractTreeStructure TreeStructure { get; }
    IXMLTreePresenter XMLTreePresenter { get; }
  }
}
