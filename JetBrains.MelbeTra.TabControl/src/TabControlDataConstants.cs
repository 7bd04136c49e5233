/*
 * Holds the data key under which the context supplies the current tab control.
 */
using JetBrains.MelbeTra.ActionManagement;

namespace JetBrains.MelbeTra.TabControl
{
    public sealed class TabControlDataConstants
    {
        public static IDataConstant TAB_CONTROL = new DataConstant(typeof(ITabControl));
    }
}
