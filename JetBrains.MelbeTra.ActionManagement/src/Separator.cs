namespace JetBrains.MelbeTra.ActionManagement
{
  /// <summary>
  /// A line between the actions of a group.
  /// </summary>
  public class Separator : ActionBase, ISeparator
  {
    /// <summary>
    /// Shows a separator only between two visible items: none first, last, or next to another.
    /// </summary>
    internal static void UpdateSeparators(IActionTrigger[] triggers)
    {
      IActionTrigger pending = null;
      bool itemBefore = false;
      foreach (IActionTrigger trigger in triggers)
      {
        if (trigger.IsSeparator)
        {
          trigger.Visible = false;
          if (itemBefore)
            pending = trigger;
        }
        else if (trigger.Visible)
        {
          if (pending != null)
            pending.Visible = true;
          pending = null;
          itemBefore = true;
        }
      }
    }
  }
}
