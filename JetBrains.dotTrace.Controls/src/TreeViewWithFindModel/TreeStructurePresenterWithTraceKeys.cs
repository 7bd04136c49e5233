/*
 * Base presenter that gives each tree node a HierarchicalKey built from its representer and its
 * parent's key. It keeps nodes and keys in a two-way map, so a key can find its live node and
 * back. On every update it brings the node's membership in the marked set in line with MarkedKeys,
 * then hands the node to the subclass.
 */
using System.Collections;
using JetBrains.DataStructures;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.MelbeTra.Util;
using HashSet = JetBrains.DataStructures.HashSet;

namespace JetBrains.dotTrace.Controls.TreeViewWithFindModel
{
  /// <summary>
  /// used by CallersCalleesTreeViews
  /// </summary>
  // MelbeTra disable once InconsistentNaming
  public abstract class TreeStructurePresenterWithTraceKeys : TreeStructurePresenterBase
  {
    protected TreeStructurePresenterWithTraceKeys()
    {
      
    }

    protected abstract object GetNodeRepresenter(IAbstractTreeNode node, object item);
    protected abstract void UpdateNodeCustom(IAbstractTreeNode node, object item);
    protected abstract void DisposeNodeCustom(IAbstractTreeNode node);

    #region Overridden methods
    BidirectionalMap myNodeAndKey = new BidirectionalMap();
    HashSet myMarkedDevExpressNodes = new HashSet();

    public override DevExpressTreeNode GetExistedNodeFromKey(object key)
    {
      var node = (IAbstractTreeNode) myNodeAndKey.GetLeftByRight(key);
      return (DevExpressTreeNode) node;
    }


    public override ICollection GetKeysFromNode(DevExpressTreeNode node)
    {
      // A node maps to exactly one key, so the result always has a single element.
      HierarchicalKey[] result = new HierarchicalKey[]
      {
        (HierarchicalKey) myNodeAndKey.GetRightByLeft(node)
      };
      return result;
    }

    public override HashSet GetExistedMarkedNodes()
    {
      return myMarkedDevExpressNodes;
    }

    public override void UpdateNode(IAbstractTreeNode node, object item)
    {
      HierarchicalKey key;
      var represent = GetNodeRepresenter(node, item);
      // Nested keys need the parent's key, so a parent must be updated before its children.
      if (node.Parent == null)
      {
        key = HierarchicalKey.CreateRootKey(represent);
        // Both the node's old key and any node still holding the new key are unmapped first, which
        // keeps the map one-to-one.
        myNodeAndKey.RemoveLeft(node);
        myNodeAndKey.RemoveRight(key);
        myNodeAndKey.SetMapping(node, key);
      }
      else
      {
        var parentKey =
          (HierarchicalKey) myNodeAndKey.GetRightByLeft(node.Parent);
        key = HierarchicalKey.CreateNestedKey(represent, parentKey);
        myNodeAndKey.RemoveLeft(node);
        myNodeAndKey.RemoveRight(key);
        myNodeAndKey.SetMapping(node, key);
      }
      if (MarkedKeys.Contains(key) )
      {
        if (!myMarkedDevExpressNodes.Contains(node))
        {
          myMarkedDevExpressNodes.Add(node);
        }
      }
      else if(myMarkedDevExpressNodes.Contains(node))
      {
        myMarkedDevExpressNodes.Remove(node);
      }

      // The marked set is already current when the subclass renders, which lets it highlight
      // marked nodes.
      UpdateNodeCustom(node, item);
    }

    /// <summary>
    /// Only the node side is removed; the key goes with it in the two-way map. The node also
    /// leaves the marked-node set.
    /// </summary>
    public override void DisposeNode(IAbstractTreeNode node)
    {
      myNodeAndKey.RemoveLeft(node);
      myMarkedDevExpressNodes.Remove(node);
      DisposeNodeCustom(node);
    }
    #endregion
  }
}
