/*
 * Closes the selected tab: Update returns true only when a tab control is in context with a
 * selected page that allows closing, and Execute passes that page to ClosePage.
 */
using JetBrains.MelbeTra.ActionManagement;

namespace JetBrains.MelbeTra.TabControl
{
    [ActionHandlerAttribute("TabControl.CloseTab")]
    internal class CloseTabAction : TabControlAction, IActionHandler
    {
        #region IActionHandler Members

        public bool Update(IDataContext context, ActionPresentation presentation,
            DelegateUpdate nextUpdate)
        {
            ITabControl tabControl = GetTabControl(context);
            return tabControl != null && tabControl.SelectedPage != null && tabControl.SelectedPage.CanClose;
        }

        public void Execute(IDataContext context, DelegateExecute nextExecute)
        {
            TabControlX tabControl = GetTabControl(context);
            tabControl.ClosePage(tabControl.SelectedPage);
        }

        #endregion
    }
}
