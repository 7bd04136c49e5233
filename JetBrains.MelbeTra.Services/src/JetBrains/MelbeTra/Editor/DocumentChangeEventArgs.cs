/*
 * Carries one text change in a document: the start offset, how many characters were replaced, and
 * the new text. The new length is taken from the new text at construction.
 * IsOffsetValidAfterChange checks an old offset against the length the document has after the
 * change.
 */
using System;

namespace JetBrains.MelbeTra.Editor
{
  /// <summary>
  /// Defines methods to notify for changed document text.
  /// </summary>
  public class DocumentChangeEventArgs : EventArgs
  {
    //---------------------------------------------

    private IDocument myDocument;
    private int myStartOffset;
    private int myOldLength;
    private int myNewLength;
    private string myNewText;

    //---------------------------------------------
    
    public int NewLength
    {
      get { return myNewLength; }
    }
    public int OldLength
    {
      get { return myOldLength; }
    }

    public int StartOffset
    {
      get { return myStartOffset; }
    }

    public IDocument Document
    {
      get { return myDocument; }
    }

    public string NewText
    {
      get { return myNewText; }
    }

    /// <summary>
    /// Shows if the point before document content is changed is still valid after modification.
    /// </summary>
    public bool IsOffsetValidAfterChange(int offsetInDocumentBeforeChange)
    {
      // The length after the change is computed as GetTextLength minus OldLength plus NewLength.
      // For example, with a text length of 100, OldLength 5 and NewLength 8, the limit is 103, so
      // offsets 0 to 102 pass and negative offsets fail.
      return offsetInDocumentBeforeChange >= 0 && offsetInDocumentBeforeChange < Document.GetTextLength() - OldLength + NewLength;
    }

    //-------------------------------------------------
    
    public DocumentChangeEventArgs(IDocument document, int startOffset, int oldLength, string newText)
    {
      myDocument = document;
      myStartOffset = startOffset;
      myOldLength = oldLength;
      // newText must not be null, because its Length is read here.
      myNewLength = newText.Length;
      myNewText = newText;
    }

    //- TO STRING -----------
    public override string ToString()
    {
      return "\"NewLength:" + NewLength + " OldLength:" + OldLength + " StartOffset:" + StartOffset + "\"";
    }

  }
}
