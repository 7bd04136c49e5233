/*
 * Internal factory that builds an IActionBarItem for an action under a parent.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
  internal interface IActionBarItemFactory
  {
    IActionBarItem CreateItem(IActionItemParent parent, IActionBase action);
  }
}
