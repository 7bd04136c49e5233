using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
  /// <summary>
  /// Tags a tree node so that the node standing for it can be found again in a copy of the tree.
  /// The tag is kept as persistent data, which Clone (and so IElement.Copy) carries over to the
  /// copied node. Each marker has a key of its own, so several markers can tag the same tree.
  /// Callers should Unmark the original when done, or the tag stays on it.
  /// </summary>
  public class TreeNodeMarker
  {
    private readonly Key myKey;
    private readonly string myName;

    public TreeNodeMarker(string name)
    {
      myName = name;
      myKey = new Key("TreeNodeMarker:" + name);
    }

    public string Name
    {
      get { return myName; }
    }

    public void Mark(ITreeNode node)
    {
      ((TreeElement) node).PutPersistentData(myKey, myKey);
    }

    public void Unmark(ITreeNode node)
    {
      if (node != null)
        ((TreeElement) node).PutPersistentData(myKey, null);
    }

    public bool IsMarked(ITreeNode node)
    {
      return node != null && ((TreeElement) node).GetPersistentData(myKey) != null;
    }

    /// <summary>
    /// The first marked node of the subtree under root (root included), in document order; null
    /// when none is marked.
    /// </summary>
    public ITreeNode FindMarkedNode(ITreeNode root)
    {
      if (root == null)
        return null;
      if (IsMarked(root))
        return root;
      for (ITreeNode child = root.FirstChild; child != null; child = child.NextSibling)
      {
        ITreeNode found = FindMarkedNode(child);
        if (found != null)
          return found;
      }
      return null;
    }

    public override string ToString()
    {
      return "TreeNodeMarker(" + myName + ")";
    }
  }
}
