/*
 * Shared base for the close-tabs actions. It collects, in the strip's order, every page that
 * CanClose approves except the excluded one; a null exclusion leaves out nothing.
 */
using System.Collections.Generic;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.CommonControls;

namespace JetBrains.MelbeTra.WindowManagement.Actions
{
  internal abstract class CloseTabPagesAction : TabControlAction
  {
    protected IList<TabStripPage> GetPagesToClose(TabStripControl tabsStripControl, TabStripPage excludePage)
    {
      List<TabStripPage> result = new List<TabStripPage>();
      foreach (TabStripPage tabStripPage in tabsStripControl.Pages)
      {
        if (tabStripPage != excludePage && tabStripPage.CanClose())
          result.Add(tabStripPage);
      }
      return result;
    }
  }
}
