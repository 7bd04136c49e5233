using System.Collections;
using System.IO;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

namespace Utils.TreeHelper
{
  /// <summary>
  /// Writes a tree as text, one item a line from the root down to a depth (the root is depth 1), each line indented
  /// by two spaces a level, the children in the structure's order.
  /// </summary>
  public class TreeTextWriter
  {
    private readonly TextWriter myWriter;

    public TreeTextWriter(TextWriter writer)
    {
      myWriter = writer;
    }

    public void Write(ITextTree tree, int depth)
    {
      Write(tree.TreeStructure, tree.TextTreePresenter, tree.TreeStructure.Root, "", depth);
      myWriter.Flush();
    }

    private void Write(IAbstractTreeStructure structure, ITreeTextPresenter presenter, object item, string indent, int depth)
    {
      myWriter.WriteLine(indent + presenter.GetText(item));
      if (depth <= 1 || !structure.CanHaveChildren(item))
        return;
      foreach (object child in Order(structure.GetChildren(item), presenter))
        Write(structure, presenter, child, indent + "  ", depth - 1);
    }

    protected virtual ICollection Order(ICollection children, ITreeTextPresenter presenter)
    {
      return children;
    }
  }

  /// <summary>
  /// The same with the children of each item in the ordinal order of their text, so that the output does not depend
  /// on how the structure orders equal items.
  /// </summary>
  public class TreeTextWriterWithLexOrder : TreeTextWriter
  {
    public TreeTextWriterWithLexOrder(TextWriter writer) : base(writer)
    {
    }

    protected override ICollection Order(ICollection children, ITreeTextPresenter presenter)
    {
      ArrayList texts = new ArrayList();
      ArrayList items = new ArrayList();
      foreach (object child in children)
      {
        texts.Add(presenter.GetText(child));
        items.Add(child);
      }
      object[] keys = texts.ToArray();
      object[] sorted = items.ToArray();
      System.Array.Sort(keys, sorted, System.StringComparer.Ordinal);
      return sorted;
    }
  }
}
