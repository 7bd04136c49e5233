#if MELBETRA

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.dotTrace.Resources;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.Utils;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.UI.RichText;
using JetBrains.DataStructures;
using JetBrains.dotTrace.Controls.src.CallersTree;
using Utils.TreeHelper;

namespace JetBrains.dotTrace.Controls.HotSpots {
  /// <summary>
  /// Presenter for the Hot Spots and Callers view control.
  /// </summary>
  public class HotSpotsTreePresenter: ITreeStructurePresenter, ITreeTextPresenter {
    private float myTimeInRoot;
    private string myTimeFormat;

    private HotSpotsTreeStructure myHotSpotsTreeStructure;
    private HashSet myRatioImagedNodes = new HashSet();
    private Hashtable myNodeToHisRootMap = new Hashtable();
    private bool IsRootNode(IAbstractTreeNode node) {
      return node.Parent == null || node.Parent.Parent == null;
    }

    public HotSpotsTreePresenter(HotSpotsTreeStructure tree, float myTimeInRoot) {
      this.myHotSpotsTreeStructure = tree;
      UpdateWithNewHotSpotTreeStructure(myTimeInRoot);
    }
    public void UpdateWithNewHotSpotTreeStructure(float timeInRoot) {
      this.myTimeInRoot = timeInRoot;
      myTimeFormat = TimeFormatCalculater.CalculateTimeFormat(myTimeInRoot);
    }

    public void UpdateNode(IAbstractTreeNode node, object o) {
      // Root node processing
      if (o == myHotSpotsTreeStructure.Root) {
        ((DevExpressTreeNode)node).Data = o;
        return;
      }

      if (IsRootNode(node))
        myNodeToHisRootMap.Add(node, node);
      else
        myNodeToHisRootMap.Add(node, myNodeToHisRootMap[node.Parent]);

      //processing
      SnapshotMetaNode treeNode = (SnapshotMetaNode)o;
      ((DevExpressTreeNode)node).Data = treeNode;
      Color defaultBGColor = Color.Transparent;
      Color defaultFGColor = Color.Black;
      Color specialFGColor = Color.Blue;
      RichText text = null;
      TextStyle resTextStylePlain = new TextStyle(FontStyle.Regular, defaultFGColor, defaultBGColor);
      TextStyle resTextStyleFunctionName = new TextStyle(FontStyle.Bold, defaultFGColor, defaultBGColor);
      TextStyle resTextStyleSpecialFunctionName = new TextStyle(FontStyle.Bold, specialFGColor, defaultBGColor);
      TextStyle resTextStylePlainSpeciel = new TextStyle(FontStyle.Regular, specialFGColor, defaultBGColor);
      FunctionSignature funcSignature = treeNode.ProfData.Signature;
      CalleeInfoTableForCallerCalleePair.Info info = CalleeInfoTableForCallerCalleePair.GetElementInfo(
        treeNode
        );
      // info about this node's parent. needed to calculate percentages
      SnapshotMetaNode parentNode = (SnapshotMetaNode)((DevExpressTreeNode)myNodeToHisRootMap[node]).Data;
      CalleeInfoTableForCallerCalleePair.Info parentInfo = CalleeInfoTableForCallerCalleePair.GetElementInfo(parentNode);

      float temp = (float)(info.Time/myTimeInRoot);
      if (float.IsInfinity(temp) || float.IsNaN(temp)) 
        temp = 1;

      string curStr = temp.ToString("P");
      text = new RichText(curStr + "   ", new RichTextParameters(SystemInformation.MenuFont, resTextStyleSpecialFunctionName));
      text.Append(funcSignature.IsConstructor ?
        funcSignature.ClassName + "." + funcSignature.FunctionName :
        funcSignature.FunctionName,
        resTextStyleFunctionName
        );
      text.Append("  -  ", resTextStylePlain);
      //next 2 lines - these columns could differ for self and "end of callstack" (last node of tail)
      if (IsRootNode(node)) {//is it root?
        text.Append(" " + (1000.0 * info.Time).ToString(myTimeFormat) + " ms", resTextStylePlainSpeciel);
      } else {
        text.Append(" " + (1000.0 * info.Time).ToString(myTimeFormat) + " of " + (1000.0 * parentInfo.Time).ToString(myTimeFormat) + " ms", resTextStylePlainSpeciel);
      }

      if (IsRootNode(node))
        text.Append(" -  " + PluralHelper.Calls(info.Calls), resTextStylePlain);
      else
        text.Append(" -  " + PluralHelper.Calls(info.Calls) + " of " + parentInfo.Calls, resTextStylePlain);

      if (!funcSignature.IsThread) {
        text.Append("  -  " + funcSignature.NamespaceName, resTextStylePlain);
        if (funcSignature.NamespaceName != "")
          text.Append(".", resTextStylePlain);
        text.Append(funcSignature.ClassName + "." + funcSignature.FunctionName, resTextStyleFunctionName);
        text.Append("(" + funcSignature.Parameters + ")", resTextStylePlain);
        if (funcSignature.InterfaceName != "")
          text.Append("   (from " + funcSignature.InterfaceName + ")", resTextStylePlain);
      }
      ((DevExpressTreeNode)node).ClearAll();
      if (IsRootNode(node)) {
        ((DevExpressTreeNode)node).AddImage(IconsResources.RootNodeImage);
      } else {
        ((DevExpressTreeNode)node).AddImage(IconsResources.UpArrowImage);
      }// for Callers view control
      
      ((DevExpressTreeNode)node).RichText = text;
      ((DevExpressTreeNode)node).StateImageIndex = 0;

      ImagedSnapShotMetaNode imagedNode = o as ImagedSnapShotMetaNode ;
      if (imagedNode != null) {
        ((DevExpressTreeNode)node).AddImage(imagedNode.Image);
        myRatioImagedNodes.Add(node);
      }
    }//public void UpdateNode(IAbstractTreeNode node, object o)


