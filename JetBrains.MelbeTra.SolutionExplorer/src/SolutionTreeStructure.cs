/*
 * Exposes the solution's node data as an abstract tree structure. The root is a SolutionNodeData,
 * and every other query is passed to the TreeNodeData it is given. Items are saved and restored
 * unchanged, and the equivalence of children rests on the items' own Equals and GetHashCode.
 */
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.Vcs;

namespace JetBrains.MelbeTra.SolutionExplorer
{
  public class SolutionTreeStructure : IAbstractTreeStructure
  {
    private TreeNodeData myRootNodeData;

    public SolutionTreeStructure(ISolution solution)
    {
      myRootNodeData = new SolutionNodeData(solution);
    }

    public object Root
    {
      get { return myRootNodeData; }
    }

    public ICollection GetChildren(object item)
    {
      return ((TreeNodeData)item).Children;
    }

    /// <summary>
    /// Node data types that do not override Equals compare by reference, so for those types a
    /// freshly built child never counts as equivalent to an earlier one.
    /// </summary>
    public bool AreChildrenEquivalent(object child1, object child2)
    {
      return child1.Equals(child2);
    }

    public int GetChildEquivalenceHashCode(object child)
    {
      return child.GetHashCode();
    }

    public object SaveItem(object item)
    {
      return item;
    }

    public object RestoreItem(object o)
    {
      return o;
    }

    public bool CanHaveChildren(object item)
    {
      return ((TreeNodeData)item).CanHaveChildren;
    }

    public bool IsInitiallyExpanded(object item)
    {
      return ((TreeNodeData)item).InitiallyExpanded;
    }

    public bool AutoExpandSingleChild
    {
      get { return true; }
    }
  }
}
