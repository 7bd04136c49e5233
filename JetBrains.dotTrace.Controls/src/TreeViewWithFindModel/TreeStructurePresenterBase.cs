/*
 * Base presenter that keeps the set of marked keys. Marking a key or clearing all marks redraws
 * the affected tree nodes through the subclass's key-to-node lookup and its UpdateNode, which
 * reads MarkedKeys to decide how to draw them.
 */
using System.Collections;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;

namespace JetBrains.dotTrace.Controls.TreeViewWithFindModel
{
  public abstract class TreeStructurePresenterBase : IProfilerTreePresenter
  {

    private readonly DataStructures.HashSet myMarkedKeys = new DataStructures.HashSet();
    
    public DataStructures.HashSet MarkedKeys
    {
      get { return myMarkedKeys; }
    }
    
    public abstract DevExpressTreeNode GetExistedNodeFromKey(object key);

    public abstract ICollection GetKeysFromNode(DevExpressTreeNode node);

    /// <summary>
    /// Keys with no rendered tree node are skipped; such a node picks up its mark when UpdateNode
    /// later renders it.
    /// </summary>
    private void UpdateNodeByKey(object key)
    {
      DevExpressTreeNode node = GetExistedNodeFromKey(key);
      if (node != null)
        UpdateNode(node, node.Data);
    }

    /// <summary>
    /// The node is redrawn even when the key was already marked.
    /// </summary>
    public void MarkKey(object key)
    {
      if (!myMarkedKeys.Contains(key))
        myMarkedKeys.Add(key);
      UpdateNodeByKey(key);
    }

    public abstract DataStructures.HashSet GetExistedMarkedNodes();

    /// <summary>
    /// Builds a fresh set by mapping each marked key to its rendered tree node, dropping keys
    /// without one and duplicates.
    /// </summary>
    public DataStructures.HashSet GetExistedMarkedNodesGeneric()
    {
      DataStructures.HashSet result = new DataStructures.HashSet();
      foreach (DataStructures.HashSet.Entry entry in myMarkedKeys)
      {
        DevExpressTreeNode node = GetExistedNodeFromKey(entry.Key);
        if (node != null && !result.Contains(node))
          result.Add(node);
      }
      return result;
    }

    /// <summary>
    /// Keys are copied and the set cleared first, so each UpdateNode call already sees its key as
    /// unmarked.
    /// </summary>
    public void RemoveAllMarksKey()
    {
      ArrayList savedKeys = new ArrayList();
      foreach (DataStructures.HashSet.Entry entry in myMarkedKeys)
      {
        savedKeys.Add(entry.Key);
      }
      myMarkedKeys.Clear();
      foreach (object key in savedKeys)
        UpdateNodeByKey(key);
    }

    public abstract void UpdateNode(IAbstractTreeNode node, object item);
    
    public abstract void DisposeNode(IAbstractTreeNode node);

  }
}
