/*
 * Ordered group of actions that is itself an updatable action; members are looked up by position
 * or id, appended, inserted singly or in batches, or removed, and ContentsChanged carries the old
 * contents plus the added and removed arrays.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
  public interface IActionGroup : IUpdatableAction
  {
    bool IsPopup { get; }
    int ActionCount { get; }
    IActionBase[] Actions { get; }

    IActionBase GetAction(int pos);
    IActionBase GetAction(string actionId);
    int GetActionIndex(IActionBase action);
    int GetActionIndex(string actionID);


    void AddAction(IActionBase action);
    void RemoveAction(IActionBase action);

    void InsertAction(int pos, IActionBase action);
    void InsertActions(int pos, IActionBase[] actions);

    event GroupContentsChangedHandler ContentsChanged;
  }
}
