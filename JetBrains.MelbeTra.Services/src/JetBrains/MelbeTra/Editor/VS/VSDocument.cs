/*
 * Presents a Visual Studio text stream as a DocumentBase. It keeps a cached copy of the stream
 * text in an ArrayBuffer with a line index, listens to the stream through an IVsTextStreamEvents
 * connection point, and writes edits back with ReplaceStreamEx. Every edit from InsertText,
 * DeleteText or ReplaceText goes through ReplaceStream, which takes a write lock and clears
 * myDocumentChangeCausedByUser while the stream changes. Change callbacks then reach
 * HandleDocumentChange through OnChangeStreamText, which wraps only flagged changes in a VS
 * command. Dispose disconnects the event sink.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Lifetime;

using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.VSIP;

using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.Util.Events;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Editor.Impl;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.VS;
using JetBrains.MelbeTra.Editor;

namespace JetBrains.MelbeTra.Editor.VS
{
  internal class VSDocument : DocumentBase, IVsTextStreamEvents, IDisposable
  {
    private EnvDTE.Document myDocument;

    private IVsTextStream myTextStream;
    private NativeMethods.ConnectionPointCookie myTextStreamEventsCookie;
    private VSDocumentManager myDocumentManager;
    private VSCommandProcessor myCommandProcessor;

    /// <summary>
    /// Key passed to IVsUserData.GetData. The returned value is cast to string and used as the
    /// buffer's file name.
    /// </summary>
    private static Guid ourBufferMonikerGuid = GuidList.guidVSShell;

    /// <summary>
    /// Returns null when the buffer does not implement IVsUserData. Otherwise the stored value is
    /// cast straight to string.
    /// </summary>
    internal static string GetFileNameFromTextBuffer(IVsTextBuffer textBuffer)
    {
      IVsUserData vsUserData = textBuffer as IVsUserData;
      if (vsUserData != null) {
        Object data; 
        vsUserData.GetData(ref ourBufferMonikerGuid, out data);

        return (string)data;
      }

      return null;
    }

    internal VSDocument(VSDocumentManager documentManager, IVsTextStream textStream, IProjectItem projectItem)
    {
      myDocumentManager = documentManager;
      myTextStream = textStream;
      // Registers this object as the stream's event sink. The registration lasts until Dispose
      // disconnects the cookie.
      myTextStreamEventsCookie =
        new NativeMethods.ConnectionPointCookie(myTextStream, this, typeof (IVsTextStreamEvents));

      // An end offset of -1 makes DoGetText read to the stream's current length, which snapshots
      // the whole text.
      myTextBuffer = new ArrayBuffer(DoGetText(new TextRange(0, -1)));
      myLineIndex.SetBuffer(myTextBuffer);

      // Looked up by file name. GetDocumentByFileName returns null on any exception, and Dirty and
      // IsReadOnly read this field.
      myDocument = myDocumentManager.GetDocumentByFileName(GetFileNameFromTextBuffer(myTextStream));
      myProjectItem = projectItem;

      myCommandProcessor = VSCommandProcessor.GetVsInstance();
    }    

    internal EnvDTE.Document Document
    {
      get { return myDocument; }
    }

    public override bool Dirty
    {
      get { return !myDocument.Saved; }
    }

    public override bool IsReadOnly
    {
      get { return myDocument.ReadOnly; }
    }

    public override void InsertText(int offset, string text)
    {
      // Inserting is a replace of length 0 at the offset.
      using(WriteLockCookie.Create()) {
        ReplaceStream(offset, 0, text);
      }
    }
    
    public override void DeleteText(TextRange fromRange)
    {
      // A reversed range is ignored without an edit or an error.
      if (fromRange.StartOffset > fromRange.EndOffset)
        return;
      using(WriteLockCookie.Create()) {
        ReplaceStream(fromRange.StartOffset, fromRange.Length, string.Empty);
      }
    }

    public override void ReplaceText(TextRange atRange, string text)
    {
      if (atRange.StartOffset > atRange.EndOffset)
        return;
      using(WriteLockCookie.Create()) {
        ReplaceStream(atRange.StartOffset, atRange.Length, text);
      }
    }

    /// <summary>
    /// Writes one line per stream marker found across the whole text, giving its type and the two
    /// values from GetCurrentSpan.
    /// </summary>
    internal void DumpMarkup(StreamWriter to)
    {
      IVsEnumStreamMarkers markers;
      myTextStream.EnumMarkers(0, GetTextLength(), 0, 0x02, out markers);
      int count;
      markers.GetCount(out count);
      
      for(int i = 0; i<count; ++i) {
        IVsTextStreamMarker marker;
        markers.Next(out marker);
        
        int type;
        marker.GetType(out type);
        
        int startOffset, endOffset;
        marker.GetCurrentSpan(out startOffset, out endOffset);

        to.WriteLine("Offset:" + startOffset + ", len:" + endOffset + ", type:" + type);
      }
    }

    public override IRangeMarker CreateRangeMarker(TextRange range)
    {
      throw new NotSupportedException();
    }

    private int GetTextLengthFromVS()
    {
      int length;
      myTextStream.GetSize(out length);
      return length;
    }


    /// <summary>
    /// Offsets are converted to line and column by the stream, and the text is then read through
    /// IVsTextLines. For example, range (0, -1) on a 10-character stream reads up to offset 10.
    /// Returns null when there is no stream, when the stream is not IVsTextLines, or after a logged
    /// exception.
    /// </summary>
    private string DoGetText(TextRange fromRange)
    {
      if (myTextStream == null) return null;

      try {
        int startLine, startColumn;
        myTextStream.GetLineIndexOfPosition(fromRange.StartOffset, out startLine, out startColumn);

        int endLine, endColumn;
        int endOffset = fromRange.EndOffset == -1 ? GetTextLengthFromVS() : fromRange.EndOffset;
        myTextStream.GetLineIndexOfPosition(endOffset, out endLine, out endColumn);

        string text;
        IVsTextLines textLines = myTextStream as IVsTextLines;
        if (textLines == null)
          return null;
        textLines.GetLineText(startLine, startColumn, endLine, endColumn, out text);

        return text;
      } catch (Exception e)
      {
        Logger.LogException(e);
        return null;
      }
    }

    /// <summary>
    /// Only attributes changed, not text, so the cached text is untouched. Each editor showing this
    /// document is simply invalidated for repaint.
    /// </summary>
    public void OnChangeStreamAttributes(int iPos, int iLength)
    {
      VSEditorManager editorManager = VSEditorManager.GetInstance();

      ArrayList editors = editorManager.GetEditorsByVsDocument(this);
      if (editors != null) {
        for(int i = editors.Count -1; i >= 0; --i)
        {
          IEditor editor = (IEditor) editors[i];
          editorManager.InvalidateEditorWindow(editor);
        }
      }
    }

    /// <summary>
    /// True except while ReplaceStream is writing. This lets OnChangeStreamText tell edits made by
    /// this code from the user's own edits.
    /// </summary>
    private bool myDocumentChangeCausedByUser = true;

    public void OnChangeStreamText(int iPos, int iOldLen, int iNewLen, int fLast)
    {
      // Reads the inserted text from the already changed stream. For example, typing "x" at offset
      // 5 gives iPos 5, iOldLen 0 and iNewLen 1, so range (5, 6) is read.
      string newText = DoGetText(new TextRange(iPos, iPos + iNewLen));

      // The flag is captured once so that EndCommand pairs with BeginVsCommand even if it changes
      // during handling.
      bool applyCommand = myDocumentChangeCausedByUser;
      if(applyCommand)
        myCommandProcessor.BeginVsCommand();
      try {
        HandleDocumentChange(new DocumentChangeEventArgs(this, iPos, iOldLen, newText));
      } finally {
        if(applyCommand)
          myCommandProcessor.EndCommand();
      }
    }

    public void Dispose()
    {
      myTextStreamEventsCookie.Disconnect();
    }

    private void ReplaceStream(int iPos, int iOldLen, string pszText)
    {
      // The command processor is told about the change before the caret is read or the stream is
      // written.
      VSCommandProcessor.GetVsInstance().NotifyBeforeDocumentChange();

      int cursorPosInStream;

      VSEditor activeEditor = (VSEditor) VSEditorManager.GetInstance().GetActiveEditor(this);

      int cursorOffset = -1;
      // The caret is read afresh: an edit made while a typed character is handled comes before
      // the editor's state is refreshed.
      if (activeEditor != null)
      {
        activeEditor.RefreshState();
        cursorOffset = activeEditor.CaretModel.GetOffset();
      }

      IntPtr bStr = Marshal.StringToBSTR(pszText);
      // While the flag is false, change callbacks raised during ReplaceStreamEx are not wrapped in
      // a VS command. The finally block restores it to true.
      myDocumentChangeCausedByUser = false;
      try
      {
        // A COMException is swallowed, and the BSTR is freed in finally whether or not the call
        // succeeds.
        Logger.Assert(myTextStream.ReplaceStreamEx(0x0010, iPos, iOldLen, bStr, pszText.Length, out cursorPosInStream) == 0, "Failed to modify document");
      }
      catch (COMException)
      {
      }
      finally
      {
        Marshal.FreeBSTR(bStr);
        myDocumentChangeCausedByUser = true;
      }

      if (activeEditor == null)
        return;

      activeEditor.RefreshState();

      // Adjusts the caret. A caret strictly inside the replaced span moves to its start, and a
      // caret at or after its end shifts by the length difference. For example, replacing 4
      // characters at 10 with "ab" moves caret 12 to 10 and caret 20 to 18. A caret at or before
      // iPos stays put.
      if (iPos < cursorOffset && cursorOffset < iPos + iOldLen)
        activeEditor.CaretModel.MoveToOffset(iPos);
      else if (cursorOffset >= iPos + iOldLen)
        activeEditor.CaretModel.MoveToOffset(cursorOffset - iOldLen + pszText.Length);
    }

    internal IVsTextBuffer VsTextBuffer
    {
      get { return myTextStream; }
    }

    public override void NotifyExternalChange()
    {
    }      

    public override void Dump(StreamWriter to)
    {
      DumpMarkup(to);
    }

    public override IHighlightModel HighlightModel
    {
      // Null here, because DocumentProxy supplies its own VSHighlightModel.
      get { return null; }
    }

    /// <summary>
    /// Compares the cached text with the live stream and replays any difference as one whole-text
    /// change from offset 0, replacing the cached length. This goes through OnChangeStreamText, so
    /// it counts as a user change unless ReplaceStream is running.
    /// </summary>
    public void CheckForTextChange()
    {
      string currentText = DoGetText(new TextRange(0, -1));
      if (GetText() != currentText)
        OnChangeStreamText(0, GetTextLength(), currentText.Length, 0);    
    }
  }
}
