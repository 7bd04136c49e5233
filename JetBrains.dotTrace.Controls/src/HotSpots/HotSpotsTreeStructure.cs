using System;
using System.Collections;
using JetBrains.dotTrace.Controls.CallersTree;
using JetBrains.dotTrace.Controls.IconCreator;
using JetBrains.dotTrace.Controls.src.CallersTree;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.Utils.AsyncTreeSupprot;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;


namespace JetBrains.dotTrace.Controls.HotSpots {


  /// <summary>
  /// Tree of hot spots: the root lists the hot spot collection and every other node expands to its
  /// callers.
  /// </summary>
  public class HotSpotsTreeStructure: ITreeStructureWithAsyncNodes {
    private ICollection myHotSpotsCollection;
    private double myTimeInRoot;

    public HotSpotsTreeStructure() { }


    public double TimeInRoot {
      set { myTimeInRoot = value; }
    }

    /// <summary>
    /// Collection of all elements of tree root can have. It can contains SnapshotMetaNodes and/or 
    /// ImagedSnapShotMetaNodes 
    /// </summary>
    public ICollection HotSpotsCollection {
      get { return myHotSpotsCollection; }
      set { myHotSpotsCollection = value; }
    }

    #region IAbstractTreeStructure Members

    /// <summary>
    /// Calls <see cref="GetChildren(object, IProgressIndicator)"/> with NullProgressIndicator.INSTANCE.
    /// </summary>
    /// <param name="item">
    /// An item to return children for.
    /// </param>
    /// <returns>
    /// A collection of children.
    /// </returns>
    public ICollection GetChildren(object item) {
      return GetChildren(item, NullProgressIndicator.INSTANCE);
    }

    /// <summary>
    /// Returns a collection of objects representing children for the specified object.
    /// </summary>
    /// <param name="o">
    /// An object to return children for.
    /// </param>
    /// <param name="progress">
    /// A progress indicator instance.
    /// </param>
    /// <returns>
    /// A collection of children.
    /// </returns>
    public ICollection GetChildren(object o, IProgressIndicator progress) {
      ICollection res;
      double fullTime;
      // Root returns this object, so it is compared by reference against the structure itself,
      // never against a snapshot node.
      if (o == Root) {
        // The root's children are already computed, so progress is started and stopped at once to
        // report completion.
        progress.Start(1);
        progress.Stop();
        // A null or empty collection makes the root childless, matching CanHaveChildren for the
        // root.
        if (myHotSpotsCollection != null && myHotSpotsCollection.Count > 0) {
          res = myHotSpotsCollection;
          fullTime = myTimeInRoot;
        } else {
          // One shared empty list is returned instead of allocating a new one per call, so callers
          // must not modify it.
          return EmptyChildren;
        }//if
      } else {
        SnapshotMetaNode node = (SnapshotMetaNode)o;
        SnapshotMetaNode[] nodes = node.GetParentMetaNodes(progress);
        // Callers are sorted with SSNodeCollectionTimeComparer before wrapping, so the imaged list
        // keeps that order.
        Array.Sort(nodes, new SSNodeCollectionTimeComparer());
        res = nodes;
        // Below the first level, shares are relative to this node's own time rather than the whole
        // snapshot.
        fullTime = CalleeInfoTableForCallerCalleePair.GetElementInfo(node).Time;
      }//if

      // node is the node who we need construct list of children
      // (or root node if we construct first level)

      int primaryNodesNumber = 0;
      ArrayList result = new ArrayList();
      foreach (SnapshotMetaNode tmpNode in res) {
        // A child counts as primary when it takes more than 10% of the parent's time, e.g. 0.12 s
        // out of 1.0 s. With a zero fullTime the ratio is infinite or NaN.
        if ((CalleeInfoTableForCallerCalleePair.GetElementInfo(tmpNode).Time /
          fullTime)> 0.1) {
          primaryNodesNumber++;
          ImagedSnapShotMetaNode imageWithNode = new ImagedSnapShotMetaNode(tmpNode);
          double subtime = CalleeInfoTableForCallerCalleePair.GetElementInfo(tmpNode).Time;
          // The icon is built from the same ratio that selected the node, so it always reflects a
          // share above 0.1.
          imageWithNode.Image = RatioIconCreator.GetImage((float)(subtime / fullTime));
          result.Add(imageWithNode);
        } else {
          result.Add(tmpNode);
        }//if
      }//foreach

      // Icons only pay off when more than one child passes the 10% cut, so with zero or one
      // primary child the plain collection is returned and the imaged copies are dropped.
      if (primaryNodesNumber > 1)
        return result;
      else
        return res;
    }


