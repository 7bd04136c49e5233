using System.Drawing;
using System.Windows.Forms;
using JetBrains.dotTrace.Utils.DevExpressHelper;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using DevExpressTreeControl = JetBrains.dotTrace.Utils.DevExpressHelper.DevExpressTreeControl;
using JetBrains.UI.RichText;

namespace JetBrains.dotTrace.Utils.AsyncTreeSupprot
{
  /// <summary>
  /// A presenter over another that shows the "Loading..." items of a TreeStructureWithAsyncNodes itself; when the
  /// children of an item come, its node is not shown again.
  /// </summary>
  public class TreePresenterWithAsyncNodes : ITreeStructurePresenter
  {
    private readonly ITreeStructurePresenter myPresenter;
    private readonly DevExpressTreeControl myControl;

    public TreePresenterWithAsyncNodes(ITreeStructurePresenter presenter, DevExpressTreeControl control)
    {
      myPresenter = presenter;
      myControl = control;
    }

    public void UpdateNode(IAbstractTreeNode node, object item)
    {
      LoadingItem loading = item as LoadingItem;
      if (loading == null)
      {
        // A node whose children have come (its child still shows them loading) stays as it is shown.
        AbstractTreeBuilder builder = myControl.TreeBuilder;
        foreach (IAbstractTreeNode child in node.Children)
        {
          LoadingItem childLoading = builder == null ? null : builder.ItemByNode(child) as LoadingItem;
          if (childLoading != null && childLoading.Item == item)
            return;
        }
        myPresenter.UpdateNode(node, item);
        return;
      }
      loading.Node = node;
      DevExpressTreeNode treeNode = (DevExpressTreeNode) node;
      treeNode.ClearAll();
      treeNode.RichText = new RichText("Loading...", new RichTextParameters(SystemInformation.MenuFont, new TextStyle(FontStyle.Italic, Color.Gray)));
    }

    public void DisposeNode(IAbstractTreeNode node)
    {
      AbstractTreeBuilder builder = myControl.TreeBuilder;
      if (builder != null && builder.ItemByNode(node) is LoadingItem)
        ((DevExpressTreeNode) node).ClearAll();
      else
        myPresenter.DisposeNode(node);
    }
  }
}
