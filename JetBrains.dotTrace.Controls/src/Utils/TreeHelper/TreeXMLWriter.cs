using System.IO;
using System.Xml;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

namespace Utils.TreeHelper
{
  /// <summary>
  /// Writes a tree as an XML document: the element of each item holds the elements of its children, from the root
  /// down to a depth (the root is depth 1).
  /// </summary>
  public class TreeXMLWriter
  {
    private readonly TextWriter myWriter;

    public TreeXMLWriter(TextWriter writer)
    {
      myWriter = writer;
    }

    public void Write(IXMLTree tree, int depth)
    {
      XmlDocument doc = new XmlDocument();
      doc.AppendChild(Create(doc, tree.TreeStructure, tree.XMLTreePresenter, tree.TreeStructure.Root, depth));
      doc.Save(myWriter);
      myWriter.Flush();
    }

    private static XmlNode Create(XmlDocument doc, IAbstractTreeStructure structure, IXMLTreePresenter presenter, object item, int depth)
    {
      XmlNode node = presenter.GetXMLNode(doc, item);
      if (depth > 1 && structure.CanHaveChildren(item))
        foreach (object child in structure.GetChildren(item))
          node.AppendChild(Create(doc, structure, presenter, child, depth - 1));
      return node;
    }
  }
}
