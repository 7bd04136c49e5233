/*
 * Renders each node of a callers tree as rich text and images for a DevExpress tree, and as plain
 * text through GetText. The root shows its own time and call count, and every other node shows its
 * share of the root's time and calls, read through CalleeInfoTableForCallerCalleePair. The base
 * class calls GetNodeRepresenter to key the node and updates the marked set. It then calls
 * UpdateNodeCustom, which reads that set to highlight find results. Nodes carrying a ratio image
 * are tracked until they are disposed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using JetBrains.DataStructures;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.Utils;
using JetBrains.dotTrace.Resources;
using JetBrains.dotTrace.Controls.TreeViewWithFindModel;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.UI.RichText;
using JetBrains.dotTrace.Controls.src.CallersTree;
using Utils.TreeHelper;

namespace JetBrains.dotTrace.Controls.CallersTree
{
  /// <summary>
  /// when init, root node should be CallersTreeStructure.Root
  /// for compatiable with other tree node
  /// in fact the other tree may return itself
  /// </summary>
  // MelbeTra disable once InconsistentNaming
  public class CallersTreePresenter : TreeStructurePresenterWithTraceKeys, ITreeTextPresenter
  {
    protected readonly CallersTreeStructure myCallersTreeStructure;
    protected float myTimeInRoot;
    protected string myTimeFormat;

    private object myRootCalls;

    public CallersTreePresenter(CallersTreeStructure tree)
    {
      myCallersTreeStructure = tree;
      // Root time and call count are read once here, and every non-root node is later measured
      // against them, so the root must be a SnapshotMetaNode.
      myTimeInRoot = ((SnapshotMetaNode) myCallersTreeStructure.Root).ProfData.Time;
      myTimeFormat = TimeFormatCalculater.CalculateTimeFormat(myTimeInRoot);
      myRootCalls = ((SnapshotMetaNode) myCallersTreeStructure.Root).ProfData.NumberOfCalls;
    }

    /// <summary>
    /// The signature becomes this node's part of its hierarchical key, so marked keys follow
    /// signatures rather than node instances.
    /// </summary>
    protected override object GetNodeRepresenter(IAbstractTreeNode node, object item)
    {
      return ((SnapshotMetaNode) item).ProfData.Signature;
    }

    protected override void UpdateNodeCustom(IAbstractTreeNode node, object o)
    {
      SnapshotMetaNode snnode = (SnapshotMetaNode) o;
      Color backgroundColor = Color.Transparent;
      Color blackColor = Color.Black;
      Color blueColor = Color.Blue;
      
      // Nodes matched by a find are drawn on a yellow background.
      if (GetExistedMarkedNodes().Contains(node))
      {
        backgroundColor = Color.Yellow;
      }
      RichText richText =null;

      TextStyle defaultStyle = new TextStyle(FontStyle.Regular, blackColor, backgroundColor);
      TextStyle blackBold = new TextStyle(FontStyle.Bold, blackColor, backgroundColor);
      TextStyle blueBold = new TextStyle(FontStyle.Bold, blueColor, backgroundColor);
      TextStyle blueDefault = new TextStyle(FontStyle.Regular, blueColor, backgroundColor);
      FunctionSignature signature = snnode.ProfData.Signature;
      if (snnode == myCallersTreeStructure.Root)
      {
        richText = new RichText
          (signature.IsConstructor ? signature.ClassName + "." + signature.FunctionName : signature.FunctionName,
          new JetBrains.UI.RichText.RichTextParameters(SystemInformation.MenuFont, blackBold));
        richText.Append("  -  ", defaultStyle);
        // Time is in seconds and is shown in milliseconds, so 0.0125 becomes 12.5 before it is
        // formatted with the format chosen for the root's time. An asterisk flags a time that is
        // not valid.
        richText.Append(
          (1000d*snnode.ProfData.Time).ToString(myTimeFormat) + (snnode.ProfData.TimeIsValid ? "" : "*") +
          " ms", blueDefault);
        richText.Append(
          " -  " + PluralHelper.Calls(snnode.ProfData.NumberOfCalls),
          defaultStyle);
      }
      else
      {
        CalleeInfoTableForCallerCalleePair.Info info = CalleeInfoTableForCallerCalleePair.GetElementInfo(snnode);
        // The share is the node's time over the root's time. For example, 0.5 over 2.0 gives 0.25,
        // shown as a percent. A root time of zero gives an infinite or undefined double rather
        // than an exception.
        string percentText = (info.Time/((SnapshotMetaNode) myCallersTreeStructure.Root).ProfData.Time).ToString("P");
        richText = new RichText(percentText,new JetBrains.UI.RichText.RichTextParameters(SystemInformation.MenuFont,blueBold));
        richText.Append("   " + (signature.IsConstructor ? signature.ClassName + "." + signature.FunctionName : signature.FunctionName),
                        blackBold);
        richText.Append("  -  ", defaultStyle);
        richText.Append(" " + (1000d*info.Time).ToString(myTimeFormat) + " of " +
                        (1000d * myTimeInRoot).ToString(myTimeFormat) + " ms", blueDefault);
        // The root call count is appended in its plain string form, without the plural wording
        // used for this node's own calls.
        richText.Append("  -  " + PluralHelper.Calls(info.Calls)+ " of " + myRootCalls,defaultStyle);
      }

      if (!signature.IsThread)
      {
        richText.Append("  -  " + signature.NamespaceName,defaultStyle);
        // The dot is added only when there is a namespace, so types without one start directly
        // with the class name.
        if (signature.NamespaceName != "") richText.Append(".",defaultStyle);
          
        richText.Append(signature.ClassName + "." + signature.FunctionName,blackBold);
        richText.Append("(" + signature.Parameters + ")",defaultStyle);
        if (signature.InterfaceName != "")
        {
          richText.Append("   (from " + signature.InterfaceName + ")",defaultStyle);
        }
      }


      // not append just set
      var devExpressNode = (DevExpressTreeNode) node;
      // A node can be updated many times, so its images are cleared and rebuilt rather than added
      // on top of earlier ones.
      devExpressNode.ClearAll();
      if (snnode == myCallersTreeStructure.Root)
      {
        devExpressNode.AddImage(IconsResources.RootNodeImage);
      }
      else
      {
        devExpressNode.AddImage(IconsResources.UpArrowImage);
      }
      devExpressNode.RichText = richText;
      devExpressNode.Data = snnode;
      devExpressNode.StateImageIndex = 0;
      // Only callers that GetChildren wrapped for passing the ratio threshold carry an image, and
      // they are recorded so that IsRatioImaged can answer for them.
      ImagedSnapShotMetaNode snnodeWithImage = o as ImagedSnapShotMetaNode;
      if (snnodeWithImage != null)
      {
        devExpressNode.AddImage(snnodeWithImage.Image);
        myRatioImagedNodes.Add(node);
      }
    }

    JetBrains.DataStructures.HashSet myRatioImagedNodes = new JetBrains.DataStructures.HashSet();
    public bool IsRatioImaged(DevExpressTreeNode node)
    {
      return myRatioImagedNodes.Contains(node);
    }

    /// <summary>
    /// Drops the ratio-image record and detaches the snapshot node, so the tree node no longer
    /// references it.
    /// </summary>
    protected override void DisposeNodeCustom(IAbstractTreeNode node)
    {
      if(myRatioImagedNodes.Contains(node))
      {
        myRatioImagedNodes.Remove(node);
      }
      ((DevExpressTreeNode) node).Data = null;
    }

    #region ITreeTextPresenter Members
    /// <summary>
    /// Builds a plain-string counterpart of the text drawn by UpdateNodeCustom, with the same root
    /// and non-root branches.
    /// </summary>
    public string GetText(object o)
    {
      SnapshotMetaNode snnode = (SnapshotMetaNode) o;
      FunctionSignature signature = snnode.ProfData.Signature;
      string s;
      if (snnode == myCallersTreeStructure.Root)
      {
        s = signature.IsConstructor ? signature.ClassName + "." + signature.FunctionName : signature.FunctionName;
        string rootRes = s + "  -  " + (1000d*snnode.ProfData.Time).ToString(myTimeFormat) + (snnode.ProfData.TimeIsValid ? "" : "*") +
               " ms  -  " + PluralHelper.Calls(snnode.ProfData.NumberOfCalls);
        s = rootRes;
      }
      else
      {
        CalleeInfoTableForCallerCalleePair.Info info = CalleeInfoTableForCallerCalleePair.GetElementInfo(snnode);
        s=(info.Time/((SnapshotMetaNode)myCallersTreeStructure.Root).ProfData.Time).ToString("P")+ " " + (signature.IsConstructor ? signature.ClassName + "." + signature.FunctionName : signature.FunctionName);
        s+= "  -  " + " " + (1000d*info.Time).ToString(myTimeFormat) + " of " +
          (1000d * myTimeInRoot).ToString(myTimeFormat) + " ms)" + "  -  " +
                    PluralHelper.Calls(info.Calls) + " of " + myRootCalls;
      }
      // For non-thread signatures the full signature is appended after the share and time parts.
      if (!signature.IsThread)
      {
        s += "  -  " + signature.NamespaceName;
        if (signature.NamespaceName != "") s += ".";
        s += signature.ClassName + "." + signature.FunctionName
             + "(" + signature.Parameters + ")";
        if(signature.InterfaceName != "")
        {
          s+="   (from " + signature.InterfaceName +")";
        }
      }
      return s;
    }
    #endregion

  }
}
