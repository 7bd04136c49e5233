using System.Collections.Generic;

namespace JetBrains.MelbeTra.WindowManagement
{
  /// <summary>
  /// Content that is itself a holder, so its tabs are switched, closed and activated through it
  /// like any other content.
  /// </summary>
  public interface IToolWindowContentWithTabs : IToolWindowContent, IToolWindowContentHolder
  {
    /// <summary>
    /// List of tab contents hosted in this content
    /// </summary>
    IList<IToolWindowTabContent> Tabs { get; }

    /// <summary>
    /// Currently selected tab or null if no tabs are present
    /// </summary>
    IToolWindowTabContent SelectedTab { get; set; }
  }
}
