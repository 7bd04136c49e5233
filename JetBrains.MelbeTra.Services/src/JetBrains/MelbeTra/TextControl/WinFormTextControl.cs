/*
 * A WinForms control that shows and edits a document by drawing it itself. The caret and selection
 * are kept as document offsets. They are converted on demand into logical line and column, into
 * visual columns with tabs expanded to stops of TAB_SIZE, and into pixels from one measured
 * character width and the font height, shifted by the scroll position. Keys and wheel turns go
 * first to subscribers, then move the caret or edit the document; edits come back through
 * OnDocumentChanged before the typing code places the caret. Changes of caret, selection, scroll,
 * focus, text, markup or size invalidate the control, and OnPaint redraws every visible line.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.TextControl.Markup;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.TextControl
{
  /// <summary>
  /// A WinForms text pane over a document of the core: it draws the document's lines in the
  /// scheme's font, the syntax highlighting's colors, the highlighters of the document's markup
  /// model, the selection and the caret, and edits the document as the user types. Like the core's
  /// editors it is its own caret, selection and scrolling model.
  /// </summary>
  internal class WinFormTextControl : Control, IWinFormTextControl, ICaretModel, ISelectionModel, IScrollingModel, ITextControlWindowModel
  {
    /// <summary>
    /// Tab stops lie at every multiple of this many visual columns.
    /// </summary>
    private const int TAB_SIZE = 4;
    /// <summary>
    /// Blank pixels left of the first drawn column; click and paint positions both account for it.
    /// </summary>
    private const int LEFT_MARGIN = 4;

    private IDocument myDocument;
    private IMarkupModel myMarkupModel;
    private readonly TextControlScheme myScheme;
    private readonly ISyntaxHighlighting mySyntaxHighlighting;
    private readonly DefaultUserDataHolderImpl myUserData = new DefaultUserDataHolderImpl();

    private int myCaretOffset;
    private TextRange mySelection = new TextRange(0);
    /// <summary>
    /// With myFirstColumn, the scroll position: the visual line and column drawn at the top left of
    /// the client area.
    /// </summary>
    private int myFirstLine;
    private int myFirstColumn;
    /// <summary>
    /// Pixels per visual column, measured once in the constructor; all column-to-pixel conversions
    /// assume every character is this wide.
    /// </summary>
    private float myCharWidth;

    public WinFormTextControl(IDocument document, TextControlScheme scheme, ISyntaxHighlighting syntaxHighlighting)
    {
      myScheme = scheme;
      mySyntaxHighlighting = syntaxHighlighting;
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.Selectable, true);
      // Set before the width is measured below, which reads Font.
      Font = scheme.Attributes.FontAttributes.Font;
      ForeColor = scheme.Attributes.ForeColor;
      BackColor = scheme.Attributes.BackColor;
      Cursor = Cursors.IBeam;
      // Ten 'M's are measured together and divided by ten; the typographic format adds no padding
      // around the string.
      using (System.Drawing.Graphics graphics = CreateGraphics())
        myCharWidth = graphics.MeasureString("MMMMMMMMMM", Font, int.MaxValue, StringFormat.GenericTypographic).Width/10;
      // Set last: the setter subscribes to the document and its markup model and repaints.
      Document = document;
    }

    #region Document

    public IDocument Document
    {
      get { return myDocument; }
      set
      {
        // Handlers leave the old document and model so their changes stop repainting this control;
        // a new delegate of the same target and method equals the one added and removes it.
        if (myDocument != null)
        {
          myDocument.DocumentChanged -= new DocumentChangedEventHandler(OnDocumentChanged);
          myMarkupModel.Changed -= new EventHandler(OnMarkupChanged);
        }
        myDocument = value;
        // value must not be null, since the manager reads the model from its user data.
        myMarkupModel = DocumentMarkupManager.Instance.GetMarkupModel(value);
        myDocument.DocumentChanged += new DocumentChangedEventHandler(OnDocumentChanged);
        myMarkupModel.Changed += new EventHandler(OnMarkupChanged);
        // Caret and selection restart at offset 0; the scroll position is kept.
        myCaretOffset = 0;
        mySelection = new TextRange(0);
        Invalidate();
      }
    }

    /// <summary>
    /// The caret keeps its place in the text: an edit before it moves it along, and an edit that
    /// removes it leaves it where the edit starts.
    /// </summary>
    private void OnDocumentChanged(DocumentChangeEventArgs args)
    {
      int oldOffset = myCaretOffset;
      // At or after the replaced range's end and past its start, the caret shifts by the length
      // change; inside the range it goes to its start; at or before the start it stays. Inserting
      // "ab" at 3 moves a caret at 5 to 7 and leaves one at 3; deleting 2..6 moves a caret at 4 or
      // 6 to 2.
      if (myCaretOffset >= args.StartOffset + args.OldLength && args.StartOffset < myCaretOffset)
        myCaretOffset += args.NewLength - args.OldLength;
      else if (myCaretOffset > args.StartOffset)
        myCaretOffset = args.StartOffset;
      // Every edit collapses the selection at the caret, without raising SelectionChanged.
      mySelection = new TextRange(myCaretOffset);
      if (oldOffset != myCaretOffset && CaretMoved != null)
        CaretMoved(new CaretMovedEventArgs(this, oldOffset, myCaretOffset));
      Invalidate();
    }

    private void OnMarkupChanged(object sender, EventArgs e)
    {
      Invalidate();
    }

    public IMarkupModel MarkupModel
    {
      get { return myMarkupModel; }
    }

    public IHighlightModel HighlightModel
    {
      get { return myMarkupModel; }
    }

    public Control ContentControl
    {
      get { return this; }
    }

    #endregion

    #region Positions

    /// <summary>
    /// An empty document has no line; its one place, offset 0, starts the first.
    /// </summary>
    private int GetLineStartOffset(int line)
    {
      return myDocument.GetLineCount() == 0 ? 0 : myDocument.GetLineStartOffset(line);
    }

    /// <summary>
    /// The line's text without its line break.
    /// </summary>
    private string GetLineText(int line)
    {
      // A line ends where the next begins, the last one at the text's end; TrimEnd then drops its
      // \r and \n, so lengths and columns count only the shown characters.
      int end = line + 1 < myDocument.GetLineCount() ? GetLineStartOffset(line + 1) : myDocument.GetTextLength();
      return myDocument.GetText(new TextRange(GetLineStartOffset(line), end)).TrimEnd('\r', '\n');
    }

    private static int ToVisualColumn(string lineText, int column)
    {
      int visual = 0;
      // Each character adds one column and a tab jumps to the next stop: in "a\tb", column 2 is
      // visual 4 and column 3 is visual 5; columns past the end add one each, so column 5 is 5 + 2
      // = 7.
      for (int i = 0; i < column && i < lineText.Length; i++)
        visual = lineText[i] == '\t' ? (visual/TAB_SIZE + 1)*TAB_SIZE : visual + 1;
      return visual + Math.Max(0, column - lineText.Length);
    }

    private static int ToColumn(string lineText, int visualColumn)
    {
      int visual = 0;
      for (int i = 0; i < lineText.Length; i++)
      {
        // Walks the characters until one spans visualColumn, then returns the nearer of its two
        // edges, ties going right: in "\tb" the tab spans 0..4, so visual 1 gives column 0 and
        // visual 2 or 3 give column 1.
        int next = lineText[i] == '\t' ? (visual/TAB_SIZE + 1)*TAB_SIZE : visual + 1;
        if (next > visualColumn)
          return visualColumn - visual < next - visualColumn ? i : i + 1;
        visual = next;
      }
      // Any visual column at or past the last character's end gives the line's length, so a
      // converted position never lies in virtual space.
      return lineText.Length;
    }

    public VisualPosition GetVisualPosition(int offset)
    {
      DocumentCoords coords = myDocument.GetCoordsByOffset(offset);
      return new VisualPosition(coords.Line, ToVisualColumn(GetLineText(coords.Line), coords.Column));
    }

    public VisualPosition OffsetToVisual(int offset)
    {
      return GetVisualPosition(offset);
    }

    public int GetOffsetFromVisualPosition(VisualPosition visualPos)
    {
      DocumentCoords coords = GetCoordsFromVisualPosition(visualPos);
      return GetLineStartOffset(coords.Line) + coords.Column;
    }

    public DocumentCoords GetCoordsFromVisualPosition(VisualPosition visualPos)
    {
      int line = Math.Max(0, Math.Min(visualPos.VisualLine, myDocument.GetLineCount() - 1));
      return new DocumentCoords(line, ToColumn(GetLineText(line), visualPos.VisualColumn));
    }

    private Point GetClientPoint(VisualPosition position)
    {
      // Client pixels: column 10 with myFirstColumn 2 and a width of 7.5 lands at 4 + 60 = 64;
      // lines are font heights below myFirstLine.
      return new Point(LEFT_MARGIN + (int) ((position.VisualColumn - myFirstColumn)*myCharWidth),
                       (position.VisualLine - myFirstLine)*GetLineHeight());
    }

    public Point GetScreenPositionFromOffset(int offset)
    {
      return GetScreenPositionFromVisualPosition(GetVisualPosition(offset));
    }

    public Point GetScreenPositionFromVisualPosition(VisualPosition visualPosition)
    {
      return PointToScreen(GetClientPoint(visualPosition));
    }

    public int GetLineHeight()
    {
      return Font.Height;
    }

    private int VisibleLineCount
    {
      // Whole lines only, at least one: a 100-pixel client with 15-pixel lines gives 6.
      get { return Math.Max(1, ClientSize.Height/GetLineHeight()); }
    }

    private int VisibleColumnCount
    {
      get { return Math.Max(1, (int) ((ClientSize.Width - LEFT_MARGIN)/myCharWidth)); }
    }

    #endregion

    #region Caret

    public ICaretModel CaretModel
    {
      get { return this; }
    }

    public int GetOffset()
    {
      return myCaretOffset;
    }

    public int Offset
    {
      get { return myCaretOffset; }
    }

    public VisualPosition GetVisualPosition()
    {
      return GetVisualPosition(myCaretOffset);
    }

    public DocumentCoords GetLogicalPosition()
    {
      return myDocument.GetCoordsByOffset(myCaretOffset);
    }

    public void MoveToOffset(int offset)
    {
      int oldOffset = myCaretOffset;
      // Clamped to 0..text length; selection and scroll position are left alone.
      myCaretOffset = Math.Max(0, Math.Min(offset, myDocument.GetTextLength()));
      Invalidate();
      if (oldOffset != myCaretOffset && CaretMoved != null)
        CaretMoved(new CaretMovedEventArgs(this, oldOffset, myCaretOffset));
    }

    public void MoveTo(int offset, TextControlScrollType scrollType)
    {
      MoveToOffset(offset);
      ScrollToCaret(scrollType);
    }

    public event CaretMovedEventHandler CaretMoved;

    #endregion

    #region Selection

    public ISelectionModel SelectionModel
    {
      get { return this; }
    }

    public TextRange GetSelection()
    {
      return mySelection;
    }

    public TextRange Range
    {
      get { return mySelection; }
    }

    public bool HasSelection
    {
      get { return mySelection.Length > 0; }
    }

    public void SelectText(TextRange selection)
    {
      TextRange oldSelection = mySelection;
      mySelection = selection;
      Invalidate();
      // Raised on every call, even when the range is unchanged; the caret is not moved.
      if (SelectionChanged != null)
        SelectionChanged(new SelectionChangedEventArgs(oldSelection, selection));
    }

    public void SetRange(TextRange range)
    {
      SelectText(range);
    }

    public void SelectLineAtCaret()
    {
      int line = GetLogicalPosition().Line;
      SelectText(new TextRange(myDocument.GetLineStartOffset(line), myDocument.GetLineEndOffset(line)));
    }

    public event SelectionChangedEventHandler SelectionChanged;

    #endregion

    #region Scrolling

    public IScrollingModel ScrollingModel
    {
      get { return this; }
    }

    public VisibleArea VisibleArea
    {
      get
      {
        // The bottom right corner is inclusive and counts every line and column that fits, even
        // below the text's end; TextControlCanvas adds one to each to get the canvas extent.
        return new VisibleArea(new VisualPosition(myFirstLine, myFirstColumn),
                               new VisualPosition(myFirstLine + VisibleLineCount - 1, myFirstColumn + VisibleColumnCount - 1));
      }
    }

    public TextRange GetVisibleRange()
    {
      // The last visible line is clamped to the document's last, but never above myFirstLine.
      int lastLine = Math.Min(myFirstLine + VisibleLineCount, myDocument.GetLineCount()) - 1;
      return new TextRange(myDocument.GetLineStartOffset(myFirstLine), myDocument.GetLineEndOffset(Math.Max(myFirstLine, lastLine)));
    }

    public void SetVerticalScrollPosition(int firstVisibleLine)
    {
      // The last line can be scrolled to the top but not beyond; with no lines min gives -1 and
      // max then 0.
      SetScrollPosition(Math.Max(0, Math.Min(firstVisibleLine, myDocument.GetLineCount() - 1)), myFirstColumn);
    }

    public void SetHorizontalScrollPosition(int firstVisibleColumn)
    {
      SetScrollPosition(myFirstLine, Math.Max(0, firstVisibleColumn));
    }

    private void SetScrollPosition(int firstLine, int firstColumn)
    {
      VisibleArea oldArea = VisibleArea;
      myFirstLine = firstLine;
      myFirstColumn = firstColumn;
      // No repaint and no VisibleAreaChanged when the area is unchanged, e.g. when clamping keeps
      // the same first line.
      if (oldArea == VisibleArea)
        return;
      Invalidate();
      if (VisibleAreaChanged != null)
        VisibleAreaChanged(this, new VisibleAreaChangedEventArgs(oldArea, VisibleArea));
    }

    public event VisibleAreaChangedEventHandler VisibleAreaChanged;

    public void ScrollToCaret(ScrollType scrollType)
    {
      ScrollTo(GetVisualPosition(), scrollType == ScrollType.TOP ? TextControlScrollType.TOP : TextControlScrollType.Center);
    }

    public void ScrollToCaret(TextControlScrollType scrollType)
    {
      ScrollTo(GetVisualPosition(), scrollType);
    }

    /// <summary>
    /// TOP and Center place the line; the other types scroll only as far as needed to show the
    /// position.
    /// </summary>
    public void ScrollTo(VisualPosition position, TextControlScrollType scrollType)
    {
      int line = myFirstLine;
      if (scrollType == TextControlScrollType.TOP)
        line = position.VisualLine;
      else if (scrollType == TextControlScrollType.Center)
        line = position.VisualLine - VisibleLineCount/2;
      else if (position.VisualLine < myFirstLine)
        line = position.VisualLine;
      else if (position.VisualLine >= myFirstLine + VisibleLineCount)
        line = position.VisualLine - VisibleLineCount + 1;

      int column = myFirstColumn;
      if (position.VisualColumn < myFirstColumn)
        column = position.VisualColumn;
      else if (position.VisualColumn >= myFirstColumn + VisibleColumnCount)
        column = position.VisualColumn - VisibleColumnCount + 1;
      SetScrollPosition(Math.Max(0, Math.Min(line, myDocument.GetLineCount() - 1)), Math.Max(0, column));
    }

    public void FillVirtualSpaceUntilCaret()
    {
    }

    #endregion

    #region Window

    public ITextControlWindowModel WindowModel
    {
      get { return this; }
    }

    void ITextControlWindowModel.Focus()
    {
      Focus();
    }

    private TextControlEventHandler myGotFocus;

    event TextControlEventHandler ITextControlWindowModel.GotFocus
    {
      add { myGotFocus += value; }
      remove { myGotFocus -= value; }
    }

    protected override void OnGotFocus(EventArgs e)
    {
      base.OnGotFocus(e);
      // Repaints so the caret is drawn two pixels wide while focused and one pixel otherwise.
      Invalidate();
      if (myGotFocus != null)
        myGotFocus(this);
    }

    protected override void OnLostFocus(EventArgs e)
    {
      base.OnLostFocus(e);
      Invalidate();
    }

    public bool IsFocused
    {
      get { return Focused; }
    }

    public bool IsOpened
    {
      get { return !IsDisposed; }
    }

    public void Activate()
    {
      Focus();
    }

    public WindowArea GetArea(Key areaKey)
    {
      return WindowArea.Empty;
    }

    #endregion

    #region Typing

    public event KeyPressedEventHandler KeyPressed;

    private MouseEventHandlerEx myMouseWheel;

    event MouseEventHandlerEx IEditor.MouseWheel
    {
      add { myMouseWheel += value; }
      remove { myMouseWheel -= value; }
    }

    /// <summary>
    /// A typed character replaces the selection, or goes in at the caret, which moves past it.
    /// </summary>
    public void SimulateCharTyped(char c)
    {
      if (myScheme.ReadOnly)
        return;
      // Enter inserts the document's own line break rather than the bare character.
      string text = c == '\r' || c == '\n' ? LineBreak : c.ToString();
      TextRange range = HasSelection ? mySelection : new TextRange(myCaretOffset);
      // OnDocumentChanged already collapses the selection and leaves a caret at the insertion
      // point before the new text, so MoveTo then places it after: typing 'x' at 5 ends at 6.
      myDocument.ReplaceText(range, text);
      MoveTo(range.StartOffset + text.Length, TextControlScrollType.MakeVisible);
    }

    /// <summary>
    /// The line break the document's first line ends with.
    /// </summary>
    private string LineBreak
    {
      get
      {
        // With fewer than two lines there is no break to copy; otherwise, for a first line ab
        // ending in CR LF, the range 2..4 yields CR LF.
        if (myDocument.GetLineCount() < 2)
          return Environment.NewLine;
        return myDocument.GetText(new TextRange(GetLineText(0).Length, myDocument.GetLineStartOffset(1)));
      }
    }

    private void Delete(TextRange range)
    {
      // Ignored in a read-only scheme, for a range reaching before 0 or past the text, and for an
      // empty range.
      if (myScheme.ReadOnly || range.StartOffset < 0 || range.EndOffset > myDocument.GetTextLength() || range.Length == 0)
        return;
      myDocument.DeleteText(range);
      MoveTo(range.StartOffset, TextControlScrollType.MakeVisible);
    }

    protected override bool IsInputKey(Keys keyData)
    {
      // Arrow keys and Tab would otherwise move focus within the form; claiming them lets
      // OnKeyDown see them and Tab reach OnKeyPress as a character.
      switch (keyData & Keys.KeyCode)
      {
        case Keys.Left: case Keys.Right: case Keys.Up: case Keys.Down: case Keys.Tab:
          return true;
      }
      return base.IsInputKey(keyData);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      KeyPressedEventArgs args = new KeyPressedEventArgs(this, e.KeyCode);
      // Subscribers see the key first and can set Handled to stop the default action below.
      if (KeyPressed != null)
        KeyPressed(this, args);
      if (args.Handled)
        return;
      DocumentCoords coords = GetLogicalPosition();
      VisualPosition visual = GetVisualPosition();
      switch (e.KeyCode)
      {
        case Keys.Left:
          // Moves by one offset, crossing line breaks; MoveToOffset clamps at both ends of the
          // text.
          MoveTo(myCaretOffset - 1, TextControlScrollType.MakeVisible);
          break;
        case Keys.Right:
          MoveTo(myCaretOffset + 1, TextControlScrollType.MakeVisible);
          break;
        case Keys.Up:
          // Keeps the visual column; line -1 clamps to 0, so Up on the first line lands at the
          // nearest column of that same line.
          MoveTo(GetOffsetFromVisualPosition(new VisualPosition(visual.VisualLine - 1, visual.VisualColumn)), TextControlScrollType.MakeVisible);
          break;
        case Keys.Down:
          MoveTo(GetOffsetFromVisualPosition(new VisualPosition(visual.VisualLine + 1, visual.VisualColumn)), TextControlScrollType.MakeVisible);
          break;
        case Keys.PageUp:
          MoveTo(GetOffsetFromVisualPosition(new VisualPosition(visual.VisualLine - VisibleLineCount, visual.VisualColumn)), TextControlScrollType.MakeVisible);
          break;
        case Keys.PageDown:
          MoveTo(GetOffsetFromVisualPosition(new VisualPosition(visual.VisualLine + VisibleLineCount, visual.VisualColumn)), TextControlScrollType.MakeVisible);
          break;
        case Keys.Home:
          // Home goes to the line's start, End to just after its last shown character, before the
          // line break.
          MoveTo(GetLineStartOffset(coords.Line), TextControlScrollType.MakeVisible);
          break;
        case Keys.End:
          MoveTo(GetLineStartOffset(coords.Line) + GetLineText(coords.Line).Length, TextControlScrollType.MakeVisible);
          break;
        case Keys.Back:
          Delete(HasSelection ? mySelection : new TextRange(myCaretOffset - 1, myCaretOffset));
          break;
        case Keys.Delete:
          Delete(HasSelection ? mySelection : new TextRange(myCaretOffset, myCaretOffset + 1));
          break;
        default:
          // Other keys return without Handled, so their characters reach OnKeyPress.
          return;
      }
      e.Handled = true;
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      base.OnKeyPress(e);
      // Backspace is handled in OnKeyDown, and control characters other than Enter and Tab are not
      // text.
      if (e.KeyChar == '\b' || (char.IsControl(e.KeyChar) && e.KeyChar != '\r' && e.KeyChar != '\t'))
        return;
      KeyPressedEventArgs args = new KeyPressedEventArgs(this, e.KeyChar);
      if (KeyPressed != null)
        KeyPressed(this, args);
      if (!args.Handled)
        SimulateCharTyped(e.KeyChar);
      e.Handled = true;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      Focus();
      // Pixels to the nearest column boundary: with myCharWidth 8, x 40 gives (40 - 4)/8 = 4.5,
      // which Math.Round takes to the even 4.
      VisualPosition position = new VisualPosition(myFirstLine + e.Y/GetLineHeight(),
                                                   myFirstColumn + (int) Math.Round((e.X - LEFT_MARGIN)/myCharWidth));
      MoveToOffset(GetOffsetFromVisualPosition(position));
      SelectText(new TextRange(myCaretOffset));
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
      base.OnMouseWheel(e);
      MouseEventArgsEx args = new MouseEventArgsEx(e.Button, e.Clicks, e.X, e.Y, e.Delta);
      if (myMouseWheel != null)
        myMouseWheel(this, args);
      // A standard notch of 120 scrolls three lines, up for positive deltas; deltas under 40 move
      // nothing.
      if (!args.IsHandled)
        SetVerticalScrollPosition(myFirstLine - e.Delta/40);
    }

    #endregion

    #region Painting

    /// <summary>
    /// Each visible line is drawn in runs of one color: the background of the scheme, of the
    /// line highlighters, the selection and the range highlighters, then the text in the syntax
    /// highlighting's and the highlighters' colors, the underlines of the highlighting kinds, and
    /// the caret.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      System.Drawing.Graphics graphics = e.Graphics;
      graphics.Clear(BackColor);
      IRangeHighlighter[] highlighters = myMarkupModel.GetAllHighlighters();
      int lineHeight = GetLineHeight();
      // One line past the visible count, so a partly shown last line is drawn too.
      int lastLine = Math.Min(myDocument.GetLineCount(), myFirstLine + VisibleLineCount + 1);
      for (int line = myFirstLine; line < lastLine; line++)
        PaintLine(graphics, line, (line - myFirstLine)*lineHeight, highlighters);

      if (GetLogicalPosition().Line >= myFirstLine)
      {
        Point caret = GetClientPoint(GetVisualPosition());
        using (Pen pen = new Pen(ForeColor, Focused ? 2 : 1))
          graphics.DrawLine(pen, caret.X, caret.Y, caret.X, caret.Y + lineHeight - 1);
      }
    }

    private void PaintLine(System.Drawing.Graphics graphics, int line, int y, IRangeHighlighter[] highlighters)
    {
      int lineStart = myDocument.GetLineStartOffset(line);
      string text = GetLineText(line);
      int lineEnd = lineStart + text.Length;
      Color[] foreColors = new Color[text.Length];
      // One cell more than the characters: the end cell shows a selection or highlight covering
      // the line break, one column wide.
      Color[] backColors = new Color[text.Length + 1];
      Color[] underlines = new Color[text.Length];
      for (int i = 0; i < text.Length; i++)
        foreColors[i] = ForeColor;
      if (mySyntaxHighlighting != null)
        for (int offset = lineStart; offset < lineEnd; )
        {
          HighlighterAttributes attributes;
          TextRange range = mySyntaxHighlighting.GetAttributesForOffset(this, offset, out attributes);
          int end = Math.Min(lineEnd - 1, Math.Max(offset, range.EndOffset));
          for (int i = offset; i <= end; i++)
            if (attributes != null && attributes.ForeColor != HighlighterAttributes.UNDEFINED_COLOR)
              foreColors[i - lineStart] = attributes.ForeColor;
          offset = end + 1;
        }

      foreach (IHighlighter highlighter in highlighters)
      {
        if (!highlighter.IsValid || highlighter.AreaType != AreaType.LINES_IN_RANGE)
          continue;
        TextRange range = highlighter.Range;
        // Ranges touching the line at either end count, so one ending exactly at the line's start
        // still colors the whole line.
        if (range.StartOffset <= lineEnd && range.EndOffset >= lineStart)
          Fill(backColors, 0, text.Length + 1, GetBackColor(highlighter));
      }
      // Later fills overwrite earlier ones: the selection covers line highlighters, and
      // exact-range highlighters, taken in layer order, cover the selection and lower layers.
      if (mySelection.Length > 0)
        Fill(backColors, mySelection.StartOffset - lineStart, mySelection.EndOffset - lineStart, SystemColors.Highlight);
      foreach (IHighlighter highlighter in highlighters)
      {
        if (!highlighter.IsValid || highlighter.AreaType != AreaType.EXACT_RANGE)
          continue;
        int from = highlighter.Range.StartOffset - lineStart, to = highlighter.Range.EndOffset - lineStart;
        Fill(backColors, from, to, GetBackColor(highlighter));
        // A foreground equal to UNDEFINED_COLOR is empty and keeps the syntax color.
        if (highlighter.Attributes != null)
          Fill(foreColors, from, to, highlighter.Attributes.ForeColor);
        if (highlighter.HighlightInfoType != HighlightInfoType.NONE)
          Fill(underlines, from, to, Shell.Shell.Instance.EditorManager.EditorSettings.GetGutterColor(highlighter.HighlightInfoType));
      }

      float x0 = LEFT_MARGIN - myFirstColumn*myCharWidth;
      int lineHeight = GetLineHeight();
      // Each cell is as wide as its visual columns, so a tab at the line's start fills four
      // columns; the end cell is one column wide.
      for (int i = 0; i <= text.Length; i++)
        if (!backColors[i].IsEmpty)
          using (Brush brush = new SolidBrush(backColors[i]))
            graphics.FillRectangle(brush, x0 + ToVisualColumn(text, i)*myCharWidth, y,
                                   i < text.Length ? (ToVisualColumn(text, i + 1) - ToVisualColumn(text, i))*myCharWidth : myCharWidth, lineHeight);
      for (int i = 0; i < text.Length; )
      {
        int end = i + 1;
        // Runs of one color are drawn by one DrawString call; tabs end runs and are never drawn,
        // since the next run starts at its expanded column.
        while (end < text.Length && foreColors[end] == foreColors[i] && text[end] != '\t' && text[i] != '\t')
          end++;
        if (text[i] != '\t')
          using (Brush brush = new SolidBrush(foreColors[i]))
            graphics.DrawString(text.Substring(i, end - i), Font, brush, x0 + ToVisualColumn(text, i)*myCharWidth, y, StringFormat.GenericTypographic);
        i = end;
      }
      for (int i = 0; i < text.Length; i++)
        if (!underlines[i].IsEmpty)
          using (Pen pen = new Pen(underlines[i]))
            graphics.DrawLine(pen, x0 + ToVisualColumn(text, i)*myCharWidth, y + lineHeight - 1,
                              x0 + ToVisualColumn(text, i + 1)*myCharWidth, y + lineHeight - 1);
    }

    /// <summary>
    /// A highlighter given by an attribute id has the look of a usage.
    /// </summary>
    private static Color GetBackColor(IHighlighter highlighter)
    {
      // Explicit attributes win, even with an undefined back color; an id alone gives
      // SystemColors.Info; otherwise Empty, which Fill skips.
      if (highlighter.Attributes != null)
        return highlighter.Attributes.BackColor;
      if (highlighter.AttributeId != null)
        return SystemColors.Info;
      return Color.Empty;
    }

    private static void Fill(Color[] colors, int from, int to, Color color)
    {
      if (color.IsEmpty)
        return;
      // Offsets are line-relative and may lie outside the line; clamping keeps them in the array,
      // and from >= to fills nothing.
      for (int i = Math.Max(0, from); i < Math.Min(colors.Length, to); i++)
        colors[i] = color;
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      Invalidate();
    }

    #endregion

    #region User data

    public void PutData<T>(Key<T> key, T val) where T : class
    {
      myUserData.PutData(key, val);
    }

    public T GetData<T>(Key<T> key) where T : class
    {
      return myUserData.GetData(key);
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing && myDocument != null)
      {
        // The document and its shared markup model hold references to these handlers; removing
        // them lets them drop this control and stop repainting it.
        myDocument.DocumentChanged -= new DocumentChangedEventHandler(OnDocumentChanged);
        myMarkupModel.Changed -= new EventHandler(OnMarkupChanged);
      }
      base.Dispose(disposing);
    }
  }
}
