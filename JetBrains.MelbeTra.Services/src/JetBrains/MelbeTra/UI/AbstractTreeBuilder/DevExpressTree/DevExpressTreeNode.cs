using System.Collections;
using System.Drawing;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree
{
  /// <summary>
  /// A node of a DevExpressTreeControl: rich text between rows of images, drawn in the control's first column. The
  /// control's hidden root (RootNodeVisible false) is a node of no tree list; its children are the list's top nodes,
  /// whose Parent it is.
  /// </summary>
  public class DevExpressTreeNode : TreeListNode, IAbstractTreeNode, IPresentableTreeNode
  {
    private readonly ArrayList myImages = new ArrayList();
    private readonly ArrayList myRightImages = new ArrayList();
    private readonly Hashtable myToolTips = new Hashtable();
    private RichText myRichText;
    private Color myRowBackColor = Color.Empty;
    private DevExpressTreeControl myHiddenRootOf;

    public DevExpressTreeNode(int id, TreeListNodes owner) : base(id, owner)
    {
    }

    internal static DevExpressTreeNode CreateHiddenRoot(DevExpressTreeControl control)
    {
      DevExpressTreeNode root = new DevExpressTreeNode(-1, null);
      root.myHiddenRootOf = control;
      return root;
    }

    public RichText RichText
    {
      get { return myRichText; }
      set
      {
        myRichText = value;
        Invalidate();
      }
    }

    /// <summary>
    /// The background of the node's row while it is not selected (empty: the list's).
    /// </summary>
    public Color RowBackColor
    {
      get { return myRowBackColor; }
      set
      {
        myRowBackColor = value;
        Invalidate();
      }
    }

    public ICollection Images
    {
      get { return myImages; }
    }

    /// <summary>
    /// The images after the text.
    /// </summary>
    public ICollection RightImages
    {
      get { return myRightImages; }
    }

    public void AddImage(Image image)
    {
      myImages.Add(image);
      Invalidate();
    }

    public void AddImage(ImagePlacement placement, Image image, string toolTip)
    {
      (placement == ImagePlacement.RIGHT ? myRightImages : myImages).Add(image);
      if (image != null && toolTip != null)
        myToolTips[image] = toolTip;
      Invalidate();
    }

    /// <summary>
    /// The tip of an image of this node, or null.
    /// </summary>
    public string GetToolTip(Image image)
    {
      return (string) myToolTips[image];
    }

    public void ClearAll()
    {
      myImages.Clear();
      myRightImages.Clear();
      myToolTips.Clear();
      myRichText = new RichText(string.Empty, new RichTextParameters());
      Invalidate();
    }

    public new DevExpressTreeNode Parent
    {
      get
      {
        if (ParentNode != null)
          return (DevExpressTreeNode) ParentNode;
        DevExpressTreeControl control = base.TreeList as DevExpressTreeControl;
        if (control == null || control.RootNodeVisible)
          return null;
        return (DevExpressTreeNode) control.Root;
      }
    }

    IAbstractTreeNode IAbstractTreeNode.Parent
    {
      get { return Parent; }
    }

    public ICollection Children
    {
      get { return myHiddenRootOf != null ? myHiddenRootOf.Nodes : Nodes; }
    }

    /// <summary>
    /// The hidden root belongs to its control too, though the list holds no node for it.
    /// </summary>
    public new DevExpress.XtraTreeList.TreeList TreeList
    {
      get { return myHiddenRootOf != null ? myHiddenRootOf : base.TreeList; }
    }

    private void Invalidate()
    {
      if (base.TreeList != null)
        base.TreeList.InvalidateNode(this);
    }
  }
}
