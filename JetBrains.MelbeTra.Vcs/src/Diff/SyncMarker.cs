/*
 * SetDiffSegments stores the segments and asks for a repaint, and OnPaint turns each segment's
 * canvas ranges in both text controls into one band across the strip. Each band is placed by
 * subtracting each pane's current top, filled in a colour chosen by segment type, then outlined.
 */
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.TextControl.Graphics;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Vcs.Diff.Impl;

namespace JetBrains.MelbeTra.Vcs.Diff
{
  /// <summary>
  /// The strip between the two panes of a diff: each changed segment is a band from its lines in the
  /// old pane (left) to its lines in the new pane (right), as far down as each pane is scrolled.
  /// </summary>
  internal class SyncMarker : Control
  {
    private readonly ITextControl myOldTextControl;
    private readonly ITextControl myNewTextControl;
    private DiffSegment[] mySegments = new DiffSegment[0];

    public SyncMarker(ITextControl oldTextControl, ITextControl newTextControl)
    {
      myOldTextControl = oldTextControl;
      myNewTextControl = newTextControl;
      // Everything is drawn in OnPaint, and double buffering builds it off-screen before it is
      // shown.
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
      BackColor = Color.White;
    }

    public void SetDiffSegments(DiffSegment[] segments)
    {
      // The caller's array is kept as given, not copied.
      mySegments = segments;
      Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // Canvas ranges are measured from the top of the whole text, so subtracting the visible top
      // gives strip coordinates: a range starting at 300 with the pane scrolled to 250 is drawn at
      // y 50.
      float oldTop = myOldTextControl.ScrollingModel.GetVisibleArea().Top.Value;
      float newTop = myNewTextControl.ScrollingModel.GetVisibleArea().Top.Value;
      foreach (DiffSegment segment in mySegments)
      {
        TextRange oldRange = segment.CanvasRange(DiffSide.OLD);
        TextRange newRange = segment.CanvasRange(DiffSide.NEW);
        // The corners run old start, new start, new end, old end, so the band slants when the
        // panes are scrolled apart; Width - 1 keeps the right edge inside the control.
        PointF[] band = {
          new PointF(0, oldRange.StartOffset - oldTop), new PointF(Width - 1, newRange.StartOffset - newTop),
          new PointF(Width - 1, newRange.EndOffset - newTop), new PointF(0, oldRange.EndOffset - oldTop)};
        using (Brush brush = new SolidBrush(SegmentColor(segment.SegmentType)))
          e.Graphics.FillPolygon(brush, band);
        using (Pen pen = new Pen(DiffColor.LineColor))
          e.Graphics.DrawPolygon(pen, band);
      }
    }

    /// <summary>
    /// Any type other than ADDED or DELETED is drawn in the modified colour.
    /// </summary>
    private static Color SegmentColor(DiffSegmentType type)
    {
      switch (type)
      {
        case DiffSegmentType.ADDED:
          return DiffColor.AddedBlock;
        case DiffSegmentType.DELETED:
          return DiffColor.DeletedBlock;
      }
      return DiffColor.ModifiedBlock;
    }
  }
}
