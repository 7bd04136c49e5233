/*
 * Groups line-level diff fragments into display segments for an old and a new text control.
 * DiffSegmentBuilder.Execute joins each run of consecutive non-equal fragments into one segment.
 * When a new segment overlaps the previous one on either side, it is merged into that previous
 * segment. Each line range is turned into a vertical canvas range through the control's
 * offset-to-visual-to-canvas mapping. The fragments must already carry OldLineRange and
 * NewLineRange as document line numbers, and Segments holds nothing until Execute has run.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.TextControl.Graphics;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Vcs.Diff.Impl;

namespace JetBrains.MelbeTra.Vcs.Diff
{
  internal class DiffSegment
  {
    readonly TextRange myOldDocumentLineRange;
    readonly TextRange myOldCanvasRange;
    readonly TextRange myNewCanvasRange;
    readonly TextRange myNewDocumentLineRange;
    readonly DiffSegmentType mySegmentType;

    public DiffSegment(
      TextRange oldDocumentLineRange, TextRange oldCanvasRange,
      TextRange newDocumentLineRange, TextRange newCanvasRange,
      DiffSegmentType segmentType)
    {
      myOldDocumentLineRange = oldDocumentLineRange;
      myOldCanvasRange = oldCanvasRange;
      myNewDocumentLineRange = newDocumentLineRange;
      myNewCanvasRange = newCanvasRange;

      mySegmentType = segmentType;
    }

    /// <summary>
    /// Any side other than OLD or NEW yields TextRange.InvalidRange.
    /// </summary>
    public TextRange DocumentLineRange(DiffSide side)
    {
      switch (side)
      {
        case DiffSide.OLD:
          return myOldDocumentLineRange;
        case DiffSide.NEW:
          return myNewDocumentLineRange;
      }
      return TextRange.InvalidRange;
    }

    public TextRange CanvasRange(DiffSide side)
    {
      switch (side)
      {
        case DiffSide.OLD:
          return myOldCanvasRange;
        case DiffSide.NEW:
          return myNewCanvasRange;
      }
      return TextRange.InvalidRange;
    }

    public DiffSegmentType SegmentType
    {
      get
      {
        return mySegmentType;
      }
    }
  }

  internal class DiffSegmentBuilder
  {
    readonly ITextControl myOldTextControl;
    readonly ITextControl myNewTextControl;
    readonly JetBrains.MelbeTra.Vcs.Diff.LineDiffFragment[] myFragments;

    /// <summary>
    /// Builds a new array on every read, so callers cannot change the builder's list.
    /// </summary>
    public DiffSegment[] Segments
    {
      get
      {
        return (DiffSegment[]) mySegments.ToArray(typeof (DiffSegment));
      }
    }

    System.Collections.ArrayList mySegments = new System.Collections.ArrayList();

    public DiffSegmentBuilder(
      ITextControl oldTextControl, ITextControl newTextControl,
      JetBrains.MelbeTra.Vcs.Diff.LineDiffFragment[] fragments)
    {
      myOldTextControl = oldTextControl;
      myNewTextControl = newTextControl;
      myFragments = fragments;
    }

    public void Execute()
    {
      for (int i = 0; i < myFragments.Length; i++)
      {
        DiffFragmentType type = myFragments[i].Type;
        if (type == DiffFragmentType.EQUAL) continue;

        // Scans forward to the next EQUAL fragment or to the end, so the run is [i, start). A run
        // that mixes fragment types is treated as MODIFIED, for example ADDED followed by DELETED.
        int start = i + 1;
        for (; start < myFragments.Length; start++)
        {
          DiffFragmentType nextType = myFragments[start].Type;
          if (nextType == DiffFragmentType.EQUAL)
            break;
          if (type != nextType)
            type = DiffFragmentType.MODIFIED;
        }

        // The run's combined line range goes from the first fragment's start to the last
        // fragment's end, on each side.
        TextRange oldDocumentLineRange = new TextRange(
          myFragments[i].OldLineRange.StartOffset,
          myFragments[start - 1].OldLineRange.EndOffset);
        TextRange newDocumentLineRange = new TextRange(
          myFragments[i].NewLineRange.StartOffset,
          myFragments[start - 1].NewLineRange.EndOffset);

        TextRange oldCanvasRange = CalcCanvasRange(myOldTextControl, oldDocumentLineRange);
        TextRange newCanvasRange = CalcCanvasRange(myNewTextControl, newDocumentLineRange);

        // MODIFIED is the default, so it covers both real MODIFIED runs and mixed runs.
        DiffSegmentType segmentType = DiffSegmentType.MODIFIED;
        switch (type)
        {
          case DiffFragmentType.ADDED:
            segmentType = DiffSegmentType.ADDED;
            break;
          case DiffFragmentType.DELETED:
            segmentType = DiffSegmentType.DELETED;
            break;
        }

        DiffSegment segment = 
          new DiffSegment(
            oldDocumentLineRange, oldCanvasRange,
            newDocumentLineRange, newCanvasRange,
            segmentType);

        // When the new segment overlaps the previous one on either side, the previous one is
        // replaced by a segment spanning from its own start to the new end. The kind survives the
        // merge only if both segments have the same kind.
        if (mySegments.Count > 0)
        {
          DiffSegment lastSegment = (DiffSegment) mySegments[mySegments.Count-1];
          if (lastSegment.DocumentLineRange(DiffSide.OLD).Intersects( segment.DocumentLineRange(DiffSide.OLD) )
              || lastSegment.DocumentLineRange(DiffSide.NEW).Intersects(segment.DocumentLineRange(DiffSide.NEW)))
          {
            DiffSegment mergedSegment = new DiffSegment(
              new TextRange(lastSegment.DocumentLineRange(DiffSide.OLD).StartOffset, segment.DocumentLineRange(DiffSide.OLD).EndOffset),
              new TextRange(lastSegment.CanvasRange(DiffSide.OLD).StartOffset, segment.CanvasRange(DiffSide.OLD).EndOffset),
              new TextRange(lastSegment.DocumentLineRange(DiffSide.NEW).StartOffset, segment.DocumentLineRange(DiffSide.NEW).EndOffset),
              new TextRange(lastSegment.CanvasRange(DiffSide.NEW).StartOffset, segment.CanvasRange(DiffSide.NEW).EndOffset),
              lastSegment.SegmentType==segment.SegmentType ? segment.SegmentType : DiffSegmentType.MODIFIED);
            mySegments[mySegments.Count-1] = mergedSegment;
          }
          else
          {
            mySegments.Add(segment);
          }
        }
        else
        {
          mySegments.Add(segment);
        }

        // start points at an EQUAL fragment or past the end, and the loop's i++ steps over it.
        i = start;
      }
    }

    private TextRange CalcCanvasRange(ITextControl control, TextRange lineRange)
    {
      int line = lineRange.StartOffset;
      if (line == control.Document.GetLineCount())
      {
        Logger.Assert(lineRange.Length == 0);
        return new TextRange( (int) CalcLineCanvasRect(control, line - 1).Bottom.Value);
      }
      
      int start = (int) CalcLineCanvasRect(control, lineRange.StartOffset).Top.Value;
      if (lineRange.Length == 0 )
      {
        return new TextRange(start);
      }

      int end = (int) CalcLineCanvasRect(control, lineRange.EndOffset-1).Bottom.Value;
      return new TextRange(start, end);
    }

    /// <summary>
    /// Uses the canvas rectangle of the line's first character as the rectangle of the whole line.
    /// </summary>
    private Rect CalcLineCanvasRect(ITextControl control, int line)
    {
      int offset = control.Document.GetLineStartOffset(line);
      VisualPosition position = control.OffsetToVisual(offset);
      Rect rectVisual = control.VisualToCanvasRect(position);
      return rectVisual;
    }
  }
}
