/*
 * One displayed item bound to an action, refreshed from a data context.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
  public interface IActionBarItem
  {
    IActionBase Action { get; }
    void Update(IDataContext context);
  }
}
