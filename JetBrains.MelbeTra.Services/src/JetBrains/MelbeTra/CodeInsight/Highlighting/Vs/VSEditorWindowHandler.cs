/*
 * Draws the custom strip beside a Visual Studio editor, the area named by AreaKey, and handles the
 * mouse over it. Paint draws into a cached off-screen bitmap. It draws a small status square
 * coloured by analysis state, then an error stripe where each highlighter with a gutter colour
 * becomes a thin bar. Each bar sits at a height proportional to its visual line. While drawing,
 * Paint records which highlighter owns each bar's y-position in a map stored on the editor. Clicks
 * and hovers look positions up in that map to move to a highlight or describe it. Hovering shows
 * tooltips and a hand cursor; leaving dismisses them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.VS;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.Interop;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Vs
{
  /// <summary>
  /// Summary description for VSEditorWindowHandler.
  /// </summary>
  internal class VSEditorWindowHandler : ICustomEditorWindowHandler, IDisposable
  {
    public Key AreaKey
    {
      get { return m_keyAreaKey; }
    }

    /// <summary>
    /// Used for counting and for the status colour; only markers built from error info can be ERROR
    /// or WARNING.
    /// </summary>
    private enum HighlighterType
    {
      NONE, 
      ERROR,
      WARNING
    }

    /// <summary>
    /// Horizontal inset in pixels on each side of a stripe bar; ERROR_LINE_HEIGHT is the bar's
    /// thickness.
    /// </summary>
    private const int ERROR_LINE_GAP = 3;
    private const int ERROR_LINE_HEIGHT = 2;

    private const int STATUS_RECTANGLE_HEIGHT = 15;
    private const int GAP_AFTER_STATUS_RECTANGLE = 10;
    /// <summary>
    /// Inset of the status square from the area's top edge, one pixel less from the left, and the
    /// amount taken off its side length.
    /// </summary>
    private const int STATUS_RECTANGLE_BORDER = 4;

    /// <summary>
    /// A single pen is reused for every stripe bar; its colour is reset before each fill.
    /// </summary>
    private Pen m_penHighlighter = new Pen(Color.Empty);

    private Pen m_penErrorStatus;
    private Pen m_penWarningStatus;
    private Pen m_penCleanStatus;
    private Pen m_penUnsupported;
    private Pen m_penUnknownStatus;
    
    /// <summary>
    /// Cursor that was in effect before the hand cursor was shown over a bar; DismissTipWindow puts
    /// it back.
    /// </summary>
    private Cursor m_cursorSaved;
    private Cursor m_cursorHand;

    /// <summary>
    /// Rectangle that the current tip or hand cursor belongs to; Empty means nothing is tracked,
    /// and OnMouseHover starts a new tip only in that state.
    /// </summary>
    private Rectangle m_currentHoveringRectangle = Rectangle.Empty;
    /// <summary>
    /// Tells a status-square tip, which UpdateStatusToolTip may rewrite, apart from a stripe-bar
    /// tip.
    /// </summary>
    private bool m_isHoveringOverStatusRectangle = false;

    /// <summary>
    /// Off-screen buffer reused between paints and recreated only when the area size changes.
    /// </summary>
    private Bitmap m_bmpCurrent = null;
    private SolidBrush m_brushControl = new SolidBrush(SystemColors.Control);
    private readonly Key m_keyAreaKey;
    private ITipWindow m_currentTipWindow;

    /// <summary>
    /// Key for the per-editor map from y-position to highlighter, so each editor keeps its own map.
    /// </summary>
    private readonly Key ERROR_GUTTER_MAP_KEY = new Key("ErrorGutterMap");

    public VSEditorWindowHandler(Key areaKey)
    {
      m_penErrorStatus = new Pen(Color.Red);
      m_penWarningStatus = new Pen(Color.Orange);
      m_penCleanStatus = new Pen(Color.Green);
      m_penUnsupported = new Pen(SystemColors.Control);
      m_penUnknownStatus = new Pen(Color.White);
      m_keyAreaKey = areaKey;
      m_cursorHand = Cursors.Hand;
    }

    private JetBrains.DataStructures.IntHashTable GetGutterMap(IEditor editor)
    {
      // Returns null until the first Paint for this editor has created the map.
      return (JetBrains.DataStructures.IntHashTable)editor.GetData(ERROR_GUTTER_MAP_KEY);
    }

    private void CheckAnalysisResults(IEditor editor, out int errors, out int warnings)
    {
      ErrorEnumeration enumeration = new ErrorEnumeration(editor);
      // Counts every marker the enumeration yields, sorted by GetHighlighterType; markers of type
      // NONE are left out.
      errors = warnings = 0;
      if (enumeration != null)
      {
        foreach (IRangeHighlighter rangeHighlighter in enumeration)
        {
          HighlighterType type = GetHighlighterType(rangeHighlighter);
          if (type == HighlighterType.ERROR)
            ++errors;
          else if (type == HighlighterType.WARNING)
            ++warnings;
        }
      }
    }

    private static HighlighterType GetHighlighterType(IRangeHighlighter rangeHighlighter)
    {
      // Anything other than a marker built from error info is NONE; when both tests would pass,
      // error wins over warning.
      JetBrains.MelbeTra.Editor.RangeMarkers.VS.VSRangeMarkerByErrorInfo errorRangeMarker = rangeHighlighter as JetBrains.MelbeTra.Editor.RangeMarkers.VS.VSRangeMarkerByErrorInfo;
      if (errorRangeMarker != null)
      {
        JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error.IError error = errorRangeMarker.Error;
        if (AbstractErrorStage.IsError(error, true))
          return HighlighterType.ERROR;
        if (AbstractErrorStage.IsWarning(error, true))
          return HighlighterType.WARNING;
        return HighlighterType.NONE;
      }
      else
        return HighlighterType.NONE;
    }

    public void PaintStatusRectangle(IEditor editor, Graphics g, Rectangle r)
    {
      Pen statusPen;

      // Checks in priority order: disabled highlighting and unsupported files both give the plain
      // control colour, a pass still running gives white, and only a finished pass is scanned for
      // results.
      if (!HighlightingSettingsManager.Instance.Settings.HighlightingEnabled)
        statusPen = m_penUnsupported;
      else if (!HighlightingManager.IsHighlightingSupported(editor.Document.ProjectItem))
        statusPen = m_penUnsupported;
      else if (!IsEditorUpToDate(editor))
        statusPen = m_penUnknownStatus;
      else
      {
        ErrorEnumeration enumeration = new ErrorEnumeration(editor);
        statusPen = m_penCleanStatus;
        if (enumeration != null)
        {
          bool hasError = false, hasWarning = false;
          // Stops at the first error because red wins; a warning only sets a flag, since a later
          // error still overrides it. Markers warning, warning, error give red.
          foreach (IRangeHighlighter rangeHighlighter in enumeration)
          {
            HighlighterType highlighterType = GetHighlighterType(rangeHighlighter);
            if (highlighterType == HighlighterType.ERROR)
            {
              hasError = true;
              break;
            }
            else if (highlighterType == HighlighterType.WARNING)
              hasWarning = true;
          }
          if (hasError)
            statusPen = m_penErrorStatus;
          else if (hasWarning)
            statusPen = m_penWarningStatus;
        }
      }
      // The pens serve only as a source of colour here, through their brushes.
      g.FillRectangle(statusPen.Brush, r);
    }

    private IRangeHighlighter GetHighlighterByCursorPosition(IEditor editor, Point cursorPosition)
    {
      JetBrains.DataStructures.IntHashTable map = GetGutterMap(editor);
      if (map != null)
      {
        // Tries the exact y, then one pixel below, then one above. A bar recorded at y=40 is
        // therefore found for a cursor at y 39, 40 or 41.
        IRangeHighlighter result = (IRangeHighlighter)map[cursorPosition.Y];
        if (result == null)
          result = (IRangeHighlighter)map[cursorPosition.Y + 1];
        if (result == null)
          result = (IRangeHighlighter)map[cursorPosition.Y - 1];
        return result;
      }
      else
        return null;
    }

    public void OnMouseClick(IEditor editor, Point cursorPosition)
    {
      IRangeHighlighter el = GetHighlighterByCursorPosition(editor, cursorPosition);
      if (el != null)
      {
        // Moves the caret to the start of the highlighted range and scrolls so that it sits in the
        // middle of the view.
        editor.CaretModel.MoveToOffset(el.Range.StartOffset);
        editor.ScrollToCaret(ScrollType.CENTERED);
      }
    }

    private Point GetToolTipPoint(IWindow window, Rectangle rectangle)
    {
      // Anchors the tip at the top centre of the tracked rectangle and converts it from client to
      // screen coordinates through the Win32 ClientToScreen call.
      POINTAPI point = new POINTAPI(rectangle.Left + rectangle.Width/2, rectangle.Top);
      Win32Declarations.ClientToScreen(window.Handle, ref point);
      return new Point(point.x, point.y);
    }

    public void Invalidate(IEditor editor)
    {
      // Queues a repaint of the area's rectangle without erasing it, since Paint covers the whole
      // area from its bitmap; nothing happens when the area has no window.
      WindowArea area = editor.GetArea(AreaKey);
      if (area.Window != null)
      {
        RECT rect = Win32Declarations.RectangleToRECT(area.Rectangle);
        Win32Declarations.InvalidateRect(area.Window.Handle, ref rect, false);
      }
    }

    private void DismissTipWindow()
    {
      Cursor.Current = m_cursorSaved;
      // Resets all hover tracking so that the next hover can start a fresh tip.
      m_currentHoveringRectangle = Rectangle.Empty;
      m_isHoveringOverStatusRectangle = false;
      if (m_currentTipWindow != null)
      {
        m_currentTipWindow.Dismiss();
        m_currentTipWindow = null;
      }
    }

    public void OnMouseLeave(IEditor editor)
    {
      DismissTipWindow();
    }

    private void CreateToolTip(RichText text, IEditor editor, IWindow window, Rectangle trackingRectangle)
    {
      m_currentTipWindow = UIManager.Instance.ShowToolTip(
        text, editor, 
        GetToolTipPoint(window, trackingRectangle), 
        RelativeToolTipPosition.LeftTop);
    }

    public void OnMouseHover(IEditor editor, Point cursorPosition)
    {
      // A hover outside the tracked rectangle ends the current tip first, so the check below can
      // start tracking a new one in the same call.
      if (m_currentHoveringRectangle != Rectangle.Empty)
        if (!m_currentHoveringRectangle.Contains(cursorPosition))
          DismissTipWindow();
      if (m_currentHoveringRectangle == Rectangle.Empty)
      {
        WindowArea area = editor.GetArea(AreaKey);
        if (area.Window != null)
        {
          // The status square is tested first, so hovering over it never looks up a bar.
          Rectangle statusRectangle = GetStatusRectangle(area.Rectangle);
          if (statusRectangle.Contains(cursorPosition))
          {
            RichText text = GetStatusToolTipText(editor);
            CreateToolTip(text, editor, area.Window, statusRectangle);
            m_currentHoveringRectangle = statusRectangle;
            m_isHoveringOverStatusRectangle = true;
          }
          else
          {
            IRangeHighlighter el = GetHighlighterByCursorPosition(editor, cursorPosition);
            if (el != null)
            {
              // The tracked band spans the area's full width but is only two pixels high from the
              // cursor row, so moving up one pixel or down two dismisses the tip.
              Rectangle trackingRectangle = new Rectangle(area.Rectangle.Left, cursorPosition.Y, area.Rectangle.Width, 2);
              // A highlighter with no gutter text still gets the hand cursor and tracking, just no
              // tip.
              if (el.RightGutterText != null)
              {
                RichText text = CreateRichTextForTip(el.RightGutterText);
                CreateToolTip(text, editor, area.Window, trackingRectangle);
              }
              m_cursorSaved = Cursor.Current;
              Cursor.Current = m_cursorHand;
              m_isHoveringOverStatusRectangle = false;
              m_currentHoveringRectangle = trackingRectangle;
            }
          }
        }
      }
    }

    private Rectangle GetStatusRectangle(Rectangle rect)
    {
      // Builds a square whose side is the area width minus the border. A 16-pixel-wide area at the
      // origin gives a 12-by-12 square at (3, 4).
      return new Rectangle(
        rect.Left + STATUS_RECTANGLE_BORDER - 1, 
        rect.Top + STATUS_RECTANGLE_BORDER, 
        rect.Width - STATUS_RECTANGLE_BORDER, 
        rect.Width - STATUS_RECTANGLE_BORDER);
    }

    private void DrawHighlighters(IEditor editor, Graphics g, Rectangle errorStripeRectangle, System.Collections.IEnumerable highligters, EditorSettings editorSettings, int totalVisualLines, JetBrains.DataStructures.IntHashTable yPosToHighlighterMap)
    {
      foreach (IRangeHighlighter highlighter in highligters)
      {
        if (highlighter.IsValid)
        {
          int visualStartLine = editor.GetVisualPosition(highlighter.Range.StartOffset).VisualLine;
          Color gutterColor = editorSettings.GetGutterColor(highlighter.HighlightInfoType);
          // A highlighter whose type has no gutter colour is neither drawn nor recorded.
          if (gutterColor != Color.Empty)
          {
            int yPos = errorStripeRectangle.Top + (int)(errorStripeRectangle.Height*((double)visualStartLine/(double)totalVisualLines));
            IRangeHighlighter highest = (IRangeHighlighter)yPosToHighlighterMap[yPos];
            // A bar already at this y is drawn over and replaced in the map unless it is an ERROR
            // or ERROR_UNDERLINED highlighter. Error bars therefore stay on top, while other bars
            // give way to whichever comes later.
            if (highest == null || !IsHigherPriority(highest, highlighter))
            {
              m_penHighlighter.Color = gutterColor;
              g.FillRectangle(m_penHighlighter.Brush, new Rectangle(
                errorStripeRectangle.Left + ERROR_LINE_GAP, yPos,
                errorStripeRectangle.Width - 2*ERROR_LINE_GAP, ERROR_LINE_HEIGHT));
              // Click and hover lookups read this map.
              yPosToHighlighterMap[yPos] = highlighter;
            }
          }
        }
      }
    }

    private int GetTopVerticalScrollBarOffset(IEditor editor)
    {
      // Both offset helpers cast to VSEditor, so the editor has to be the Visual Studio
      // implementation.
      VSEditor vsEditor = (VSEditor) editor;
      // Keeps the stripe out of the height taken by the scroll bar's top arrow when the vertical
      // bar is shown.
      if (vsEditor.VerticalScrollBarPresents)
        return SystemInformation.VerticalScrollBarArrowHeight;
      else
        return 0;
    }

    private int GetBottomVerticalScrollBarOffset(IEditor editor)
    {
      VSEditor vsEditor = (VSEditor) editor;
      int offset = 0;
      if (vsEditor.VerticalScrollBarPresents)
        offset += SystemInformation.VerticalScrollBarArrowHeight;
      // The bottom offset also adds the horizontal scroll bar's height when that bar is shown.
      if (vsEditor.HorizontalScrollBarPresents)
        offset += SystemInformation.HorizontalScrollBarHeight;
      return offset;
    }

    public void Paint(IEditor editor, Graphics g, Rectangle rectangle)
    {
      // Recreated only when the size changes; Math.Max keeps each side at least 1 so a collapsed
      // area still gets a valid bitmap.
      if (m_bmpCurrent == null || m_bmpCurrent.Size != rectangle.Size)
      {
        if (m_bmpCurrent != null)
          m_bmpCurrent.Dispose();
        int width = Math.Max(1, rectangle.Width);
        int height = Math.Max(1, rectangle.Height);
        m_bmpCurrent = new Bitmap(width, height);
      }
      using(Graphics bmpGraphics = Graphics.FromImage(m_bmpCurrent))
      {
        Rectangle canvasRectangle = new Rectangle(0, 0, rectangle.Width, rectangle.Height);
        // status rectangle
        Rectangle statusRectangle = GetStatusRectangle(canvasRectangle);
        // The y just below the status square; the band above it is filled with the control colour
        // before the square is drawn.
        int shiftBelowStatusRect = statusRectangle.Y + statusRectangle.Height;
        bmpGraphics.FillRectangle(m_brushControl, new Rectangle(
          canvasRectangle.Left, canvasRectangle.Top, 
          canvasRectangle.Width, shiftBelowStatusRect));
        ControlPaint.DrawBorder3D(bmpGraphics, statusRectangle);
        PaintStatusRectangle(editor, bmpGraphics, Rectangle.Inflate(statusRectangle, -1, -1));
        // The stripe starts at the lower of the square's bottom and the top arrow offset; the gap
        // between them is filled with the control colour.
        int yTopScroll = Math.Max(
          shiftBelowStatusRect, canvasRectangle.Top + GetTopVerticalScrollBarOffset(editor));
        bmpGraphics.FillRectangle(m_brushControl, new Rectangle(
          canvasRectangle.Left, shiftBelowStatusRect, 
          canvasRectangle.Width, yTopScroll - shiftBelowStatusRect));
        Rectangle errorStripeRectangle = new Rectangle(
          canvasRectangle.Left, yTopScroll, 
          canvasRectangle.Width, 
          canvasRectangle.Bottom - yTopScroll);
        bmpGraphics.FillRectangle(m_brushControl, errorStripeRectangle);
        // Uses the visual line of the last character, plus one, as the line count, and treats an
        // empty document as offset 0; the zero check guards the division in DrawHighlighters.
        int lastPosition = editor.Document.GetTextLength() - 1;
        if (lastPosition < 0)
          lastPosition = 0;
        int totalVisualAreaHeight = editor.GetVisualPosition(lastPosition).VisualLine + 1;
        if (totalVisualAreaHeight == 0)
          totalVisualAreaHeight++;

        // Created on the first paint and stored on the editor; each later paint clears it, so it
        // holds only the bars from the current drawing.
        JetBrains.DataStructures.IntHashTable yPosToHighlighterMap = GetGutterMap(editor);
        if (yPosToHighlighterMap == null)
        {
          yPosToHighlighterMap = new JetBrains.DataStructures.IntHashTable();
          editor.PutData(ERROR_GUTTER_MAP_KEY, yPosToHighlighterMap);
        }
        else
          yPosToHighlighterMap.Clear();

        // paint error marks
        EditorSettings editorSettings = Shell.Shell.Instance.EditorManager.EditorSettings;
        // Bars are placed inside the stripe minus the bottom scroll-bar offset, so none falls
        // under the bottom arrow or the horizontal scroll bar.
        Rectangle markRegionRectangle = new Rectangle(
          errorStripeRectangle.Left, errorStripeRectangle.Top, 
          errorStripeRectangle.Width, errorStripeRectangle.Height - GetBottomVerticalScrollBarOffset(editor));

        ErrorEnumeration enumeration = new ErrorEnumeration(editor);
        if (enumeration != null)
        {
          // Error markers are drawn first, then the text highlighters under HIGHLIGHTERS_KEY; both
          // sets share the map, so the later set can replace non-error bars at the same y.
          DrawHighlighters(editor, bmpGraphics, markRegionRectangle, enumeration, editorSettings, totalVisualAreaHeight, yPosToHighlighterMap);
        }
        DrawHighlighters(editor, bmpGraphics, markRegionRectangle, editor.HighlightModel.GetHighlighters(Services.CodeInsight.Editor.Highlighting.TextHighlightingManager.HIGHLIGHTERS_KEY), editorSettings, totalVisualAreaHeight, yPosToHighlighterMap);
        // done - copy local buffer to screen
      }
      // Copying the finished bitmap in a single DrawImage call keeps the screen from showing a
      // half-drawn area.
      g.DrawImage(m_bmpCurrent, rectangle);
    }

    private static bool IsEditorUpToDate(IEditor editor)
    {
      // Highlighting counts as up to date for an editor only when its solution's manager has no
      // pass running for it.
      HighlightingManager highlightingManager = HighlightingManager.GetInstance(editor.Document.ProjectItem.GetSolution());
      return !highlightingManager.IsHighlightingInProgress(editor);
    }

    private static bool IsHigherPriority(IRangeHighlighter leftHighlighter, IRangeHighlighter rightHighlighter)
    {
      // The result depends only on the first highlighter's type: ERROR or ERROR_UNDERLINED gives
      // true.
      if (leftHighlighter.HighlightInfoType == HighlightInfoType.ERROR
        || leftHighlighter.HighlightInfoType == HighlightInfoType.ERROR_UNDERLINED)
        return true;
      else
        return false;
    }

    private RichText CreateRichTextForTip(string text)
    {
      // Tip text uses the UI tip font.
      RichTextParameters parameters = new RichTextParameters(UI.Fonts.FontsManager.Instance.TipFont);
      return new RichText(text, parameters);
    }

    private RichText GetStatusToolTipText(IEditor editor)
    {
      // Same order of checks as PaintStatusRectangle, so the tip text agrees with the square's
      // colour.
      if (!HighlightingSettingsManager.Instance.Settings.HighlightingEnabled)
        return CreateRichTextForTip(Resources.ResourcesMessages.GetAnalysisIsDisabled());
      if (!HighlightingManager.IsHighlightingSupported(editor.Document.ProjectItem))
        return CreateRichTextForTip(Resources.ResourcesMessages.GetAnalysisNotSupported());
      if (!IsEditorUpToDate(editor))
        return CreateRichTextForTip(Resources.ResourcesMessages.GetAnalysisInProgress());
      int errors, warnings;
      CheckAnalysisResults(editor, out errors, out warnings);
      // With 2 errors and 0 warnings the errors-only message is chosen.
      if (errors > 0 && warnings > 0)
        return CreateRichTextForTip(Resources.ResourcesMessages.GetAnalysisErrorsWarningsFound(errors, warnings));
      else if (errors > 0)
        return CreateRichTextForTip(Resources.ResourcesMessages.GetAnalysisErrorsFound(errors));
      else if (warnings > 0)
        return CreateRichTextForTip(Resources.ResourcesMessages.GetAnalysisWarningsFound(warnings));
      else
        return CreateRichTextForTip(Resources.ResourcesMessages.GetAnalysisNoErrorsWarningsFound());
    }

    public void UpdateStatusToolTip(IEditor editor)
    {
      // Only an open tip over the status square is refreshed; a stripe-bar tip keeps its text.
      if (m_currentTipWindow != null && m_currentTipWindow.IsActive && m_isHoveringOverStatusRectangle)
        m_currentTipWindow.TipText = GetStatusToolTipText(editor);
    }

    public void Dispose()
    {
      // Releases the off-screen bitmap that Paint creates and reuses.
      if (m_bmpCurrent != null)
        m_bmpCurrent.Dispose();
    }
  }
}
