/*
 * Parent of action items, stating whether it prefers menu items.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
  public interface IActionItemParent
  {
    bool PreferMenuItems { get; }
  }
}
