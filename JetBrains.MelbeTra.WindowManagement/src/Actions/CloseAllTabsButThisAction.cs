/*
 * Closes every closable page of the context's tab strip except the page the context supplies,
 * which is normally the page under the context menu. Update enables the action only when the strip
 * exists and at least one other page passes CanClose.
 */
using System.Collections.Generic;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.CommonControls;

namespace JetBrains.MelbeTra.WindowManagement.Actions
{
  [ActionHandler("TabControl.CloseAllButThis")]
  internal class CloseAllTabsButThisAction : CloseTabPagesAction, IActionHandler
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      TabStripControl tabsStripControl = GetTabStripControl(context);
      if (tabsStripControl != null)
      {
        // If the context gives no page, the exclusion is null, so every closable page counts, as
        // in close-all.
        IList<TabStripPage> pagesToClose = GetPagesToClose(tabsStripControl, GetTabStripPage(context));
        return pagesToClose.Count > 0;
      }

      return false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      TabStripControl tabsStripControl = GetTabStripControl(context);
      if (tabsStripControl != null)
      {
        foreach (TabStripPage page in GetPagesToClose(tabsStripControl, GetTabStripPage(context)))
          page.Close();
      }
    }
  }
}