    /// <summary>
    /// Returns a flag whether two children of a certain node are equivalent. 
    /// </summary>
    /// <param name="child1">
    /// The first child node.
    /// </param>
    /// <param name="child2">
    /// The second child node.
    /// </param>
    /// <returns>
    /// <c>true</c>, if the given nodes are equal; <c>false</c> in the other case.
    /// </returns>
    public bool AreChildrenEquivalent(object child1, object child2) {
      // Equivalence is reference identity; an ImagedSnapShotMetaNode wrapper and the node it wraps
      // are not equivalent.
      return child1 == child2;
    }


    /// <summary>
    /// Returns a hash code for the specified object.
    /// </summary>
    /// <param name="child">
    /// The object to return hash code for.
    /// </param>
    /// <returns>
    /// A hash code for the object.
    /// </returns>
    public int GetChildEquivalenceHashCode(object child) {
      return child.GetHashCode();
    }

    /// <summary>
    /// Creates a persistent object from the specified object.
    /// </summary>
    /// <param name="item">
    /// An object to create persistency for.
    /// </param>
    /// <returns>
    /// A persistent object.
    /// </returns>
    public object SaveItem(object item) {
      // Items are kept as live objects, so saved state is only valid while the same snapshot nodes
      // exist.
      return item;
    }

    /// <summary>
    /// Restores an object from its persistent format.
    /// </summary>
    /// <param name="o">
    /// A persistent object.
    /// </param>
    /// <returns>
    /// An object restored from its persistent format.
    /// </returns>
    public object RestoreItem(object o) {
      return o;
    }


    /// <summary>
    /// Gets a value indicating whether the specified element can have children.
    /// </summary>
    /// <param name="o">
    /// A node to check capability for.
    /// </param>
    /// <returns>
    /// <c>true</c> if the element can have children; <c>false</c> in the other case.
    /// </returns>
    public bool CanHaveChildren(object o) {
      if (o == Root ) {
        if(myHotSpotsCollection!=null && myHotSpotsCollection.Count > 0)
          return true;
        else
          return false;
      }
      SnapshotMetaNode treeNode = (SnapshotMetaNode)o;
      // Non-root nodes are expandable only when they have a caller other than the root.
      return treeNode.CanHaveNonRootParent();
    }


    /// <summary>
    /// Gets a value indicating whether the specified element must be expanded after initial load.
    /// </summary>
    /// <param name="o">
    /// An item to check &quot;initial expand&quot; flag.
    /// </param>
    /// <returns>
    /// <c>true</c> if the element must be initially expanded; <c>false</c> in the other case.
    /// </returns>
    public bool IsInitiallyExpanded(object o) {
      if (o == Root )
        return true;
      else
        return false;
    }



    /// <summary>
    /// Gets a root element of the tree.
    /// </summary>
    /// <value>
    /// A root element for the tree presentation.
    /// </value>
    public object Root {
      get {
        return this;
      }
    }


    /// <summary>
    /// Gets a value which indicates that the tree structure must automatically expand single children.
    /// </summary>
    /// <value>
    /// Always <c>true</c>.
    /// </value>
    public bool AutoExpandSingleChild {
      get {
        return true;
      }
    }
    #endregion
    private static readonly ICollection EmptyChildren = new ArrayList();
  }
}
