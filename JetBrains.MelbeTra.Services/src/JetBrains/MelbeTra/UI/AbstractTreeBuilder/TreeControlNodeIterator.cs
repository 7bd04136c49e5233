using System.Collections;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;

namespace JetBrains.MelbeTra.UI.AbstractTreeBuilder
{
  /// <summary>
  /// Whether a node is one the iteration gives.
  /// </summary>
  public delegate bool NodeAcceptor(IAbstractTreeNode node);

  /// <summary>
  /// Walks the nodes of a tree control (its hidden root left out) as its rows stand, opened or not (parents before
  /// children), from a node on,
  /// forward or backward, giving the nodes the acceptor takes (all without one).
  /// </summary>
  public class TreeControlNodeIterator
  {
    private readonly DevExpressTreeControl myControl;
    private readonly NodeAcceptor myAcceptor;

    public TreeControlNodeIterator(DevExpressTreeControl control) : this(control, null)
    {
    }

    public TreeControlNodeIterator(DevExpressTreeControl control, NodeAcceptor acceptor)
    {
      myControl = control;
      myAcceptor = acceptor;
    }

    /// <summary>
    /// The nodes after the start node.
    /// </summary>
    public IEnumerator GetEnumerator(IAbstractTreeNode start)
    {
      return GetEnumerator(start, false, false);
    }

    public IEnumerator GetEnumerator(IAbstractTreeNode start, bool backward, bool includeStart)
    {
      ArrayList nodes = new ArrayList();
      if (myControl.RootNodeVisible)
        AddNodes(nodes, myControl.Root);
      else
        foreach (IAbstractTreeNode node in myControl.Root.Children)
          AddNodes(nodes, node);
      int index = start == null ? -1 : nodes.IndexOf(start);
      ArrayList result = new ArrayList();
      if (backward)
      {
        for (int i = (index < 0 ? nodes.Count : includeStart ? index + 1 : index) - 1; i >= 0; i--)
          Accept(result, (IAbstractTreeNode) nodes[i]);
      }
      else
      {
        for (int i = index < 0 || includeStart ? System.Math.Max(index, 0) : index + 1; i < nodes.Count; i++)
          Accept(result, (IAbstractTreeNode) nodes[i]);
      }
      return result.GetEnumerator();
    }

    private void Accept(ArrayList result, IAbstractTreeNode node)
    {
      if (myAcceptor == null || myAcceptor(node))
        result.Add(node);
    }

    private static void AddNodes(ArrayList nodes, IAbstractTreeNode node)
    {
      nodes.Add(node);
      foreach (IAbstractTreeNode child in node.Children)
        AddNodes(nodes, child);
    }
  }
}
