using System;
using MelbeTra;

namespace JetBrains.MelbeTra.StackTraceExplorer {
  /// <summary>
  /// The link of a trace that was clicked: the frame's file in the solution, its line and column.
  /// </summary>
  public class LinkClickedEventArgs : EventArgs {
    private readonly LinkInfo myLink;

    public LinkClickedEventArgs(LinkInfo link) {
      myLink = link;
    }

    public LinkInfo Link {
      get { return myLink; }
    }
  }
}
