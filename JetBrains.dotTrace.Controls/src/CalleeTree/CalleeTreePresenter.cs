/*
 * Renders each node of the callee tree. A node's label holds its share of root time, its name or
 * full function signature, its time in milliseconds and its call count. Colours come from the
 * filter result and from marked keys, and icons show own time, whether the node can expand and its
 * share of the parent's time. Alongside the rendering it keeps a map from each snapshot node to
 * the tree node that last displayed it, plus sets of marked, clock-iconed and ratio-iconed tree
 * nodes. UpdateNode fills these and DisposeNode removes a node's entries, so lookups by snapshot
 * node succeed only between the two.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.dotTrace.Components.FilterManagement;
using JetBrains.dotTrace.Controls.IconCreator;
using JetBrains.dotTrace.Controls.TreeViewWithFindModel;
using JetBrains.dotTrace.Resources;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.Utils;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.UI.RichText;


namespace JetBrains.dotTrace.Controls.CalleeTree
{
	public class CalleeTreePresenter : TreeStructurePresenterBase
	{
		/// <summary>
		/// Supplies filtered children and CanHaveChildren answers, which are used for the expand
		/// arrow and the sibling ratio count.
		/// </summary>
		private readonly CalleeTreeStructure myCalleeTreeStructure;

		/// <summary>
		/// Root time, read once in the constructor; every percentage in the labels divides by it.
		/// </summary>
		private float myTimeInRoot;
		/// <summary>
		/// Format string picked from the root time and applied to every millisecond value.
		/// </summary>
		private string myTimeFormat;

    /// <summary>
    /// Tree nodes currently drawn as marked. Each UpdateNode call removes its node and adds it back
    /// only if one of its snapshot nodes is a marked key.
    /// </summary>
    private DataStructures.HashSet myMarkedDevExpressNodes;
    /// <summary>
    /// Maps each snapshot node to the tree node that last rendered it; a later UpdateNode of
    /// another tree node holding the same snapshot node replaces the entry.
    /// </summary>
    private readonly Hashtable myItems2Node = new Hashtable();

    /// <summary>
    /// Tree nodes that got a ratio icon, reported by IsRatioImaged and emptied by DisposeNode.
    /// </summary>
    private DataStructures.HashSet myRatioImagedNodes = new DataStructures.HashSet();
    /// <summary>
    /// Tree nodes that got a clock icon, either from being filtered out or from the own-time rule,
    /// reported by IsNodeWithClock.
    /// </summary>
    private DataStructures.HashSet myNodesWithClock = new DataStructures.HashSet();

    
    public AbstractTreeBuilder myAbstractTreeBuilder;

    /// <summary>
    /// Returns null when no rendered tree node holds this snapshot node. Keys must be SnapShotNode
    /// instances, since GetExistedNodeFromKey turns any other key into null and Hashtable.Contains
    /// throws on a null key.
    /// </summary>
    public DevExpressTreeNode GetNodeFromSSNode(SnapShotNode ptn)
    {
      if (myItems2Node.Contains(ptn))
        return (DevExpressTreeNode)myItems2Node[ptn];
      else
        return null;
    }

    public override DevExpressTreeNode GetExistedNodeFromKey(object key)
    {
      return GetNodeFromSSNode(key as SnapShotNode);
    }

    /// <summary>
    /// A tree node's keys are the snapshot nodes merged into the meta node stored as its Data.
    /// </summary>
    public override ICollection GetKeysFromNode(DevExpressTreeNode node)
    {
      return ((SnapshotMetaNode)node.Data).InnerNodes;
    }

    /// <summary>
    /// Returns the live set, so later UpdateNode and DisposeNode calls change what the caller
    /// holds.
    /// </summary>
    public override DataStructures.HashSet GetExistedMarkedNodes()
    {
      return myMarkedDevExpressNodes;
    }

		/// <summary>
		/// Root time is taken from the structure's root at construction, so all percentages and the
		/// time format stay relative to that root.
		/// </summary>
		public CalleeTreePresenter(CalleeTreeStructure structure)
		{
			myCalleeTreeStructure = structure;
			myTimeInRoot = ((SnapshotMetaNode)myCalleeTreeStructure.Root).ProfData.Time;
      myMarkedDevExpressNodes = new DataStructures.HashSet();
			myTimeFormat = TimeFormatCalculater.CalculateTimeFormat(myTimeInRoot);
		}


		public override void UpdateNode(IAbstractTreeNode node, object o)
		{
      // The node leaves the marked set first so that marking is recomputed from MarkedKeys below;
      // otherwise a node whose key was unmarked would stay listed.
      if (myMarkedDevExpressNodes.Contains(node))
        myMarkedDevExpressNodes.Remove(node);

      SnapshotMetaNode profNode = (SnapshotMetaNode) o;
      Color backcolor = Color.Transparent;
      Color textcolor = Color.Black;
      Color threadColor = Color.Blue;
      RichText text = null;
      ((DevExpressTreeNode)node).ClearAll();
      bool shouldAnalyse = true;

      // Excluded nodes get the filtered colour and a clock icon, and they skip the own-time icons
      // below. PartiallyIncluded nodes are only recoloured, and any other result keeps the
      // defaults.
      if (FilterManager.Instance != null)
      {
        switch (FilterManager.Instance.SnapshotNodeFilter.Match(profNode))
        {
          case FilterResult.Excluded:
            textcolor = ProfilerColors.FilteredNode;
            threadColor = textcolor;
            ((DevExpressTreeNode)node).AddImage(IconsResources.ClockImage);
            myNodesWithClock.Add(node);
            shouldAnalyse = false;
            break;
          case FilterResult.PartiallyIncluded:
            textcolor = ProfilerColors.FilteredNode;
            threadColor = textcolor;
            break;
        }
      }
    
      // The node counts as marked if any merged snapshot node is a marked key. The yellow
      // background and black text override the filter colour, and the loop stops at the first
      // match.
      foreach (SnapShotNode snnode in profNode.InnerNodes)
      {
        if (MarkedKeys.Contains(snnode))
        {
          backcolor = Color.Yellow;
          textcolor = Color.Black;
          myMarkedDevExpressNodes.Add(node);
          break;
        }
      }
      // ts1 is for separators and plain text, ts2 for times in the thread colour, ts3 for bold
      // names, and ts4 for the bold percentage.
      TextStyle ts1 = new TextStyle(FontStyle.Regular, textcolor, backcolor);
      TextStyle ts2 = new TextStyle(FontStyle.Regular, threadColor, backcolor);
      TextStyle ts3 = new TextStyle(FontStyle.Bold, textcolor, backcolor);
      TextStyle ts4 = new TextStyle(FontStyle.Bold, threadColor, backcolor);
      // For example, 0.25 s under a 2 s root gives 0.125, which "P" shows as 12.50 % under
      // invariant culture. A zero root time yields infinity or NaN, which is shown as 100 %.
      float ownertime = profNode.ProfData.Time/myTimeInRoot;
      if (float.IsInfinity(ownertime) || float.IsNaN(ownertime))
        ownertime = 1;
      string ownertimeString = ownertime.ToString("P");
      text = new RichText(ownertimeString + "   ", new RichTextParameters(SystemInformation.MenuFont, ts4));


      // Named meta nodes, such as the merged all-threads root, show name and time. Thread nodes
      // show a short thread name, and function nodes show the full signature with call count.
      if (profNode.Name != null)
	      {
        text.Append(profNode.Name, ts3);
        text.Append("  -  ", ts1);
        // Seconds times 1000 give milliseconds, so 0.0123 s becomes 12.3 before the format is
        // applied.
        text.Append((1000.0*profNode.ProfData.Time).ToString(myTimeFormat) + " ms", ts2);
	      }
			else if (profNode.ProfData.Signature.IsThread)
      {
        string shortName = SSNodeHelper.GetThreadShortName(profNode);
        text.Append(shortName, ts3);
        text.Append("  -  ", ts1);
        text.Append((1000.0*profNode.ProfData.Time).ToString(myTimeFormat) + " ms", ts2);
      }
			else
			{
				FunctionSignature functionSignature =  profNode.ProfData.Signature;
        if (functionSignature.IsConstructor)
          text.Append(functionSignature.ClassName + "." + functionSignature.FunctionName, ts3);
        else
			    text.Append(functionSignature.FunctionName, ts3);
        text.Append("  -  ", ts1);
        // A "*" after the number flags a time whose TimeIsValid is false.
        text.Append((1000.0*profNode.ProfData.Time).ToString(myTimeFormat) + (profNode.ProfData.TimeIsValid ? "" : "*") + " ms", ts2);
        text.Append("  -  " + PluralHelper.Calls(profNode.ProfData.NumberOfCalls) + "  -  " + functionSignature.NamespaceName, ts1);
        // The dot is added only for a non-empty namespace, so a type in the global namespace does
        // not start with ".".
        if (functionSignature.NamespaceName != "")
          text.Append(".", ts1);
        text.Append(functionSignature.ClassName + "." + functionSignature.FunctionName,ts3);
        text.Append("(" + functionSignature.Parameters + ")", ts1);
        if (functionSignature.InterfaceName != "")
          text.Append("   (from " + functionSignature.InterfaceName + ")", ts1);
			}

			// Hashtable.Add throws on an existing key, so any older mapping is removed before this
			// tree node takes over the snapshot node.
			foreach (SnapShotNode ssnode in profNode.InnerNodes)
			{
			  if (myItems2Node.Contains(ssnode))
			    myItems2Node.Remove(ssnode);
        myItems2Node.Add(ssnode, node);
			}

			((DevExpressTreeNode)node).RichText = text;
			((DevExpressTreeNode)node).Data = profNode;
      // If own time exceeds 1% of total time, the node gets a clock icon, with an arrow when it
      // can expand. Otherwise an expandable node gets an arrow and a leaf gets a clock. For
      // example, 0.05 s own time in 2 s total is above 0.02, so it gets a clock.
      float delta = profNode.GetElementOwnTimeInSec();
		  if (shouldAnalyse)
		  {
        if (delta > 0.01*profNode.ProfData.Time)
        {
          if (myCalleeTreeStructure.CanHaveChildren(profNode))
            ((DevExpressTreeNode)node).AddImage(IconsResources.DownArrowAndClockImage);
          else
            ((DevExpressTreeNode)node).AddImage(IconsResources.ClockImage);
          myNodesWithClock.Add(node);
        }
        else if(myCalleeTreeStructure.CanHaveChildren(profNode))
        {
          ((DevExpressTreeNode)node).AddImage(IconsResources.DownArrowImage);
        }
        else
        {
          ((DevExpressTreeNode)node).AddImage(IconsResources.ClockImage);
          myNodesWithClock.Add(node);
        }
		  }


		  // A ratio icon appears only when this node takes more than 10% of its parent's time and
		  // at least two filtered siblings do. For example, children of 0.6 s and 0.3 s under a 1
		  // s parent both qualify and get icons for 0.6 and 0.3, while a lone dominant child gets
		  // none.
		  float q1 = profNode.ProfData.Time;
      if (node.Parent != null)
      {
        float q2 = ((SnapshotMetaNode) ((DevExpressTreeNode) node.Parent).Data).ProfData.Time;
        float q = q1/q2;

        if (q > 0.1)
        {
          int count = 0;
          ICollection children = myCalleeTreeStructure.GetChildren((SnapshotMetaNode)((DevExpressTreeNode) node.Parent).Data);
          foreach (SnapshotMetaNode child in children)
          {
            if (child.ProfData.Time/q2 > 0.1)
              count++;
          }

          if (count > 1)
          {
            ((DevExpressTreeNode)node).AddImage(RatioIconCreator.GetImage(q));
            myRatioImagedNodes.Add(node);
          }
        }
      }
    }

    public bool IsRatioImaged(TreeListNode node)
    {
      return myRatioImagedNodes.Contains(node);
    }

    public bool IsNodeWithClock(TreeListNode node)
    {
      return myNodesWithClock.Contains(node);
    }

    /// <summary>
    /// Reverses UpdateNode's bookkeeping. A map entry is removed only while it still points to this
    /// node, because another tree node may have taken over that snapshot node since.
    /// </summary>
    public override void DisposeNode(IAbstractTreeNode node)
    {
      if (myRatioImagedNodes.Contains(node))
        myRatioImagedNodes.Remove(node);
      if (myNodesWithClock.Contains(node))
        myNodesWithClock.Remove(node);

      if (((DevExpressTreeNode)node).Data != null)
      {
        SnapshotMetaNode profNode = (SnapshotMetaNode) ((DevExpressTreeNode) node).Data;

        foreach (SnapShotNode ssnode in profNode.InnerNodes)
        {
          if (GetNodeFromSSNode(ssnode) == node)
            myItems2Node.Remove(ssnode);
        }
      }
      ((DevExpressTreeNode)node).Data = null;

      if (myMarkedDevExpressNodes.Contains(node))
        myMarkedDevExpressNodes.Remove(node);
    }
  }
}
