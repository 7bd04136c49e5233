/*
 * Events with ActionsHandler arguments for actions being added or removed.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
  public interface IActionCollection
  {
    event ActionsHandler ActionAdded;
    event ActionsHandler ActionRemoved;
  }
}
