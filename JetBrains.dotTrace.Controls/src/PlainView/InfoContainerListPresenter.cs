/*
 * Renders nodes of the plain function list. UpdateNodeCustom stores each item on its node and,
 * except for the root, builds rich text from the item's function signature: namespace in regular
 * style, class and method name in bold, parameters in regular style, and an interface suffix when
 * there is one. Snapshot meta nodes are drawn gray. Marked nodes are drawn black on yellow.
 * GetNodeRepresenter keys nodes by signature, and disposing a node clears its data.
 */
using System.Drawing;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.Controls.TreeViewWithFindModel;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.UI.RichText;
using System.Windows.Forms;

namespace JetBrains.dotTrace.Controls.PlainView
{
  public class InfoContainerListPresenter : TreeStructurePresenterWithTraceKeys
  {
    IAbstractTreeStructure myStructure;

    public InfoContainerListPresenter(IAbstractTreeStructure structure)
    {
      myStructure = structure;
    }
    protected override void UpdateNodeCustom(IAbstractTreeNode node, object item)
    {
      DevExpressTreeNode devNode = ((DevExpressTreeNode)node);
      // Data is set even for the root, before the early return, so the control can read the item
      // back from any node.
      devNode.Data = item;

      if (item == myStructure.Root)
        return;

      Color backColor = Color.Transparent;
      Color foreColor = Color.Black;

      InfoContainer curInfoContainer = item as InfoContainer;
      SnapshotMetaNode curNode = item as SnapshotMetaNode;

      if (curNode != null)
        foreColor = Color.Gray;

      // Checked after the gray colour so a marked meta node shows the highlight instead.
      if (GetExistedMarkedNodes().Contains(node))
      {
        foreColor = Color.Black;
        backColor = Color.Yellow;
      }

      TextStyle normalTextStyle = new TextStyle(FontStyle.Regular, foreColor, backColor);
      TextStyle methodTextStyle = new TextStyle(FontStyle.Bold, foreColor, backColor);

      FunctionSignature functionSignatureWrapper = null;
      if (curNode != null)
        functionSignatureWrapper = curNode.ProfData.Signature;
      if (curInfoContainer != null)
        functionSignatureWrapper = curInfoContainer.mySignature;

      // An empty namespace gets no dot; for example namespace "A.B", class "C", method "M" gives
      // "A.B." then bold "C.M", then "(" + parameters + ")".
      string nameSpacePart = (functionSignatureWrapper.NamespaceName == "" ? "" : functionSignatureWrapper.NamespaceName + ".");

      RichText richText = new RichText(nameSpacePart, new RichTextParameters(SystemInformation.MenuFont, normalTextStyle));
      richText.Append(functionSignatureWrapper.ClassName + "." + functionSignatureWrapper.FunctionName, methodTextStyle);
      richText.Append("(" + functionSignatureWrapper.Parameters + ")", normalTextStyle);
      if (functionSignatureWrapper.InterfaceName != "")
        richText.Append("   (from " + functionSignatureWrapper.InterfaceName + ")", normalTextStyle);

      devNode.RichText = richText;
    }

    protected override object GetNodeRepresenter(IAbstractTreeNode node, object item)
    {
      // The root is keyed by a constant string, since it has no signature.
      if (item == myStructure.Root)
        return "root";
      InfoContainer container = item as InfoContainer;
      if (container != null)
        return container.mySignature;
      SnapshotMetaNode treeNode = item as SnapshotMetaNode;
      // Any item that is neither the root nor a container is taken to be a SnapshotMetaNode.
      return treeNode.ProfData.Signature;
    }

    protected override void DisposeNodeCustom(IAbstractTreeNode o)
    {
      ((TreeListNode)o).Data = null;
    }
  }
}
