using System.Collections;
using System.Threading;
using JetBrains.dotTrace.Utils.DevExpressHelper;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

namespace JetBrains.dotTrace.Utils.AsyncTreeSupprot
{
  /// <summary>
  /// A tree structure over another whose children of an item are, while Asynchronously is set and the first time
  /// they are asked for, worked out on a thread of their own: meanwhile the item has one child, a "Loading..." item;
  /// when they are there the control's builder updates the item's node. Afterwards, or while Asynchronously is off,
  /// the children are asked for at once.
  /// </summary>
  public class TreeStructureWithAsyncNodes : IAbstractTreeStructure
  {
    private readonly IAbstractTreeStructure myStructure;
    private readonly DevExpressTreeControl myControl;
    private readonly Hashtable myLoading = new Hashtable();
    private readonly Hashtable myLoaded = new Hashtable();
    private readonly Hashtable myKnown = new Hashtable();
    private bool myAsynchronously;

    public TreeStructureWithAsyncNodes(IAbstractTreeStructure structure, DevExpressTreeControl control)
    {
      myStructure = structure;
      myControl = control;
    }

    public bool Asynchronously
    {
      get { return myAsynchronously; }
      set { myAsynchronously = value; }
    }

    public ICollection GetChildren(object item)
    {
      if (item is LoadingItem)
        return new object[0];
      if (myLoaded.Contains(item))
      {
        ICollection children = (ICollection) myLoaded[item];
        myLoaded.Remove(item);
        myKnown[item] = item;
        return children;
      }
      SynchronizationContext context = SynchronizationContext.Current;
      if (!myAsynchronously || myKnown.Contains(item) || context == null)
      {
        myKnown[item] = item;
        return myStructure.GetChildren(item);
      }
      LoadingItem loading = (LoadingItem) myLoading[item];
      if (loading == null)
      {
        myLoading[item] = loading = new LoadingItem(item);
        Thread thread = new Thread(delegate() { Load(loading, context); });
        thread.IsBackground = true;
        thread.Start();
      }
      return new object[] {loading};
    }

    private void Load(LoadingItem loading, SynchronizationContext context)
    {
      ITreeStructureWithAsyncNodes structure = myStructure as ITreeStructureWithAsyncNodes;
      ICollection children = structure != null ? structure.GetChildren(loading.Item, NullProgressIndicator.INSTANCE) : myStructure.GetChildren(loading.Item);
      context.Post(delegate { Loaded(loading, children); }, null);
    }

    /// <summary>
    /// On the control's thread: the children wait for the builder, which asks for them again.
    /// </summary>
    private void Loaded(LoadingItem loading, ICollection children)
    {
      if (myControl.IsDisposed)
        return;
      myLoading.Remove(loading.Item);
      myLoaded[loading.Item] = children;
      IAbstractTreeNode node = loading.Node == null ? null : loading.Node.Parent;
      AbstractTreeBuilder builder = myControl.TreeBuilder;
      if (node != null && builder != null && builder.ItemByNode(node) == loading.Item)
        builder.UpdateSubtree(node, loading.Item);
    }

    public bool AreChildrenEquivalent(object child1, object child2)
    {
      if (child1 is LoadingItem || child2 is LoadingItem)
        return child1 == child2;
      return myStructure.AreChildrenEquivalent(child1, child2);
    }

    public int GetChildEquivalenceHashCode(object child)
    {
      return child is LoadingItem ? child.GetHashCode() : myStructure.GetChildEquivalenceHashCode(child);
    }

    public object SaveItem(object item)
    {
      return item is LoadingItem ? item : myStructure.SaveItem(item);
    }

    public object RestoreItem(object o)
    {
      return o is LoadingItem ? o : myStructure.RestoreItem(o);
    }

    public bool CanHaveChildren(object item)
    {
      return !(item is LoadingItem) && myStructure.CanHaveChildren(item);
    }

    public bool IsInitiallyExpanded(object item)
    {
      return !(item is LoadingItem) && myStructure.IsInitiallyExpanded(item);
    }

    public object Root
    {
      get { return myStructure.Root; }
    }

    public bool AutoExpandSingleChild
    {
      get { return myStructure.AutoExpandSingleChild; }
    }
  }

  /// <summary>
  /// The child shown while the children of an item are worked out; Node is the node that shows it.
  /// </summary>
  public class LoadingItem
  {
    public readonly object Item;
    public IAbstractTreeNode Node;

    public LoadingItem(object item)
    {
      Item = item;
    }
  }
}
