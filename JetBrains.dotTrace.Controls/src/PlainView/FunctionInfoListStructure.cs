/*
 * Describes the tree behind the plain function list. A private root object has the collection's
 * info containers as children. A container has children only when its signature is in
 * AtomicFunction: the filtered children of a meta node merged from all snapshot nodes with that
 * signature. Snapshot meta nodes supply their own children. Items are matched and hashed by
 * function signature, so tree rebuilds can pair old and new nodes. AtomicFunction has to be
 * assigned before containers are queried, because GetChildren and CanHaveChildren call Contains on
 * it.
 */
using System.Collections;
using JetBrains.DataStructures;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.Components.FilterManagement;

namespace JetBrains.dotTrace.Controls.PlainView
{
  public class FunctionInfoListStructure : IAbstractTreeStructure
  {
    FunctionInfoCollection myFunctionInfoCollection;
    /// <summary>
    /// Signatures whose containers may be expanded; other containers are shown as leaves.
    /// </summary>
    HashSet myAtomicFunction = null;
    public HashSet AtomicFunction
    {
      get { return myAtomicFunction; }
      set { myAtomicFunction = value; }
    }

    /// <summary>
    /// One shared empty list is returned for every leaf instead of allocating a new one.
    /// </summary>
    readonly ArrayList EmptyChildrenArray = new ArrayList();

    public FunctionInfoListStructure(FunctionInfoCollection fin)
    {
      myFunctionInfoCollection = fin;
    }

    public ICollection GetChildren(object o)
    {
      if (o == Root)
      {
        return myFunctionInfoCollection.GetInfoContainersCollection();
      }
      else if (o is SnapshotMetaNode)
      {
        return ((SnapshotMetaNode)o).GetChildElements();
      }
      else if (o is InfoContainer)
      {
        InfoContainer curNode = ((InfoContainer)o);
        // A new meta node is merged from the matching snapshot nodes on each call, then passed
        // through the current snapshot node filter.
        if (myAtomicFunction.Contains(curNode.FunctionSignature))
        {
          ICollection nodeCollection = myFunctionInfoCollection.GetSSNodeListFromSignature(curNode.FunctionSignature);
          SnapshotMetaNode metaNode = new SnapshotMetaNode(nodeCollection);
          return new FilterProxy(FilterManager.Instance.SnapshotNodeFilter).GetChildElements(metaNode);
        }
        else
        {
          return EmptyChildrenArray;
        }
      }

      return EmptyChildrenArray;
    }

    /// <summary>
    /// Items of neither type leave their signature null; the result is whatever == gives for the
    /// two signatures.
    /// </summary>
    public bool AreChildrenEquivalent(object child1, object child2)
    {
      FunctionSignature child1FunctionSignature = null;
      FunctionSignature child2FunctionSignature = null;
      if (child1 is InfoContainer)
        child1FunctionSignature = ((InfoContainer)child1).FunctionSignature;
      else if (child1 is SnapshotMetaNode)
        child1FunctionSignature = ((SnapshotMetaNode)child1).ProfData.Signature;
      if (child2 is InfoContainer)
        child2FunctionSignature = ((InfoContainer)child2).FunctionSignature;
      else if (child2 is SnapshotMetaNode)
        child2FunctionSignature = ((SnapshotMetaNode)child2).ProfData.Signature;

      return child1FunctionSignature == child2FunctionSignature;
    }

    public int GetChildEquivalenceHashCode(object child)
    {
      FunctionSignature funcSig = null;

      if (child is InfoContainer )
        funcSig = ((InfoContainer)child).FunctionSignature;
      else if (child is SnapshotMetaNode)
        funcSig = ((SnapshotMetaNode)child).ProfData.Signature;

      // Items without a signature all hash to 0.
      if (funcSig != null)
        return funcSig.GetHashCode();
      else
        return 0;
    }

    /// <summary>
    /// Items are kept as themselves, so RestoreItem gets back the same object.
    /// </summary>
    public object SaveItem(object item)
    {
      return item;
    }

    public object RestoreItem(object o)
    {
      return o;
    }

    public bool CanHaveChildren(object o)
    {
      if (o == Root)
        return true;

      if (o is SnapshotMetaNode)
        return ((SnapshotMetaNode)o).CanHaveChildren();

      if (o is InfoContainer)
      {
        InfoContainer curNode = ((InfoContainer)o);
        if (myAtomicFunction.Contains(curNode.FunctionSignature))
        {
          ICollection nodeCollection = myFunctionInfoCollection.GetSSNodeListFromSignature(curNode.FunctionSignature);
          SnapshotMetaNode metaNode = new SnapshotMetaNode(nodeCollection);
          // Uses the same filtered meta node as GetChildren, so the expander agrees with the
          // children later produced.
          return new FilterProxy(FilterManager.Instance.SnapshotNodeFilter).CanHaveChildren(metaNode);
        }
        else
        {
          return false;
        }
      }

      return false;
    }

    public bool IsInitiallyExpanded(object o)
    {
      // Only the root starts expanded; containers open on demand.
      return (o == Root);
    }

    /// <summary>
    /// A bare object acts as the root sentinel, compared by reference, so no data item can equal
    /// it.
    /// </summary>
    private object myRoot = new object();
    public object Root
    {
      get { return myRoot; }
    }

    public bool AutoExpandSingleChild
    {
      get { return true; }
    }
  }
}
