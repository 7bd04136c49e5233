/*
 * Contract for a tab control that holds pages in order and has one selected page. Pages can be
 * added, inserted at a position, or removed by position or by reference. Listeners are told of
 * selection changes, additions, removals and close requests.
 */
using System;

namespace JetBrains.MelbeTra.TabControl
{
  public interface ITabControl
  {
    int PageCount { get; }
    ITabPage[] Pages { get; }

    ITabPage SelectedPage { get; set; }

    int AddPage(ITabPage tabPage);
    int InsertPage(int pos, ITabPage tabPage);
    void RemovePage(int pos);
    void RemovePage(ITabPage tabPage);
    void RemoveAllPages();

    event SelectedPageChangingHandler SelectedPageChanging;
    event EventHandler SelectedPageChanged;

    event TabPageEventHandler TabPageAdded;
    event TabPageEventHandler TabPageRemoved;
    event TabPageClosingHandler TabPageClosing;
  }

  /// <summary>
  /// Receives the page being left and the page about to be selected.
  /// </summary>
  public delegate void SelectedPageChangingHandler(ITabControl tabControl, ITabPage oldPage, ITabPage newPage);
  /// <summary>
  /// Unlike the other handlers it returns a bool, so each subscriber answers the close request.
  /// </summary>
  public delegate bool TabPageClosingHandler(ITabControl tabControl, ITabPage tabPage);
  public delegate void TabPageEventHandler(ITabControl tabControl, ITabPage tabPage);
}
