using System.Collections;
using System.Collections.Generic;

namespace JetBrains.MelbeTra.UI.AbstractTreeBuilder
{
  /// <summary>
  /// Fills a tree control from a tree structure, through a presenter that shows each item in its node. A node's
  /// children are made when it is first expanded (the structure's initially expanded items and a single child of a
  /// node just opened are expanded at once); until then a node that can have children shows an expander. UpdateAll
  /// (or UpdateSubtree) asks the structure again: a node whose item is equivalent to a new child keeps its place,
  /// expansion and children and is shown again with the new item, the others are disposed, new items get new nodes,
  /// and the children stand in the structure's order (or the NodeComparer's).
  /// </summary>
  public class AbstractTreeBuilder
  {
    private readonly IAbstractTreeControl myControl;
    private readonly IAbstractTreeStructure myStructure;
    private readonly ITreeStructurePresenter myPresenter;
    private readonly Dictionary<IAbstractTreeNode, object> myItems = new Dictionary<IAbstractTreeNode, object>();
    private readonly Dictionary<IAbstractTreeNode, bool> myLoaded = new Dictionary<IAbstractTreeNode, bool>();
    private IComparer myNodeComparer;

    public AbstractTreeBuilder(IAbstractTreeControl control, IAbstractTreeStructure structure, ITreeStructurePresenter presenter)
    {
      myControl = control;
      myStructure = structure;
      myPresenter = presenter;
      myControl.TreeBuilder = this;
      myControl.NodeExpanding += OnNodeExpanding;
    }

    /// <summary>
    /// The same, hiding the root item's node or not; a root that the control hides stays hidden.
    /// </summary>
    public AbstractTreeBuilder(IAbstractTreeControl control, IAbstractTreeStructure structure, ITreeStructurePresenter presenter, bool rootVisible)
      : this(control, structure, presenter)
    {
      if (!rootVisible)
        myControl.RootNodeVisible = false;
    }

    /// <summary>
    /// Orders the nodes of each parent (it compares sibling nodes); null keeps the structure's order.
    /// </summary>
    public IComparer NodeComparer
    {
      get { return myNodeComparer; }
      set { myNodeComparer = value; }
    }

    /// <summary>
    /// The item a node shows, or null for a node this builder did not make.
    /// </summary>
    public object ItemByNode(IAbstractTreeNode node)
    {
      object saved;
      if (node == null || !myItems.TryGetValue(node, out saved))
        return null;
      return myStructure.RestoreItem(saved);
    }

    public void UpdateAll()
    {
      IAbstractTreeNode root = myControl.Root;
      bool fresh = !myItems.ContainsKey(root);
      myControl.BeginUpdate();
      try
      {
        if (fresh)
        {
          // The control made a new root (the first build, or RootNodeVisible changed): what hung on the old one goes.
          myItems.Clear();
          myLoaded.Clear();
        }
        Update(root, myStructure.Root);
        if (fresh && (!myControl.RootNodeVisible || myStructure.IsInitiallyExpanded(myStructure.Root)))
          Expand(root);
      }
      finally
      {
        myControl.EndUpdate();
      }
    }

    /// <summary>
    /// Shows the item in the node again and brings the node's children (where made) up to date with the structure.
    /// </summary>
    public void UpdateSubtree(IAbstractTreeNode node, object item)
    {
      myControl.BeginUpdate();
      try
      {
        Update(node, item);
      }
      finally
      {
        myControl.EndUpdate();
      }
    }

    private void Update(IAbstractTreeNode node, object item)
    {
      Present(node, item);
      bool canHaveChildren = myStructure.CanHaveChildren(item);
      if (!myLoaded.ContainsKey(node))
      {
        myControl.SetHasChildren(node, canHaveChildren);
        return;
      }
      if (canHaveChildren)
        UpdateChildren(node, item);
      else
      {
        RemoveChildren(node);
        myLoaded.Remove(node);
        myControl.SetHasChildren(node, false);
      }
    }

    private void Present(IAbstractTreeNode node, object item)
    {
      myItems[node] = myStructure.SaveItem(item);
      myControl.SetNodeItem(node, item);
      myPresenter.UpdateNode(node, item);
    }

