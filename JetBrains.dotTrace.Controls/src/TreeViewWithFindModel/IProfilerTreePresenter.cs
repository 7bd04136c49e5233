/*
 * Extends a tree presenter so it can map between keys and existing nodes, mark keys, clear all
 * marks and return the set of marked nodes that exist.
 */
using System.Collections;
using JetBrains.DataStructures;
using JetBrains.dotTrace.Controls.TreeMarker;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;

namespace JetBrains.dotTrace.Controls.TreeViewWithFindModel
{
  public interface IProfilerTreePresenter : ITreeStructurePresenter
  {
    DevExpressTreeNode GetExistedNodeFromKey (object key);
    ICollection GetKeysFromNode (DevExpressTreeNode node);
    HashSet GetExistedMarkedNodes ();
    void RemoveAllMarksKey ();
    void MarkKey (object key);
  }
}
