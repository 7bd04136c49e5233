/*
 * Action with an id and a presentation whose handlers can be added or removed, refreshed against a
 * data context by Update.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
  public interface IUpdatableAction : IActionBase
  {
    string OverridenAction { get; }
    string Id { get; }
    void AddHandler(IActionHandler handler);
    void RemoveHandler(IActionHandler handler);
    bool Update(IDataContext context);
    ActionPresentation Presentation { get; }
  }
}
