/*
 * Finds the error highlighter to jump to from a caret offset, for next-error and previous-error
 * navigation. GetRangeMarker walks the editor's ErrorEnumeration and keeps the best valid,
 * non-ignorable highlighter that lies on the wanted side of the offset, ranked by the subclass's
 * IsBetter. If no highlighter qualifies, a second pass drops the side test so the search wraps
 * round. NextErrorHandler wants markers that start after the offset, and PreviousErrorHandler
 * wants markers that end before it.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
  public abstract class NextPreviousErrorHandler
  {
    private IEditor myEditor;
    /// <summary>
    /// Caret offset the search is measured from; it is protected so that the subclasses' IsSuitable
    /// can compare against it.
    /// </summary>
    protected int myOffset;

    protected NextPreviousErrorHandler( IEditor editor, int offset )
    {
      myEditor = editor;
      myOffset = offset;
    }


    public IRangeMarker GetRangeMarker( )
    {
      IEnumerable errorEnumerator = new ErrorEnumeration( myEditor );
      IRangeMarker currentAttr = null;

      // search for suitable error
      foreach ( IRangeHighlighter attribute in errorEnumerator )
      {
        if ( attribute.IsValid && !IsIgnorable( attribute ) &&
          IsSuitable( attribute ) && IsBetter( attribute, currentAttr ) )
        {
          currentAttr = attribute;
        }
      }

      // if no suitable error found, take the best of all errors
      if ( currentAttr == null )
      {
        // Second pass without IsSuitable, so the search wraps: Next ends on the earliest error in
        // the document and Previous ends on the latest one.
        foreach ( IRangeHighlighter attribute in errorEnumerator )
        {
          if ( attribute.IsValid && !IsIgnorable( attribute ) &&
            IsBetter( attribute, currentAttr ) )
          {
            currentAttr = attribute;
          }
        }
      }

      return currentAttr;
    }

    /// <summary>
    /// Implements, overrides and hides markers are skipped in both passes, so they can never be a
    /// navigation target.
    /// </summary>
    private bool IsIgnorable( IRangeHighlighter highlighter )
    {
      HighlightInfoType type = highlighter.HighlightInfoType;

      return ( ( type == HighlightInfoType.IMPLEMENTS ) ||
        ( type == HighlightInfoType.OVERRIDES ) ||
        ( type == HighlightInfoType.IMPLEMENTS_AND_OVERRIDES ) ||
        ( type == HighlightInfoType.HIDES ) ||
        ( type == HighlightInfoType.IMPLEMENTS_AND_HIDES ) );
    }

    protected abstract bool IsSuitable( IRangeMarker marker );
    protected abstract bool IsBetter( IRangeMarker first, IRangeMarker second );
  }


  public class NextErrorHandler : NextPreviousErrorHandler
  {
    public NextErrorHandler( IEditor editor, int offset )
      : base( editor, offset )
    {
    }


    protected override bool IsSuitable( IRangeMarker marker )
    {
      // The start must be strictly after the offset, so a marker beginning exactly at the caret is
      // not counted as the next one.
      return ( marker.Range.StartOffset > myOffset );
    }

    protected override bool IsBetter( IRangeMarker first, IRangeMarker second )
    {
      // first wins when it ends at or before second starts, so the earliest marker is kept; e.g.
      // with offset 10, markers 20..25 and 30..32 both qualify and 20..25 stays. Overlapping
      // markers don't replace each other, so the first one seen stays.
      return ( ( second == null ) ||
        ( first.Range.EndOffset <= second.Range.StartOffset ) );
    }
  }


  public class PreviousErrorHandler : NextPreviousErrorHandler
  {
    public PreviousErrorHandler( IEditor editor, int offset )
      : base( editor, offset )
    {
    }


    protected override bool IsSuitable( IRangeMarker marker )
    {
      // The end must be strictly before the offset, so a marker ending exactly at the caret is
      // excluded.
      return ( marker.Range.EndOffset < myOffset );
    }

    protected override bool IsBetter( IRangeMarker first, IRangeMarker second )
    {
      // Mirror of NextErrorHandler: first wins when it starts at or after second ends, so the
      // marker nearest before the offset is kept.
      return ( ( second == null ) ||
        ( first.Range.StartOffset >= second.Range.EndOffset ) );
    }
  }
}
