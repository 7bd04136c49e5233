/*
 * Shows a flat list of popup item descriptors in a tree control whose root is hidden. The list
 * acts as both tree structure and presenter for an AbstractTreeBuilder. The list object itself is
 * the root, and its children are the current item array, so the tree is one level deep. UpdateList
 * swaps the array, rebuilds every node and scrolls back to the top. Selection maps the focused
 * node back to its descriptor. OnKeyDown passes outside key presses to the tree and repaints it.
 */
using System.Collections;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.dotTrace.Controls.TreeViewWithFindModel;
using JetBrains.dotTrace.Utils.Agregations;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.UI.RichText;

namespace JetBrains.dotTrace.Controls.SignatureSelector
{
  internal class SignatureList: IAbstractTreeStructure, ITreeStructurePresenter
  {
    public DevExpressTreeControl InnerTreeControl
    {
      get { return myTreeControl; }
    }
    public IPopupListItemDescriptor[] Items
    {
      get { return myItems; }
    }

    private TreeControl myTreeControl;
    private IPopupListItemDescriptor[] myItems = null;
    private AbstractTreeBuilder myTreeBuilder = null;
    /// <summary>
    /// Shared empty collection, filled by the static constructor. It is returned for non-root items
    /// and for the root while no items are set.
    /// </summary>
    private static readonly ICollection ourEmpty;

    public SignatureList ()
    {
      myTreeControl = new TreeControl ();
      myTreeControl.RootNodeVisible = false;
      // The builder receives this object as structure and presenter, so myTreeControl must already
      // exist here.
      myTreeBuilder = new AbstractTreeBuilder (myTreeControl, this, this);
    }

    /// <summary>
    /// Null is accepted and shows an empty list; the scroll reset below is then skipped.
    /// </summary>
    public void UpdateList (IPopupListItemDescriptor[] items)
    {
      myItems = items;
      myTreeBuilder.UpdateAll ();
      // Recomputes the view layout after the rebuild, before the top row and the focused node are
      // set from it.
      myTreeControl.ViewInfo.CalcViewInfo ();

      if (myItems != null)
      {
        myTreeControl.TopVisibleNodeIndex = 0;
        myTreeControl.MakeNodeVisible (myTreeControl.FocusedNode);
      }
    }

    public PopupListItemDescriptor Selection
    {
      get
      {
        // The cast goes through object so the compiler accepts it. It fails at run time if the
        // focused node is not an IAbstractTreeNode.
        IAbstractTreeNode node = (IAbstractTreeNode) (object) myTreeControl.FocusedNode;
        // Descriptors must be PopupListItemDescriptor instances for this cast to succeed.
        return node == null ? null : (PopupListItemDescriptor) myTreeBuilder.ItemByNode (node);
      }
    }

    public void OnKeyDown(object sender, KeyEventArgs e)
    {
      myTreeControl.ProcessKeyDown(e);
    }

    /// <summary>
    /// Subclass that exposes the protected OnKeyDown so keys received elsewhere can drive
    /// navigation. Refresh then repaints.
    /// </summary>
    class TreeControl: SimpleTreeControl
    {
      public void ProcessKeyDown(KeyEventArgs e)
      {
        OnKeyDown (e);
        Refresh ();
      }
    }

    #region IAbstractTreeStructure Members

    public object Root
    {
      get { return this; }
    }

    /// <summary>
    /// Only the root has children, so every descriptor becomes a leaf directly under the hidden
    /// root.
    /// </summary>
    public ICollection GetChildren(object item)
    {
      if (item == Root)
      {
        if (myItems != null)
          return myItems;
        else
          return ourEmpty;
      }
      else
        return ourEmpty;
    }

    /// <summary>
    /// Reference equality: a node survives a rebuild only if the same descriptor object is passed
    /// again.
    /// </summary>
    public bool AreChildrenEquivalent(object child1, object child2)
    {
      return child1 == child2;
    }

    public int GetChildEquivalenceHashCode(object child)
    {
      return child.GetHashCode ();
    }

    /// <summary>
    /// Items are kept as they are; saving and restoring add no mapping.
    /// </summary>
    public object SaveItem(object item)
    {
      return item;
    }

    public object RestoreItem(object o)
    {
      return o;
    }

    /// <summary>
    /// Matches GetChildren: only the root can have children.
    /// </summary>
    public bool CanHaveChildren(object item)
    {
      return item == Root;
    }

    public bool IsInitiallyExpanded(object item)
    {
      return true;
    }

    public bool AutoExpandSingleChild
    {
      get { return true; }
    }

    #endregion

    #region ITreeStructurePresenter Members

    /// <summary>
    /// Nodes or items of other types are ignored. Otherwise the old content is cleared before the
    /// text and the optional image are set.
    /// </summary>
    public void UpdateNode(IAbstractTreeNode n, object o)
    {
      DevExpressTreeNode node = n as DevExpressTreeNode;
      IPopupListItemDescriptor item = o as IPopupListItemDescriptor;

      if (node == null || item == null)
        return ;

      node.ClearAll();
      node.RichText = item.PresentableText;

      if (item.Image != null)
        node.AddImage (item.Image);
    }

    public void DisposeNode(IAbstractTreeNode node)
    {
      DevExpressTreeNode n = node as DevExpressTreeNode;

      if (n != null)
      {
        n.ClearAll ();
      }
    }

    /// <summary>
    /// Static constructor that sets ourEmpty to a zero-length object array.
    /// </summary>
    static SignatureList()
    {
      ourEmpty = new object[0];
    }

    #endregion
  }
}
