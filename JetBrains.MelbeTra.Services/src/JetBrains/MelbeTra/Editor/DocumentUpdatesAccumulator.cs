using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.Editor
{
  /// <summary>
  /// Class accumulates document changes: all of changed offsets are joined into one
  /// changed range.
  /// 
  /// Class is suitable for accumulation of changes between two points of time, 
  /// e. g. in a cause of highlighting or TreeModel synchronization.
  /// </summary>
  public class DocumentUpdatesAccumulator
  {
    private readonly IDocument myDocument;

    /// <summary>
    /// Offset in original and current document; inclusive
    /// </summary>
    int myModifiedRangeStart;
    int myModifiedRangeEnd;

    /// <summary>
    /// Original document length, e. g. document length before first modification.
    /// </summary>
    int myOriginalDocumentLength;

    /// <summary>
    /// Document with current document length: 
    /// value = -1, if document is not dirty
    /// value >= 0, if document is dirty
    /// </summary>
    int myCurrentDocumentLength;

    public IDocument Document
    {
      get { return myDocument; }
    }

    /// <summary>
    /// Offset range which cannot be guaranteed to remain unchanged; text modification
    /// is possible in this offset range. e. g. range in the document in which all
    /// of text changes are accumulated.
    /// </summary>
    public TextRange ModifiedRange
    {
      get { return new TextRange(myModifiedRangeStart, myModifiedRangeEnd); }
    }

    /// <summary>
    /// Checks if document has received any updates since last reset.
    /// </summary>
    public bool IsDirty
    {
      // Reset sets the start to -1, and DocumentChanged always leaves it at 0 or more.
      get { return myModifiedRangeStart >= 0; }
    }

    /// <summary>
    /// Document length of whole modification range. e. g. how long modifications would
    /// be.
    /// </summary>
    public int InsertedTextLength
    {
      // Inserted length is the current length minus the unchanged head and the unchanged tail.
      // Example: original 100, range 10..20, current 105 gives 105 - 10 - 80 = 15.
      get { return myCurrentDocumentLength - myModifiedRangeStart - (myOriginalDocumentLength - myModifiedRangeEnd); }
    }

    public DocumentUpdatesAccumulator(IDocument document)
    {
      myDocument = document;
      // Reset also records the original length, so the document has to be set before it is called.
      Reset();
    }

    /// <summary>
    /// Handles document changes, e. g. accumulates changed text range in which all of
    /// modifications are possible.
    /// </summary>
    /// <param name="start">document start offset, inclusive</param>
    /// <param name="end">document end offset, exclusive</param>
    public void DocumentChanged(int start, int end)
    {
      // The tail that is still unchanged is the smaller of the old tail and the text after the new
      // end. That tail is then mapped back into original offsets.
      if (IsDirty) // ignore stop offset of inserted text
      {
        Logger.Assert(end <= myCurrentDocumentLength);
        Logger.Assert(myModifiedRangeEnd <= myOriginalDocumentLength);
        myModifiedRangeStart = Math.Min(myModifiedRangeStart, start);
        // Example: original 100, range end 20 (tail 80), current 105, new change ending at 30
        // (tail 75). The range end becomes 100 - 75 = 25.
        myModifiedRangeEnd = myOriginalDocumentLength - Math.Min(myOriginalDocumentLength - myModifiedRangeEnd, myCurrentDocumentLength - end);
      }
      else // document isn't dirty yet
      {
        Logger.Assert(end <= myOriginalDocumentLength);
        myModifiedRangeStart = start;
        myModifiedRangeEnd = end;
      }
      // The current length has to be refreshed after every change, because the next call measures
      // tails against it.
      myCurrentDocumentLength = myDocument.GetTextLength();

      Logger.Assert(myModifiedRangeStart >= 0);
      Logger.Assert(myModifiedRangeEnd <= myOriginalDocumentLength);
    }

    /// <summary>
    /// Resets accumulated document modifications.
    /// </summary>
    public void Reset() 
    {
      myModifiedRangeStart = -1;
      myOriginalDocumentLength = myDocument.GetTextLength();
      myCurrentDocumentLength = -1;
    }

    /// <summary>
    /// Rescans token buffer to receive new token buffer state. This state is coherent 
    /// to current document.
    /// </summary>
    /// <param name="tokenBuffer"></param>
    public void ReSync(TokenBuffer tokenBuffer)
    {
      // Rescans the old modified range against the matching current text, which starts at the same
      // offset and spans InsertedTextLength characters.
      tokenBuffer.ReScan(ModifiedRange, new BufferRange(myDocument.Buffer, new TextRange(ModifiedRange.StartOffset, ModifiedRange.StartOffset + InsertedTextLength)));
    }
  }
}
