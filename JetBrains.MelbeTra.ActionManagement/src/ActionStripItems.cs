using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.ActionManagement
{
  /// <summary>
  /// A menu item for an action, or for a group (its actions as the submenu); it follows the
  /// action's presentation on every Update and runs the action when clicked.
  /// </summary>
  internal class ActionStripMenuItem : ToolStripMenuItem, IActionBarItem, IActionItemParent
  {
    private readonly UpdatableAction myAction;
    private readonly List<IActionBarItem> myItems = new List<IActionBarItem>();
    private IDataContext myCurrentContext;

    public ActionStripMenuItem(UpdatableAction action)
    {
      myAction = action;
      IActionGroup group = action as IActionGroup;
      if (group != null)
        AddItems(this, group, myItems, DropDownItems);
      Update(null);
    }

    public ActionStripMenuItem(IActionWithGroup action) : this((UpdatableAction) action)
    {
    }

    public IActionBase Action
    {
      get { return myAction; }
    }

    public bool PreferMenuItems
    {
      get { return true; }
    }

    public void Update(IDataContext context)
    {
      myCurrentContext = context;
      ActionPresentation presentation = Update(this, myAction, context, myItems);
      CheckedActionPresentation checkedPresentation = presentation as CheckedActionPresentation;
      if (checkedPresentation != null)
        Checked = checkedPresentation.Checked;
      IExecutableAction executable = myAction as IExecutableAction;
      if (executable != null && !(myAction is IActionGroup))
        ShortcutKeyDisplayString = ActionManager.Instance.GetShortcutsString(executable).Replace("Control", "Ctrl");
    }

    /// <summary>
    /// The items of the group's actions, under the parent.
    /// </summary>
    internal static void AddItems(IActionItemParent parent, IActionGroup group, List<IActionBarItem> items, ToolStripItemCollection collection)
    {
      ActionBarManagerImpl manager = (ActionBarManagerImpl) ActionManager.Instance.ActionBarManager;
      foreach (IActionBase child in group.Actions)
      {
        IActionBarItem item = manager.CreateItem(parent, child);
        if (item == null)
          continue;
        items.Add(item);
        collection.Add((ToolStripItem) item);
      }
    }

    /// <summary>
    /// Updates the action (disabled with no context) and the item and its child items after it.
    /// </summary>
    internal static ActionPresentation Update(ToolStripItem toolStripItem, UpdatableAction action, IDataContext context, List<IActionBarItem> items)
    {
      toolStripItem.Enabled = context != null && action.Update(context);
      ActionPresentation presentation = action.Presentation;
      toolStripItem.Available = presentation.Visible;
      toolStripItem.Image = presentation.Image;
      toolStripItem.Text = presentation.Text;
      toolStripItem.ToolTipText = presentation.Description;
      foreach (IActionBarItem item in items)
        item.Update(context);
      return presentation;
    }

    protected override void OnClick(EventArgs e)
    {
      base.OnClick(e);
      ExecutableAction action = myAction as ExecutableAction;
      if (action != null && myCurrentContext != null)
        ActionManagerBase.Instance.ExecuteAction(action, myCurrentContext);
    }
  }

  /// <summary>
  /// A split button for an action with a group: the button runs the action, the arrow drops its
  /// group down.
  /// </summary>
  internal class ActionStripSplitButton : ToolStripSplitButton, IActionBarItem, IActionItemParent
  {
    private readonly IActionWithGroup myAction;
    private readonly List<IActionBarItem> myItems = new List<IActionBarItem>();
    private IDataContext myCurrentContext;

    public ActionStripSplitButton(IActionWithGroup action)
    {
      myAction = action;
      ActionStripMenuItem.AddItems(this, action, myItems, DropDownItems);
      Update(null);
    }

    public IActionBase Action
    {
      get { return myAction; }
    }

    public bool PreferMenuItems
    {
      get { return true; }
    }

    public void Update(IDataContext context)
    {
      myCurrentContext = context;
      ActionStripMenuItem.Update(this, (UpdatableAction) myAction, context, myItems);
      DisplayStyle = Image == null ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.Image;
    }

    /// <summary>
    /// Checked while the action's presentation is a checked one that is checked.
    /// </summary>
    public CheckState CheckState
    {
      get
      {
        CheckedActionPresentation presentation = myAction.Presentation as CheckedActionPresentation;
        return presentation != null && presentation.Checked ? CheckState.Checked : CheckState.Unchecked;
      }
    }

    protected override void OnButtonClick(EventArgs e)
    {
      base.OnButtonClick(e);
      if (myCurrentContext != null)
        ((ActionWithGroup) myAction).Execute(myCurrentContext);
    }
  }

  /// <summary>
  /// The separator of a group on a bar or in a menu.
  /// </summary>
  internal class ActionStripSeparator : ToolStripSeparator, IActionBarItem
  {
    private readonly Separator mySeparator;

    public ActionStripSeparator(Separator separator)
    {
      mySeparator = separator;
    }

    public IActionBase Action
    {
      get { return mySeparator; }
    }

    public void Update(IDataContext context)
    {
    }
  }
}
