/*
 * Something that is applied to a DevExpress TreeList through a single Apply call.
 */
using DevExpress.XtraTreeList;

namespace JetBrains.MelbeTra.CommonControls.Utils
{
  public interface IDevExpressTreeState
  {
    void Apply(TreeList treeList);
  }
}