    private void Expand(IAbstractTreeNode node)
    {
      LoadChildren(node);
      node.Expanded = true;
    }

    private void OnNodeExpanding(IAbstractTreeNode node)
    {
      LoadChildren(node);
    }

    /// <summary>
    /// Makes the children of a node the first time it opens.
    /// </summary>
    private void LoadChildren(IAbstractTreeNode node)
    {
      if (myLoaded.ContainsKey(node) || !myItems.ContainsKey(node))
        return;
      myLoaded[node] = true;
      object item = ItemByNode(node);
      if (!myStructure.CanHaveChildren(item))
        return;
      UpdateChildren(node, item);
      if (myStructure.AutoExpandSingleChild && node.Children.Count == 1)
        foreach (IAbstractTreeNode child in node.Children)
          if (myStructure.CanHaveChildren(ItemByNode(child)))
            child.Expanded = true;
    }

    private void UpdateChildren(IAbstractTreeNode node, object item)
    {
      // Nodes shown now, by the equivalence hash of their items, to be taken by equivalent new children.
      Dictionary<int, List<IAbstractTreeNode>> oldNodes = new Dictionary<int, List<IAbstractTreeNode>>();
      foreach (IAbstractTreeNode child in node.Children)
      {
        if (!myItems.ContainsKey(child))
          continue;
        int hash = myStructure.GetChildEquivalenceHashCode(ItemByNode(child));
        List<IAbstractTreeNode> list;
        if (!oldNodes.TryGetValue(hash, out list))
          oldNodes[hash] = list = new List<IAbstractTreeNode>();
        list.Add(child);
      }

      List<IAbstractTreeNode> newNodes = new List<IAbstractTreeNode>();
      List<IAbstractTreeNode> expand = new List<IAbstractTreeNode>();
      foreach (object childItem in myStructure.GetChildren(item))
      {
        IAbstractTreeNode child = TakeEquivalent(oldNodes, childItem);
        if (child != null)
          Update(child, childItem);
        else
        {
          child = myControl.AddNode(node);
          Present(child, childItem);
          bool canHaveChildren = myStructure.CanHaveChildren(childItem);
          myControl.SetHasChildren(child, canHaveChildren);
          if (canHaveChildren && myStructure.IsInitiallyExpanded(childItem))
            expand.Add(child);
        }
        newNodes.Add(child);
      }

      foreach (List<IAbstractTreeNode> list in oldNodes.Values)
        foreach (IAbstractTreeNode child in list)
          RemoveNode(child);
      for (int i = 0; i < newNodes.Count; i++)
        myControl.SetNodeIndex(newNodes[i], i);
      if (myNodeComparer != null)
        myControl.SortChildren(node, myNodeComparer);
      foreach (IAbstractTreeNode child in expand)
        Expand(child);
    }

    private IAbstractTreeNode TakeEquivalent(Dictionary<int, List<IAbstractTreeNode>> oldNodes, object item)
    {
      List<IAbstractTreeNode> list;
      if (!oldNodes.TryGetValue(myStructure.GetChildEquivalenceHashCode(item), out list))
        return null;
      foreach (IAbstractTreeNode node in list)
        if (myStructure.AreChildrenEquivalent(ItemByNode(node), item))
        {
          list.Remove(node);
          return node;
        }
      return null;
    }

    private void RemoveChildren(IAbstractTreeNode node)
    {
      foreach (IAbstractTreeNode child in new ArrayList(node.Children))
        RemoveNode(child);
    }

    /// <summary>
    /// Disposes the node and everything under it (children first), then takes it out of the control.
    /// </summary>
    private void RemoveNode(IAbstractTreeNode node)
    {
      DisposeSubtree(node);
      myControl.RemoveNode(node);
    }

    private void DisposeSubtree(IAbstractTreeNode node)
    {
      foreach (IAbstractTreeNode child in new ArrayList(node.Children))
        DisposeSubtree(child);
      if (myItems.ContainsKey(node))
        myPresenter.DisposeNode(node);
      myItems.Remove(node);
      myLoaded.Remove(node);
    }
  }
}
