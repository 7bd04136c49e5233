/*
 * Carries the visible area before and after a change. Both are struct copies fixed at
 * construction.
 */
using System;

namespace JetBrains.MelbeTra.Editor
{
  /// <summary>
  /// Event data for OnVisibleAreaChanged event.
  /// </summary>
  public class VisibleAreaChangedEventArgs: EventArgs
  {
    private VisibleArea myOldVisibleArea;
    private VisibleArea myNewVisibleArea;

    public VisibleAreaChangedEventArgs(VisibleArea oldVisibleArea, VisibleArea newVisibleArea)
    {
      myOldVisibleArea = oldVisibleArea;
      myNewVisibleArea = newVisibleArea;
    }

    public VisibleArea OldVisibleArea
    {
      get { return myOldVisibleArea; }
    }

    public VisibleArea NewVisibleArea
    {
      get { return myNewVisibleArea; }
    }
  }
}
