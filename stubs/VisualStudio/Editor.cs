// Stand-in for Visual Studio's code editor (the TextManager interop's text buffer, stream markers,
// text view and code window): a buffer holds the real text of a document, its lines and the
// markers laid on it, and follows every edit; a view is a WinForms control over one buffer that
// holds a real caret, selection and scroll position, paints the text and runs the editor commands
// through its chain of command filters. Positions are character offsets; a line ends at "\r\n",
// "\n" or "\r".
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace VisualStudio
{
  /// <summary>
  /// The text of one document. Its moniker (the file's path) is its user data under the buffer
  /// moniker's GUID; changes are told to the advised IVsTextStreamEvents sinks and to its views.
  /// </summary>
  public partial class TextBuffer : VsTextBuffer, IVsTextLines, IVsTextStream, IVsUserData, ComTypes.IConnectionPointContainer
  {
    public static readonly Guid MonikerGuid = new Guid("978A8E17-4DF8-432A-9623-D530A26452BC");

    private readonly StringBuilder myText;
    private readonly Hashtable myUserData = new Hashtable();
    private readonly ConnectionPoint myStreamEvents;
    private readonly ArrayList myMarkers = new ArrayList();
    private readonly ArrayList myViews = new ArrayList();
    private int[] myLineStarts;
    private uint myStateFlags;
    private Guid myLanguageService;
    private bool myDirty;

    public TextBuffer(string moniker, string text)
    {
      myText = new StringBuilder(text);
      myUserData[MonikerGuid] = moniker;
      myStreamEvents = new ConnectionPoint(typeof (IVsTextStreamEvents), this);
    }

    public string Text
    {
      get { return myText.ToString(); }
    }

    /// <summary>
    /// Whether the text changed since it was read or saved.
    /// </summary>
    public bool Dirty
    {
      get { return myDirty; }
      set { myDirty = value; }
    }

    internal ArrayList Markers
    {
      get { return myMarkers; }
    }

    internal void AddView(TextView view)
    {
      myViews.Add(view);
    }

    internal void RemoveView(TextView view)
    {
      myViews.Remove(view);
    }

    public void FindConnectionPoint(ref Guid riid, out ComTypes.IConnectionPoint ppCP)
    {
      ppCP = riid == myStreamEvents.Interface ? myStreamEvents : null;
    }

    #region Lines

    private int[] LineStarts
    {
      get
      {
        if (myLineStarts != null)
          return myLineStarts;
        ArrayList starts = new ArrayList();
        starts.Add(0);
        for (int i = 0; i < myText.Length; i++)
        {
          if (myText[i] == '\r' && i + 1 < myText.Length && myText[i + 1] == '\n')
            i++;
          if (myText[i] == '\r' || myText[i] == '\n')
            starts.Add(i + 1);
        }
        myLineStarts = (int[]) starts.ToArray(typeof (int));
        return myLineStarts;
      }
    }

    public int LineCount
    {
      get { return LineStarts.Length; }
    }

    /// <summary>
    /// The length of the line without its line break.
    /// </summary>
    public int LineLength(int line)
    {
      int[] starts = LineStarts;
      if (line + 1 >= starts.Length)
        return myText.Length - starts[line];
      int end = starts[line + 1] - 1;
      if (myText[end] == '\n' && end > starts[line] && myText[end - 1] == '\r')
        end--;
      return end - starts[line];
    }

    /// <summary>
    /// The position of a line and column; a column past the line's end gives the line's end.
    /// </summary>
    public int ToPosition(int line, int column)
    {
      line = Math.Max(0, Math.Min(line, LineCount - 1));
      return LineStarts[line] + Math.Max(0, Math.Min(column, LineLength(line)));
    }

    public void ToLineColumn(int position, out int line, out int column)
    {
      position = Math.Max(0, Math.Min(position, myText.Length));
      int[] starts = LineStarts;
      line = Array.BinarySearch(starts, position);
      if (line < 0)
        line = ~line - 1;
      column = position - starts[line];
    }

    #endregion

    #region Edits

    /// <summary>
    /// Replaces the text at the position: markers and the views' carets follow the text around
    /// them, and the sinks are told.
    /// </summary>
    public void Replace(int position, int oldLength, string text)
    {
      if (position < 0 || oldLength < 0 || position + oldLength > myText.Length)
        throw new ArgumentOutOfRangeException("position");
      myText.Remove(position, oldLength);
      myText.Insert(position, text);
      myLineStarts = null;
      myDirty = true;
      foreach (TextMarker marker in new ArrayList(myMarkers))
        marker.Track(position, oldLength, text.Length);
      foreach (TextView view in myViews)
        view.Track(position, oldLength, text.Length);
      foreach (IVsTextStreamEvents sink in myStreamEvents.Sinks.All)
        sink.OnChangeStreamText(position, oldLength, text.Length, 1);
      foreach (TextView view in myViews)
      {
        DocumentFrame frame = view.Frame as DocumentFrame;
        if (frame != null)
        {
          frame.Dte.EventsSource.TextEditorEventsSource.RaiseLineChanged(Text, position, position + text.Length);
          break;
        }
      }
    }

    /// <summary>
    /// Where a point of the text moves to on a replacement: before it, it stays; after it, it
    /// shifts; inside it, a start goes to the replacement's start and an end to its end. Text put
    /// exactly at a start goes before it, at an end after it.
    /// </summary>
    internal static int Track(int point, int position, int oldLength, int newLength, bool isStart)
    {
      if (point < position || (point == position && !(isStart && oldLength == 0)))
        return point;
      if (point >= position + oldLength)
        return point + newLength - oldLength;
      return isStart ? position : position + newLength;
    }

    internal void RaiseAttributesChanged(int position, int length)
    {
      foreach (IVsTextStreamEvents sink in myStreamEvents.Sinks.All)
        sink.OnChangeStreamAttributes(position, length);
      foreach (TextView view in myViews)
        view.Invalidate();
    }

    #endregion

    #region IVsTextBuffer, IVsTextLines, IVsTextStream

    public int InitializeContent(string pszText, int iLength)
    {
      myText.Length = 0;
      myText.Append(pszText, 0, iLength);
      myLineStarts = null;
      return 0;
    }

    public int GetStateFlags(out uint pdwReadOnlyFlags)
    {
      pdwReadOnlyFlags = myStateFlags;
      return 0;
    }

    public int SetStateFlags(uint dwReadOnlyFlags)
    {
      myStateFlags = dwReadOnlyFlags;
      return 0;
    }

    public int GetPositionOfLine(int iLine, out int piPosition)
    {
      piPosition = ToPosition(iLine, 0);
      return 0;
    }

    public int GetPositionOfLineIndex(int iLine, int iIndex, out int piPosition)
    {
      piPosition = ToPosition(iLine, iIndex);
      return 0;
    }

    public int GetLineIndexOfPosition(int iPosition, out int piLine, out int piColumn)
    {
      ToLineColumn(iPosition, out piLine, out piColumn);
      return 0;
    }

    public int GetLengthOfLine(int iLine, out int piLength)
    {
      piLength = LineLength(iLine);
      return 0;
    }

    public int GetLineCount(out int piLineCount)
    {
      piLineCount = LineCount;
      return 0;
    }

    public int GetSize(out int piLength)
    {
      piLength = myText.Length;
      return 0;
    }

    public int GetLastLineIndex(out int piLine, out int piIndex)
    {
      piLine = LineCount - 1;
      piIndex = LineLength(piLine);
      return 0;
    }

    public int GetLanguageServiceID(out Guid pguidLangService)
    {
      pguidLangService = myLanguageService;
      return 0;
    }

    public int SetLanguageServiceID(ref Guid guidLangService)
    {
      myLanguageService = guidLangService;
      return 0;
    }

    public int GetLineText(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, out string pbstrBuf)
    {
      int start = ToPosition(iStartLine, iStartIndex);
      pbstrBuf = myText.ToString(start, ToPosition(iEndLine, iEndIndex) - start);
      return 0;
    }

    public int ReplaceLines(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszText, int iNewLen, TextSpan[] pChangedSpan)
    {
      int start = ToPosition(iStartLine, iStartIndex);
      string text = iNewLen == 0 ? "" : Marshal.PtrToStringUni(pszText, iNewLen);
      Replace(start, ToPosition(iEndLine, iEndIndex) - start, text);
      if (pChangedSpan != null && pChangedSpan.Length > 0)
      {
        pChangedSpan[0].iStartLine = iStartLine;
        pChangedSpan[0].iStartIndex = iStartIndex;
        ToLineColumn(start + text.Length, out pChangedSpan[0].iEndLine, out pChangedSpan[0].iEndIndex);
      }
      return 0;
    }

    public int ReplaceStream(int iPos, int iOldLen, IntPtr pszText, int iNewLen)
    {
      int end;
      return ReplaceStreamEx(0, iPos, iOldLen, pszText, iNewLen, out end);
    }

    /// <summary>
    /// Answers the end of the new text.
    /// </summary>
    public int ReplaceStreamEx(uint dwFlags, int iPos, int iOldLen, IntPtr pszText, int iNewLen, out int piEndPos)
    {
      Replace(iPos, iOldLen, iNewLen == 0 ? "" : Marshal.PtrToStringUni(pszText, iNewLen));
      piEndPos = iPos + iNewLen;
      return 0;
    }

    public int CreateStreamMarker(int iMarkerType, int iStartPos, int iLength, IVsTextMarkerClient pClient, IVsTextStreamMarker[] ppMarker)
    {
      TextMarker marker = new TextMarker(this, iMarkerType, iStartPos, iLength, pClient);
      myMarkers.Add(marker);
      ppMarker[0] = marker;
      RaiseAttributesChanged(iStartPos, iLength);
      return 0;
    }

    public int AdviseTextStreamEvents(IVsTextStreamEvents pSink, out uint pdwCookie)
    {
      pdwCookie = myStreamEvents.Sinks.Advise(pSink);
      return 0;
    }

    public int UnadviseTextStreamEvents(uint dwCookie)
    {
      return myStreamEvents.Sinks.Unadvise(dwCookie);
    }

    public int LockBuffer()
    {
      return 0;
    }

    public int UnlockBuffer()
    {
      return 0;
    }

    public int LockBufferEx(uint dwFlags)
    {
      return 0;
    }

    public int UnlockBufferEx(uint dwFlags)
    {
      return 0;
    }

    #endregion

    public int GetData(ref Guid riidKey, out object pvtData)
    {
      pvtData = myUserData[riidKey];
      return 0;
    }

    public int SetData(ref Guid riidKey, object vtData)
    {
      myUserData[riidKey] = vtData;
      return 0;
    }
  }

  /// <summary>
  /// A marker of one type over a span of a buffer; the span follows the edits of the text.
  /// Invalidating it takes it off the buffer and tells its client.
  /// </summary>
  public partial class TextMarker : IVsTextStreamMarker
  {
    private readonly TextBuffer myBuffer;
    private readonly IVsTextMarkerClient myClient;
    private int myType;
    private int myStart;
    private int myEnd;
    private uint myVisualStyle;
    private uint myBehavior;

    public TextMarker(TextBuffer buffer, int type, int start, int length, IVsTextMarkerClient client)
    {
      myBuffer = buffer;
      myType = type;
      myStart = start;
      myEnd = start + length;
      myClient = client;
    }

    public int Start
    {
      get { return myStart; }
    }

    public int End
    {
      get { return myEnd; }
    }

    internal void Track(int position, int oldLength, int newLength)
    {
      myStart = TextBuffer.Track(myStart, position, oldLength, newLength, true);
      myEnd = Math.Max(myStart, TextBuffer.Track(myEnd, position, oldLength, newLength, false));
    }

    public int GetCurrentSpan(out int piPos, out int piLen)
    {
      piPos = myStart;
      piLen = myEnd - myStart;
      return 0;
    }

    public int ResetSpan(int iNewPos, int iNewLen)
    {
      myStart = iNewPos;
      myEnd = iNewPos + iNewLen;
      myBuffer.RaiseAttributesChanged(iNewPos, iNewLen);
      return 0;
    }

    public int GetType(out int piMarkerType)
    {
      piMarkerType = myType;
      return 0;
    }

    public int SetType(int iMarkerType)
    {
      myType = iMarkerType;
      return 0;
    }

    public int GetVisualStyle(out uint pdwFlags)
    {
      pdwFlags = myVisualStyle;
      return 0;
    }

    public int SetVisualStyle(uint dwFlags)
    {
      myVisualStyle = dwFlags;
      return 0;
    }

    public int GetBehavior(out uint pdwBehavior)
    {
      pdwBehavior = myBehavior;
      return 0;
    }

    public int SetBehavior(uint dwBehavior)
    {
      myBehavior = dwBehavior;
      return 0;
    }

    public int GetStreamBuffer(out IVsTextStream ppBuffer)
    {
      ppBuffer = myBuffer;
      return 0;
    }

    public int Invalidate()
    {
      if (!myBuffer.Markers.Contains(this))
        return 0;
      myBuffer.Markers.Remove(this);
      myBuffer.RaiseAttributesChanged(myStart, myEnd - myStart);
      if (myClient != null)
        myClient.MarkerInvalidated();
      return 0;
    }

    public int GetTipText(string[] pbstrText)
    {
      return myClient == null ? unchecked((int) 0x80004001) : myClient.GetTipText(this, pbstrText);
    }
  }

  /// <summary>
  /// A view of a buffer: a control that paints the text from its first visible line, the
  /// selection, the markers and the caret. The caret and the selection's anchor are positions that
  /// follow the edits; its events (IVsTextViewEvents) go to the advised sinks. Commands go through
  /// the command filters added to it, the last of which is the view's own handling of typing,
  /// deleting and moving the caret.
  /// </summary>
  public partial class TextView : Control, IVsTextView, IVsLayeredTextView, IVsTextLayer, IVsFindTarget, IOleCommandTarget, ComTypes.IConnectionPointContainer
  {
    private const int SB_HORZ = 0;
    private const int SB_VERT = 1;
    private const int MARGIN = 4;
    private static readonly Guid ourStandardCommandSet2K = new Guid("1496A755-94DE-11D0-8C3F-00C04FC2AAE2");

    private readonly TextBuffer myBuffer;
    private readonly ConnectionPoint myEvents;
    private readonly ArrayList myFilters = new ArrayList();
    private object myFrame;
    private int myCaret;
    private bool myTyping;
    private int myAnchor;
    private int myFirstLine;
    private int myFirstColumn;

    public TextView(TextBuffer buffer)
    {
      myBuffer = buffer;
      myEvents = new ConnectionPoint(typeof (IVsTextViewEvents), this);
      buffer.AddView(this);
      Font = new Font(FontFamily.GenericMonospace, 10);
      BackColor = Color.White;
      SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
    }

    public TextBuffer Buffer
    {
      get { return myBuffer; }
    }

    /// <summary>
    /// The window frame that shows this view (its find target property).
    /// </summary>
    public object Frame
    {
      get { return myFrame; }
      set { myFrame = value; }
    }

    public int Caret
    {
      get { return myCaret; }
    }

    public int Anchor
    {
      get { return myAnchor; }
    }

    public void FindConnectionPoint(ref Guid riid, out ComTypes.IConnectionPoint ppCP)
    {
      ppCP = riid == myEvents.Interface ? myEvents : null;
    }

    internal void Track(int position, int oldLength, int newLength)
    {
      myCaret = TextBuffer.Track(myCaret, position, oldLength, newLength, myTyping);
      myTyping = false;
      myAnchor = TextBuffer.Track(myAnchor, position, oldLength, newLength, false);
      Invalidate();
    }

    private int LineHeight
    {
      get { return Font.Height; }
    }

    private int CharWidth
    {
      get { return TextRenderer.MeasureText("MMMMMMMMMM", Font).Width / 10; }
    }

    private int VisibleLines
    {
      get { return Math.Max(1, ClientSize.Height / LineHeight); }
    }

    /// <summary>
    /// Moves the caret (and, unless extending, the anchor) and tells the sinks when its line
    /// changes.
    /// </summary>
    private void MoveCaret(int position, bool extend)
    {
      int oldLine, newLine, column;
      myBuffer.ToLineColumn(myCaret, out oldLine, out column);
      myCaret = Math.Max(0, Math.Min(position, myBuffer.Text.Length));
      if (!extend)
        myAnchor = myCaret;
      myBuffer.ToLineColumn(myCaret, out newLine, out column);
      if (newLine != oldLine)
        foreach (IVsTextViewEvents sink in myEvents.Sinks.All)
          sink.OnChangeCaretLine(this, newLine, oldLine);
      Invalidate();
    }

    private void Scroll(int bar, int first)
    {
      int min, max, visible, current;
      GetScrollInfo(bar, out min, out max, out visible, out current);
      first = Math.Max(min, Math.Min(first, max));
      if (bar == SB_VERT)
        myFirstLine = first;
      else
        myFirstColumn = first;
      foreach (IVsTextViewEvents sink in myEvents.Sinks.All)
        sink.OnChangeScrollInfo(this, bar, min, max, visible, first);
      Invalidate();
    }

    #region Focus, painting, keys

    /// <summary>
    /// A view that changes size tells its sinks the new scroll ranges (the lines and columns it shows).
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      Scroll(SB_VERT, myFirstLine);
      Scroll(SB_HORZ, myFirstColumn);
    }

    protected override void OnGotFocus(EventArgs e)
    {
      base.OnGotFocus(e);
      foreach (IVsTextViewEvents sink in myEvents.Sinks.All)
        sink.OnSetFocus(this);
    }

    protected override void OnLostFocus(EventArgs e)
    {
      base.OnLostFocus(e);
      foreach (IVsTextViewEvents sink in myEvents.Sinks.All)
        sink.OnKillFocus(this);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      int selectionStart = Math.Min(myCaret, myAnchor), selectionEnd = Math.Max(myCaret, myAnchor);
      for (int line = myFirstLine; line < myBuffer.LineCount && (line - myFirstLine) * LineHeight < ClientSize.Height; line++)
      {
        int start = myBuffer.ToPosition(line, 0), length = myBuffer.LineLength(line);
        int y = (line - myFirstLine) * LineHeight;
        if (selectionEnd > start && selectionStart < start + length)
        {
          Point from = PointOf(Math.Max(selectionStart, start)), to = PointOf(Math.Min(selectionEnd, start + length));
          e.Graphics.FillRectangle(SystemBrushes.Highlight, from.X, y, to.X - from.X, LineHeight);
        }
        foreach (TextMarker marker in myBuffer.Markers)
          if (marker.End > start && marker.Start < start + length)
          {
            Point from = PointOf(Math.Max(marker.Start, start)), to = PointOf(Math.Min(marker.End, start + length));
            e.Graphics.DrawLine(Pens.Red, from.X, y + LineHeight - 1, to.X, y + LineHeight - 1);
          }
        if (length > myFirstColumn)
          TextRenderer.DrawText(e.Graphics, myBuffer.Text.Substring(start + myFirstColumn, length - myFirstColumn).Replace('\t', ' '), Font, new Point(MARGIN, y), ForeColor, TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
      }
      Point caret = PointOf(myCaret);
      e.Graphics.DrawLine(Focused ? Pens.Black : Pens.Gray, caret.X, caret.Y, caret.X, caret.Y + LineHeight);
    }

    private Point PointOf(int position)
    {
      int line, column;
      myBuffer.ToLineColumn(position, out line, out column);
      return new Point(MARGIN + (column - myFirstColumn) * CharWidth, (line - myFirstLine) * LineHeight);
    }

    protected override bool IsInputKey(Keys keyData)
    {
      return true;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      Focus();
      MoveCaret(myBuffer.ToPosition(myFirstLine + e.Y / LineHeight, myFirstColumn + (e.X - MARGIN + CharWidth / 2) / CharWidth), false);
    }

    /// <summary>
    /// A key the user presses becomes the editor command it stands for, run through the filters.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      uint command = 0;
      switch (e.KeyCode)
      {
        case Keys.Back: command = 2; break;
        case Keys.Enter: command = 3; break;
        case Keys.Tab: command = e.Shift ? 5u : 4u; break;
        case Keys.Delete: command = 6; break;
        case Keys.Left: command = 7; break;
        case Keys.Right: command = 9; break;
        case Keys.Up: command = 11; break;
        case Keys.Down: command = 13; break;
        case Keys.Escape: command = 103; break;
      }
      if (command != 0)
      {
        ExecCommand(command, null);
        e.Handled = true;
      }
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      base.OnKeyPress(e);
      if (!char.IsControl(e.KeyChar))
        ExecCommand(1, e.KeyChar);
      e.Handled = true;
    }

    /// <summary>
    /// Runs an editor command (of the 2000 standard set) through the filters; a typed character
    /// goes as a VARIANT.
    /// </summary>
    public void ExecCommand(uint command, object argument)
    {
      IntPtr variant = IntPtr.Zero;
      if (argument != null)
      {
        variant = Marshal.AllocCoTaskMem(64);
        Marshal.GetNativeVariantForObject(argument, variant);
      }
      try
      {
        Guid group = ourStandardCommandSet2K;
        Head.Exec(ref group, command, 0, variant, IntPtr.Zero);
      }
      finally
      {
        if (variant != IntPtr.Zero)
          Marshal.FreeCoTaskMem(variant);
      }
    }

    #endregion

    #region Command filters

    private IOleCommandTarget Head
    {
      get { return myFilters.Count == 0 ? (IOleCommandTarget) this : (IOleCommandTarget) myFilters[0]; }
    }

    /// <summary>
    /// The target after the filter in the chain as it is now (filters come and go).
    /// </summary>
    private IOleCommandTarget After(IOleCommandTarget filter)
    {
      int index = myFilters.IndexOf(filter);
      return index < 0 || index + 1 >= myFilters.Count ? (IOleCommandTarget) this : (IOleCommandTarget) myFilters[index + 1];
    }

    public int AddCommandFilter(IOleCommandTarget pNewCmdTarg, out IOleCommandTarget ppNextCmdTarg)
    {
      myFilters.Insert(0, pNewCmdTarg);
      ppNextCmdTarg = new NextTarget(this, pNewCmdTarg);
      return 0;
    }

    public int RemoveCommandFilter(IOleCommandTarget pCmdTarg)
    {
      myFilters.Remove(pCmdTarg);
      return 0;
    }

    private class NextTarget : IOleCommandTarget
    {
      private readonly TextView myView;
      private readonly IOleCommandTarget myFilter;

      public NextTarget(TextView view, IOleCommandTarget filter)
      {
        myView = view;
        myFilter = filter;
      }

      public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
      {
        return myView.After(myFilter).QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
      }

      public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
      {
        return myView.After(myFilter).Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
      }
    }

    public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
    {
      for (int i = 0; i < cCmds; i++)
        prgCmds[i].cmdf = pguidCmdGroup == ourStandardCommandSet2K ? (uint) (OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_ENABLED) : 0u;
      return 0;
    }

    /// <summary>
    /// The editor's own handling of the commands of the 2000 standard set: typing a character, the
    /// line break, deleting backwards and forwards, and the caret moves; others are not supported.
    /// </summary>
    public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
    {
      if (pguidCmdGroup != ourStandardCommandSet2K)
        return (int) Constants.OLECMDERR_E_NOTSUPPORTED;
      int line, column, start = Math.Min(myCaret, myAnchor), length = Math.Abs(myCaret - myAnchor);
      myBuffer.ToLineColumn(myCaret, out line, out column);
      switch (nCmdID)
      {
        case 1:
          Type(start, length, Convert.ToChar(Marshal.GetObjectForNativeVariant(pvaIn)).ToString());
          break;
        case 3:
          Type(start, length, Environment.NewLine);
          break;
        case 4:
          Type(start, length, "\t");
          break;
        case 2:
          if (length > 0 || start > 0)
            Type(length > 0 ? start : start - 1, Math.Max(length, 1), "");
          break;
        case 6:
          if (length > 0 || start < myBuffer.Text.Length)
            Type(start, Math.Max(length, 1), "");
          break;
        case 7: MoveCaret(myCaret - 1, false); break;
        case 9: MoveCaret(myCaret + 1, false); break;
        case 11: MoveCaret(myBuffer.ToPosition(line - 1, column), false); break;
        case 13: MoveCaret(myBuffer.ToPosition(line + 1, column), false); break;
        case 103: MoveCaret(myCaret, false); break;
        default:
          return (int) Constants.OLECMDERR_E_NOTSUPPORTED;
      }
      return 0;
    }

    private void Type(int start, int length, string text)
    {
      // The caret goes after the typed text and follows the edits that listeners make meanwhile.
      myCaret = myAnchor = start + length;
      myTyping = true;
      myBuffer.Replace(start, length, text);
      MoveCaret(myCaret, false);
    }

    #endregion

    #region IVsTextView

    public int GetBuffer(out IVsTextLines ppBuffer)
    {
      ppBuffer = myBuffer;
      return 0;
    }

    public IntPtr GetWindowHandle()
    {
      return Handle;
    }

    public int GetCaretPos(out int piLine, out int piColumn)
    {
      myBuffer.ToLineColumn(myCaret, out piLine, out piColumn);
      return 0;
    }

    public int SetCaretPos(int iLine, int iColumn)
    {
      MoveCaret(myBuffer.ToPosition(iLine, iColumn), false);
      return 0;
    }

    public int GetSelection(out int piAnchorLine, out int piAnchorCol, out int piEndLine, out int piEndCol)
    {
      myBuffer.ToLineColumn(myAnchor, out piAnchorLine, out piAnchorCol);
      myBuffer.ToLineColumn(myCaret, out piEndLine, out piEndCol);
      return 0;
    }

    public int SetSelection(int iAnchorLine, int iAnchorCol, int iEndLine, int iEndCol)
    {
      myAnchor = myBuffer.ToPosition(iAnchorLine, iAnchorCol);
      MoveCaret(myBuffer.ToPosition(iEndLine, iEndCol), true);
      return 0;
    }

    public int GetSelectedText(out string pbstrText)
    {
      pbstrText = myBuffer.Text.Substring(Math.Min(myCaret, myAnchor), Math.Abs(myCaret - myAnchor));
      return 0;
    }

    /// <summary>
    /// The position of a line and column; a column past the line's end gives the end, and the
    /// columns beyond it count as virtual spaces.
    /// </summary>
    public int GetNearestPosition(int iLine, int iCol, out int piPos, out int piVirtualSpaces)
    {
      piPos = myBuffer.ToPosition(iLine, iCol);
      int line, column;
      myBuffer.ToLineColumn(piPos, out line, out column);
      piVirtualSpaces = line == iLine ? Math.Max(0, iCol - column) : 0;
      return 0;
    }

    public int GetLineAndColumn(int iPos, out int piLine, out int piIndex)
    {
      myBuffer.ToLineColumn(iPos, out piLine, out piIndex);
      return 0;
    }

    public int ReplaceTextOnLine(int iLine, int iStartCol, int iCharsToReplace, string pszNewText, int iNewLen)
    {
      myBuffer.Replace(myBuffer.ToPosition(iLine, iStartCol), iCharsToReplace, pszNewText.Substring(0, iNewLen));
      return 0;
    }

    /// <summary>
    /// The vertical bar counts lines, the horizontal one columns of the longest line.
    /// </summary>
    public int GetScrollInfo(int iBar, out int piMinUnit, out int piMaxUnit, out int piVisibleUnits, out int piFirstVisibleUnit)
    {
      piMinUnit = 0;
      if (iBar == SB_VERT)
      {
        piMaxUnit = myBuffer.LineCount - 1;
        piVisibleUnits = VisibleLines;
        piFirstVisibleUnit = myFirstLine;
      }
      else
      {
        int longest = 0;
        for (int line = 0; line < myBuffer.LineCount; line++)
          longest = Math.Max(longest, myBuffer.LineLength(line));
        piMaxUnit = longest;
        piVisibleUnits = Math.Max(1, (ClientSize.Width - MARGIN) / CharWidth);
        piFirstVisibleUnit = myFirstColumn;
      }
      return 0;
    }

    public int SetScrollPosition(int iBar, int iFirstVisibleUnit)
    {
      Scroll(iBar, iFirstVisibleUnit);
      return 0;
    }

    public int SetTopLine(int iBaseLine)
    {
      Scroll(SB_VERT, iBaseLine);
      return 0;
    }

    public int CenterLines(int iTopLine, int iCount)
    {
      Scroll(SB_VERT, iTopLine + iCount / 2 - VisibleLines / 2);
      return 0;
    }

    public int GetLineHeight(out int piLineHeight)
    {
      piLineHeight = LineHeight;
      return 0;
    }

    /// <summary>
    /// The top left corner of the character at the line and column, in the view's coordinates.
    /// </summary>
    public int GetPointOfLineColumn(int iLine, int iCol, POINT[] ppt)
    {
      Point point = PointOf(myBuffer.ToPosition(iLine, iCol));
      ppt[0].x = point.X;
      ppt[0].y = point.Y;
      return 0;
    }

    public int SendExplicitFocus()
    {
      Focus();
      return 0;
    }

    public int CloseView()
    {
      myBuffer.RemoveView(this);
      return 0;
    }

    #endregion

    #region IVsLayeredTextView, IVsTextLayer: one layer, the buffer's own lines

    public int GetTopmostLayer(out IVsTextLayer ppLayer)
    {
      ppLayer = this;
      return 0;
    }

    public int LocalLineIndexToBase(int iLocalLine, int iLocalIndex, out int piBaseLine, out int piBaseIndex)
    {
      piBaseLine = iLocalLine;
      piBaseIndex = iLocalIndex;
      return 0;
    }

    public int BaseLineIndexToLocal(int iBaseLine, int iBaseIndex, out int piLocalLine, out int piLocalIndex)
    {
      piLocalLine = iBaseLine;
      piLocalIndex = iBaseIndex;
      return 0;
    }

    public int GetBaseBuffer(out IVsTextLines ppBuffer)
    {
      ppBuffer = myBuffer;
      return 0;
    }

    public int GetLengthOfLine(int iLine, out int piLength)
    {
      return myBuffer.GetLengthOfLine(iLine, out piLength);
    }

    public int GetLineCount(out int piLineCount)
    {
      return myBuffer.GetLineCount(out piLineCount);
    }

    public int GetLastLineIndex(out int piLine, out int piIndex)
    {
      return myBuffer.GetLastLineIndex(out piLine, out piIndex);
    }

    public int GetLineText(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, out string pbstrBuf)
    {
      return myBuffer.GetLineText(iStartLine, iStartIndex, iEndLine, iEndIndex, out pbstrBuf);
    }

    #endregion

    /// <summary>
    /// The find target's properties: the window frame and the document's name.
    /// </summary>
    public int GetProperty(uint propid, out object pvar)
    {
      pvar = null;
      if (propid == (uint) __VSFTPROPID.VSFTPROPID_WindowFrame)
        pvar = myFrame;
      else if (propid == (uint) __VSFTPROPID.VSFTPROPID_DocName)
      {
        Guid moniker = TextBuffer.MonikerGuid;
        myBuffer.GetData(ref moniker, out pvar);
      }
      return pvar == null ? unchecked((int) 0x80004001) : 0;
    }
  }

  /// <summary>
  /// The code window of a document: one primary view.
  /// </summary>
  public partial class CodeWindow : IVsCodeWindow
  {
    private readonly TextView myView;

    public CodeWindow(TextView view)
    {
      myView = view;
    }

    public int GetPrimaryView(out IVsTextView ppView)
    {
      ppView = myView;
      return 0;
    }

    public int GetLastActiveView(out IVsTextView ppView)
    {
      ppView = myView;
      return 0;
    }

    public int GetBuffer(out IVsTextLines ppBuffer)
    {
      ppBuffer = myView.Buffer;
      return 0;
    }
  }
}
