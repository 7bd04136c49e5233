/*
 * Pairs one executable action with one shortcut, both asserted non-null. Both fields are compared
 * with reference ==, so two SingleShortcut objects that wrap the same key still make different
 * pairs.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ActionManagement.Impl
{
  class ActionShortcutPair
  {
    ActionShortcut myShortcut;
    IExecutableAction myAction;
    
    public ActionShortcutPair(ActionShortcut shortcut, IExecutableAction action)
    {
      Logger.Assert(action != null, "action != null");
      Logger.Assert(shortcut != null, "shortcut != null");
      myShortcut = shortcut;
      myAction = action;
    }

    public override bool Equals(object obj)
    {
      ActionShortcutPair that = obj as ActionShortcutPair;
      return that != null && that.myAction == myAction && that.myShortcut == myShortcut;
    }
    
    public override int GetHashCode()
    {
      return myAction.GetHashCode()*137 + myShortcut.GetHashCode();
    }
  }
}
