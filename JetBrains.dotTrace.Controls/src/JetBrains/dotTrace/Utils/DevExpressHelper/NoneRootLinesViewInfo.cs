using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.ViewInfo;

namespace JetBrains.dotTrace.Utils.DevExpressHelper
{
  /// <summary>
  /// The layout of a list whose top rows draw no tree lines: only rows under an opened row do.
  /// </summary>
  public class NoneRootLinesViewInfo : TreeListViewInfo
  {
    public NoneRootLinesViewInfo(TreeList treeList) : base(treeList)
    {
    }

    protected override void CalcTreeLines(RowInfo ri, int x)
    {
      if (ri.Node.ParentNode != null)
        base.CalcTreeLines(ri, x);
    }
  }
}
