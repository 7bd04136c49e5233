using System.Collections.Generic;

namespace JetBrains.MelbeTra.ActionManagement
{
  /// <summary>
  /// An ordered group of actions, groups and separators: a submenu when it is a popup, else its
  /// actions stand in the menu that holds it. A group without handlers is available.
  /// </summary>
  public class ActionGroup : UpdatableAction, IActionGroup, IInternalActionGroupBase
  {
    private readonly bool myIsPopup;
    private readonly List<IActionBase> myActions = new List<IActionBase>();

    public event GroupContentsChangedHandler ContentsChanged;

    public ActionGroup(string id, ActionPresentation defaultPresentation, bool isPopup) : base(id, defaultPresentation)
    {
      myIsPopup = isPopup;
    }

    public bool IsPopup
    {
      get { return myIsPopup; }
    }

    protected override bool IsAvailableWithoutHandlers
    {
      get { return true; }
    }

    public int ActionCount
    {
      get { return myActions.Count; }
    }

    public IActionBase[] Actions
    {
      get { return myActions.ToArray(); }
    }

    public IActionBase GetAction(int pos)
    {
      return myActions[pos];
    }

    /// <summary>
    /// The updatable action of the group with the id, or null.
    /// </summary>
    public IActionBase GetAction(string actionId)
    {
      int index = GetActionIndex(actionId);
      return index < 0 ? null : myActions[index];
    }

    public int GetActionIndex(IActionBase action)
    {
      return myActions.IndexOf(action);
    }

    public int GetActionIndex(string actionID)
    {
      for (int i = 0; i < myActions.Count; i++)
      {
        IUpdatableAction action = myActions[i] as IUpdatableAction;
        if (action != null && action.Id == actionID)
          return i;
      }
      return -1;
    }

    public void AddAction(IActionBase action)
    {
      InsertActions(myActions.Count, new IActionBase[] {action});
    }

    public void InsertAction(int pos, IActionBase action)
    {
      InsertActions(pos, new IActionBase[] {action});
    }

    public void InsertActions(int pos, IActionBase[] actions)
    {
      IActionBase[] oldContents = Actions;
      myActions.InsertRange(pos, actions);
      if (ContentsChanged != null)
        ContentsChanged(this, oldContents, actions, new IActionBase[0]);
    }

    public void RemoveAction(IActionBase action)
    {
      IActionBase[] oldContents = Actions;
      if (!myActions.Remove(action))
        return;
      if (ContentsChanged != null)
        ContentsChanged(this, oldContents, new IActionBase[0], new IActionBase[] {action});
    }

    /// <summary>
    /// A button for each action of the group, in its order.
    /// </summary>
    ToolBarButtonWithAction[] IInternalActionGroupBase.CreateToolbarButtons()
    {
      ToolBarButtonWithAction[] buttons = new ToolBarButtonWithAction[myActions.Count];
      for (int i = 0; i < buttons.Length; i++)
        buttons[i] = new ToolBarButtonWithAction((ActionBase) myActions[i]);
      return buttons;
    }
  }
}
