using System;
namespace JetBrains.MelbeTra.Editor
{
  /// <summary>
  /// Event data for MoveCaretToXXX events.
  /// </summary>
  public class CaretMovedEventArgs : EventArgs
  {
    private readonly IEditor myEditor;
    private readonly int myNewOffset;
    private readonly int myOldOffset;

    /// <summary>
    /// Both offsets are document offsets, not visual positions. The old offset is the caret
    /// position before the move.
    /// </summary>
    public CaretMovedEventArgs(IEditor editor, /* offset in document */ int oldOffset, /* offset in document */int newOffset)
    {
      myEditor = editor;
      myOldOffset = oldOffset;
      myNewOffset = newOffset;
    }

    public IEditor Editor
    {
      get { return myEditor; }
    }

    public int OldOffset
    {
      get { return myOldOffset; }
    }

    public int NewOffset
    {
      get { return myNewOffset; }
    }

    /// <summary>
    /// The line and column the caret moved to.
    /// </summary>
    public VisualPosition NewVisualPosition
    {
      get { return myEditor.GetVisualPosition(myNewOffset); }
    }
  }
}
