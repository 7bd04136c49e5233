/*
 * Carries the selection ranges from before and after a selection change. Both are fixed at
 * construction and read back unchanged.
 */
using System;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Editor
{
  /// <summary>
  /// Event data for OnSelectionChanged event.
  /// </summary>
  public class SelectionChangedEventArgs: EventArgs
  {
    private TextRange myOldSelection;
    private TextRange myNewSelection;

    public SelectionChangedEventArgs(TextRange oldSelection, TextRange newSelection)
    {
      myOldSelection = oldSelection;
      myNewSelection = newSelection;
    }
    
    public TextRange OldSelection
    {
      get { return myOldSelection; }
    }

    public TextRange NewSelection
    {
      get { return myNewSelection; }
    }
  }
}
