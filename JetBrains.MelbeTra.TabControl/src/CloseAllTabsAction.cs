/*
 * Closes every closable page of the tab control taken from the data context. Update enables the
 * action only when that control exists and has at least one closable page. Both Update and Execute
 * rebuild that list through GetPagesToClose.
 */
using System.Collections;

using JetBrains.MelbeTra.ActionManagement;

namespace JetBrains.MelbeTra.TabControl
{
  [ActionHandler("TabControl.CloseAll")]
  class CloseAllTabsAction : TabControlAction, IActionHandler
  {
    IList GetPagesToClose(ITabControl tabControl)
    {
      // A separate list is built so that Execute can close pages while it loops without walking
      // the control's own page collection.
      ArrayList pagesToClose = new ArrayList();
      foreach (ITabPage tabPage in tabControl.Pages)
        if (tabPage.CanClose)
          pagesToClose.Add(tabPage);

      return pagesToClose;
    }

    #region IActionHandler Members

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      TabControlX tabControl = GetTabControl(context);
      if (tabControl == null)
        return false;

      // This also disables the action for a control with no pages at all.
      if (GetPagesToClose(tabControl).Count == 0)
        return false;

      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      TabControlX tabControl = GetTabControl(context);
      foreach (ITabPage tabPage in GetPagesToClose(tabControl))
        tabControl.ClosePage(tabPage);
    }
    #endregion

  }
}
