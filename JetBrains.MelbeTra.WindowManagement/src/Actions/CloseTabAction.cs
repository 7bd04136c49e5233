/*
 * Closes the single tab page that the data context supplies. The action is enabled only when such
 * a page exists and its CanClose allows closing; Execute does nothing when no page is present.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.CommonControls;

namespace JetBrains.MelbeTra.WindowManagement.Actions
{
  [ActionHandler("TabControl.CloseTab")]
  internal class CloseTabAction : TabControlAction, IActionHandler
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      TabStripPage page = GetTabStripPage(context);
      return page != null && page != null && page.CanClose();
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      TabStripPage page = GetTabStripPage(context);
      if (page != null)
        page.Close();
    }
  }
}
