namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// Where in a tree a structure fault was found: the parent, the node and its neighbours as the
  /// walk saw them.
  /// </summary>
  public class TreeContext
  {
    public ITreeNode parent;
    public ITreeNode node;
    public ITreeNode prevSibling;
    public ITreeNode nextSibling;

    public TreeContext()
    {
    }

    public TreeContext(ITreeNode parent, ITreeNode node, ITreeNode prevSibling, ITreeNode nextSibling)
    {
      this.parent = parent;
      this.node = node;
      this.prevSibling = prevSibling;
      this.nextSibling = nextSibling;
    }
  }
}
