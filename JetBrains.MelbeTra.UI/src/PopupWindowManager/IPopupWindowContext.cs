/*
 * Describes a popup window's context, which exposes events for any action, scrolling, selection
 * changes, deactivation and Escape presses, creates a layouter, and holds user data through its
 * base interface.
 */
using System;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.UI.PopupWindowManager
{
  public interface IPopupWindowContext : IUserDataHolder
  {
    event EventHandler AnyAction;
    event EventHandler Scroll;
    event EventHandler SelectionChanged;
    event EventHandler Deactivated;
    event EventHandler EscapePressed;

    IPopupLayouter CreateLayouter();

    void FireAnyAction();
    void FireScroll();
    void FireSelectionChanged();
    void FireDeactivated();
  }
}
