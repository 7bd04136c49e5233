/*
 * Implements the command that closes every tab except the selected one. Update reports the command
 * as available only when at least one other closable page exists. Execute builds the same list and
 * hands each page to ClosePage, where closing handlers can refuse. The whole list is built before
 * any page closes, so removals cannot change which pages are chosen.
 */
using JetBrains.MelbeTra.ActionManagement;
using System.Collections;

namespace JetBrains.MelbeTra.TabControl
{
    [ActionHandlerAttribute("TabControl.CloseAllButThis")]
    internal class CloseAllTabsButThisAction : TabControlAction, IActionHandler
    {
        private IList GetPagesToClose(ITabControl tabControl)
        {
            ArrayList pagesToClose = new ArrayList ();
            ITabPage selectedPage = tabControl.SelectedPage;
            foreach(ITabPage page in tabControl.Pages)
            {
                // The selected page and pages whose CanClose is false are skipped. For example,
                // with A selected, B closable and C not closable, the list is [B].
                if (page != selectedPage && page.CanClose)
                    pagesToClose.Add(page);
            }
            return pagesToClose;
        }

        #region IActionHandler Members

        public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
        {
            // GetTabControl yields null when the context holds no TabControlX, and the command is
            // then reported unavailable.
            TabControlX tabControl = GetTabControl(context);
            if (tabControl != null)
            {
                IList pagesToClose = GetPagesToClose(tabControl);
                return pagesToClose.Count > 0;
            }
            return false;
        }

        public void Execute(IDataContext context, DelegateExecute nextExecute)
        {
            TabControlX tabControl = GetTabControl(context);
            IList pagesToClose = GetPagesToClose( tabControl);
            foreach(ITabPage page in pagesToClose)
                tabControl.ClosePage(page);
        }

        #endregion
    }
}
