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
      {
        ActionBarManagerImpl manager = (ActionBarManagerImpl) ActionManager.Instance.ActionBarManager;
        foreach (IActionBase child in group.Actions)
        {
          IActionBarItem item = manager.CreateItem(this, child);
          if (item == null)
            continue;
          myItems.Add(item);
          DropDownItems.Add((ToolStripItem) item);
        }
      }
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
      Enabled = context != null && myAction.Update(context);
      ActionPresentation presentation = myAction.Presentation;
      Available = presentation.Visible;
      Image = presentation.Image;
      Text = presentation.Text;
      ToolTipText = presentation.Description;
      CheckedActionPresentation checkedPresentation = presentation as CheckedActionPresentation;
      if (checkedPresentation != null)
        Checked = checkedPresentation.Checked;
      IExecutableAction executable = myAction as IExecutableAction;
      if (executable != null && !(myAction is IActionGroup))
        ShortcutKeyDisplayString = ActionManager.Instance.GetShortcutsString(executable).Replace("Control", "Ctrl");
      foreach (IActionBarItem item in myItems)
        item.Update(context);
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
      ActionBarManagerImpl manager = (ActionBarManagerImpl) ActionManager.Instance.ActionBarManager;
      foreach (IActionBase child in action.Actions)
      {
        IActionBarItem item = manager.CreateItem(this, child);
        if (item == null)
          continue;
        myItems.Add(item);
        DropDownItems.Add((ToolStripItem) item);
      }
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
      Enabled = context != null && myAction.Update(context);
      ActionPresentation presentation = myAction.Presentation;
      Available = presentation.Visible;
      Image = presentation.Image;
      Text = presentation.Text;
      ToolTipText = presentation.Description;
      DisplayStyle = Image == null ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.Image;
      foreach (IActionBarItem item in myItems)
        item.Update(context);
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