    public void DisposeNode(IAbstractTreeNode node) {
      if (myRatioImagedNodes.Contains(node))
        myRatioImagedNodes.Remove(node);
      ((DevExpressTreeNode)node).Data = null;
      if(myNodeToHisRootMap.Contains(node))
        myNodeToHisRootMap.Remove(node);
    }

    public bool IsRatioImaged(DevExpressTreeNode node) {
      return myRatioImagedNodes.Contains(node);
    }

    #region ITextTreePresenter Members

    public string GetText(object o) {
      if (o == myHotSpotsTreeStructure.Root) return "";
      SnapshotMetaNode treeNode = (SnapshotMetaNode)o;
      FunctionSignature funcSignature = treeNode.ProfData.Signature;
      CalleeInfoTableForCallerCalleePair.Info info = CalleeInfoTableForCallerCalleePair.GetElementInfo(
        treeNode
        );

      float temp = (float)(info.Time/myTimeInRoot);
      if (float.IsInfinity(temp) || float.IsNaN(temp)) 
        temp = 1;

      string curStr = temp.ToString("P");
      string text = curStr + "   " + (funcSignature.IsConstructor ?
        funcSignature.ClassName + "." + funcSignature.FunctionName :
        funcSignature.FunctionName);
      text += "  -  ";
      text += " " + (1000.0 * info.Time).ToString(myTimeFormat) + " ms";
      text += " -  " + PluralHelper.Calls(info.Calls);
      if (!funcSignature.IsThread) {
        text += "  -  " + funcSignature.NamespaceName;
        if (funcSignature.NamespaceName != "")
          text += ".";
        text += funcSignature.ClassName + "." + funcSignature.FunctionName;
        text += "(" + funcSignature.Parameters + ")";
        if (funcSignature.InterfaceName != "")
          text += "   (from " + funcSignature.InterfaceName + ")";
      }
      return text;
    }

    #endregion
  }//public class HotSpotsTreePresenter:ITreeStructurePresenter,ITreeTextPresenter
}//namespace
#endif
