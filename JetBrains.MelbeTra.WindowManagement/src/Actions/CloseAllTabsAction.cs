/*
 * Closes every closable page of the tab strip that the action's data context supplies. Update
 * enables the action only when that control exists and at least one page passes CanClose. Execute
 * then closes each of those pages.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.CommonControls;

namespace JetBrains.MelbeTra.WindowManagement.Actions
{
  [ActionHandler("TabControl.CloseAll")]
  internal class CloseAllTabsAction : CloseTabPagesAction, IActionHandler
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      TabStripControl tabsStripControl = GetTabStripControl(context);
      return tabsStripControl != null && GetPagesToClose(tabsStripControl, null).Count > 0;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      TabStripControl tabsStripControl = GetTabStripControl(context);
      if (tabsStripControl != null)
      {
        // GetPagesToClose returns a new list, so the loop walks that copy even if closing a page
        // changes Pages.
        foreach (TabStripPage page in GetPagesToClose(tabsStripControl, null))
          page.Close();
      }
    }
  }
}
