/*
 * Declares the two data keys that tab strips use to publish themselves and their current page to
 * action contexts. It also declares a base class through which the tab actions read those keys
 * from an IDataContext.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.CommonControls;

namespace JetBrains.MelbeTra.WindowManagement.Actions
{
  public sealed class TabControlDataConstants
  {
    public static DataConstant<TabStripPage> TAB_STRIP_PAGE = new DataConstant<TabStripPage>();
    public static DataConstant<TabStripControl> TAB_STRIP_CONTROL = new DataConstant<TabStripControl>();
  }

  internal abstract class TabControlAction
  {
    protected TabStripPage GetTabStripPage(IDataContext context)
    {
      return context.GetData(TabControlDataConstants.TAB_STRIP_PAGE);
    }

    protected TabStripControl GetTabStripControl(IDataContext context)
    {
      return context.GetData(TabControlDataConstants.TAB_STRIP_CONTROL);
    }
  }
}
