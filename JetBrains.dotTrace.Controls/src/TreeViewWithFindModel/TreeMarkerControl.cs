/*
 * Draws a narrow ruler beside a tree, with a yellow line for each marked node. ListeredControl
 * attaches the ruler to a control implementing IMarkedNodeProvider and subscribes to its
 * container's MarkedNodesChanged. On each change, the code walks the expanded tree from the root
 * in display order. It records each marked node's row index and stores the total row count in
 * myMaxPos. Painting scales a row index into the container's height, minus fixed top and bottom
 * margins. Hit testing reverses that scaling, so hovering near a line shows a hand cursor and
 * clicking navigates to its node.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.DataStructures;
using JetBrains.dotTrace.Utils.DevExpressHelper;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;

namespace JetBrains.dotTrace.Controls.TreeViewWithFindModel
{
  public class TreeMarkerControl : UserControl
  {
    public Control ListeredControl
    {
      get
      {
        return (Control) myDevExpressTreeControl;
      }
      // The old container is unsubscribed before switching, so it stops driving this ruler. A null
      // value or a non-provider detaches the ruler and clears it. A valid provider is subscribed
      // and recomputed at once.
      set
      {
        if (myDevExpressTreeControl != null)
          myDevExpressTreeControl.GetMarkedNodeContainer().MarkedNodesChanged -= OnMarkedNodesChanged;

        myDevExpressTreeControl = value as IMarkedNodeProvider;
		
		    if (myDevExpressTreeControl == null)
		    {
		      ClearMarks();
		      return;
		    }

        myDevExpressTreeControl.GetMarkedNodeContainer().MarkedNodesChanged += OnMarkedNodesChanged;
        OnMarkedNodesChanged (null, null);
      }
    }

    /// <summary>
    /// Marks are drawn in the band from 17 pixels below the top to 33 pixels above the bottom of
    /// the container's height.
    /// </summary>
    private const int RULER_HEIGHT = 17;
    private const int SCROLL_BUTTON_HEIGHT = 33;

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    private IMarkedNodeProvider myDevExpressTreeControl;
    /// <summary>
    /// Maps each marked node to its boxed row index from the latest walk.
    /// </summary>
    private Hashtable myMarkedNode2Pos = new Hashtable();
    /// <summary>
    /// Rows counted by the latest walk; only used when at least one mark exists, so the zero start
    /// is never divided by.
    /// </summary>
    private int       myMaxPos         = 0;
    public TreeMarkerControl()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      Paint += new PaintEventHandler(OnPaint);
      MouseMove += new MouseEventHandler(OnMouseMove);
      MouseDown += new MouseEventHandler(OnMouseDown);
    }

    public void ClearMarks()
    {
      myMarkedNode2Pos.Clear ();
      Invalidate();
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if(disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      // 
      // TreeMarker
      // 
      this.Name = "TreeMarker";
      this.Size = new System.Drawing.Size(24, 544);

    }
    #endregion

    /// <summary>
    /// Example: a container height of 550 leaves a band of 500. With 100 rows, a node at row 10 is
    /// drawn at 17 + 500 × 10/100 = 67. Lines span only the clip width.
    /// </summary>
    private void OnPaint(object sender, PaintEventArgs e)
    {
      if (myDevExpressTreeControl == null)
        return;
 
      Graphics g = e.Graphics;
      float    height = CalculateHeight() - RULER_HEIGHT - SCROLL_BUTTON_HEIGHT;
      float    width  = e.ClipRectangle.Width;

      // The pen is disposed in finally, even if drawing throws.
      Pen pen = new Pen (Color.Yellow, 2);
      try
      {
        foreach (object node in myMarkedNode2Pos.Keys)
        {
          float pos = RULER_HEIGHT + height*(((int) myMarkedNode2Pos[node])/((float) myMaxPos));
          g.DrawLine (pen, 1, pos, width, pos);
        }
      }
      finally
      {
        if (pen != null) ((IDisposable) pen).Dispose ();
      }
    }

    private int CalculateHeight()
    {
      return myDevExpressTreeControl.GetMarkedNodeContainer().Height;

    }

    /// <summary>
    /// Pre-order walk in which offset is the row index, starting with the root at 0. Collapsed
    /// subtrees are skipped because their rows are hidden. The function returns the next free
    /// index.
    /// </summary>
    private int RecalcPosOfMarkedNodesFor(HashSet marked, int offset, DevExpressTreeNode node)
    {
      // Each node is visited once, so Hashtable.Add never meets a duplicate key.
      if (marked.Contains (node))
        myMarkedNode2Pos.Add (node, offset);

      offset += 1;

      if (node.Expanded)
      {
        foreach (DevExpressTreeNode child in node.Children)
          offset = RecalcPosOfMarkedNodesFor(marked, offset, (DevExpressTreeNode)child);
      }
      return offset;
    }

    private void RecalcPosOfMarkedNodes(HashSet marked)
    {
      // A null set keeps the previous positions.
      if (marked == null)
        return;

      myMarkedNode2Pos.Clear ();
      // Example: a root with two expanded children of one leaf each walks 5 rows, so myMaxPos is
      // 5.
      myMaxPos = RecalcPosOfMarkedNodesFor(marked, 0, myDevExpressTreeControl.GetMarkedNodeContainer().Root);
    }

    private void OnMarkedNodesChanged(Object o, EventArgs a)
    {
      RecalcPosOfMarkedNodes (myDevExpressTreeControl.GetMarkedNodeContainer().GetMarkedNodes());
      Invalidate();
    }
    

    /// <summary>
    /// Turns a y coordinate, plus or minus one pixel, back into a row range. It returns the first
    /// node whose row lies within one row of it. Example: with a band of 500 and 100 rows, y = 67
    /// gives a range of 9.8 to 10.2, which matches row 10.
    /// </summary>
    private object GetObjectAt(Point p)
    {
      if (myDevExpressTreeControl == null)
        return null;

      float    height = CalculateHeight() - RULER_HEIGHT - SCROLL_BUTTON_HEIGHT;
      float    bottomPos = ((p.Y - 1 - RULER_HEIGHT)/height)*myMaxPos;
      float    topPos    = ((p.Y + 1 - RULER_HEIGHT)/height)*myMaxPos;

      foreach (DictionaryEntry entry in myMarkedNode2Pos)
      {
        if (bottomPos < ((int) entry.Value + 1) && topPos > ((int) entry.Value - 1))
          return entry.Key;
      }

      return null;
    }

    private void OnMouseMove(object sender, MouseEventArgs e)
    {
      // Resets to the arrow first, so the hand shows only while over a mark.
      Cursor = Cursors.Arrow;

      if ( GetObjectAt (new Point (e.X, e.Y)) != null)
        Cursor = Cursors.Hand;			
    }

    private void OnMouseDown(object sender, MouseEventArgs e)
    {
      if (myDevExpressTreeControl == null)
        return;

      // Map keys are always DevExpressTreeNode, because only tree nodes are added.
      DevExpressTreeNode node = (DevExpressTreeNode) GetObjectAt (new Point (e.X, e.Y));

      if (node != null)
        myDevExpressTreeControl.GetMarkedNodeContainer().NavigateToNode (node);
    }
  }
}
