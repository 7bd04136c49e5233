/*
 * Supplies the marked-node container of a tree view.
 */
namespace JetBrains.dotTrace.Controls.TreeViewWithFindModel
{
  public interface IMarkedNodeProvider
  {
    IMarkedNodeContainer GetMarkedNodeContainer();
  }
}
