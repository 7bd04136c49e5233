/*
 * Shared lookup of the tab control from the data context; null when it is not a TabControlX.
 */
using JetBrains.MelbeTra.ActionManagement;

namespace JetBrains.MelbeTra.TabControl
{
    internal abstract class TabControlAction
    {
        protected TabControlX GetTabControl(IDataContext context)
        {
            return context.GetData(TabControlDataConstants.TAB_CONTROL) as TabControlX;
        }
    }
}
