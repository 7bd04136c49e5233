/*
 * Tracks the word being completed in an editor: a range marker, greedy on both sides, spans the
 * whole word, and a stored evaluation offset splits it into a prefix before and the rest after.
 * The constructor records the caret's initial distance from the range start, creates the marker
 * and subscribes to caret moves. Each caret move refreshes the stored offset and raises Changed.
 * Reading Prefix can enlarge the marker when the offset has moved past its end. Dispose removes
 * the caret subscription.
 */
using System;

using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Util;

namespace MelbeTra
{
  public class PrefixTracker : IDisposable
  {
    private IEditor myEditor;
    private IRangeMarker myRangeMarker;
    /// <summary>
    /// Caret distance from the range start at construction; e.g. a range starting at 100 with the
    /// caret at 103 gives 3.
    /// </summary>
    private int myInitialLength = 0;
    private EventHandler changed;
    /// <summary>
    /// Offset from CodeCompletionUtil.GetListEvaluationOffset, refreshed on each caret move; Prefix
    /// and Position are measured up to it.
    /// </summary>
    private int myLastOffset;
    private bool myDontAllowLessThanInitial = false;

    public TextRange FullRange
    {
      get
      {
        // Once the marker is invalid, every property reports InvalidRange, -1 or null.
        if ( !myRangeMarker.IsValid )
        {
          return TextRange.InvalidRange;
        }

        return myRangeMarker.Range;
      }
    }

    public TextRange PrefixRange
    {
      get
      {
        if ( ( !myRangeMarker.IsValid ) || ( Prefix == null ) )
        {
          return TextRange.InvalidRange;
        }

        int startOffset = myRangeMarker.Range.StartOffset;

        // Reads Prefix, which may first enlarge the marker, and spans that many characters from
        // the range start.
        return new TextRange( startOffset, startOffset + Prefix.Length );
      }
    }

    public int Position
    {
      get
      {
        if ( !myRangeMarker.IsValid )
        {
          return -1;
        }

        // Negative when the stored offset lies before the range start.
        return myLastOffset - myRangeMarker.Range.StartOffset;
      }
    }

    public string Prefix
    {
      get
      {
        if ( !myRangeMarker.IsValid )
        {
          return null;
        }

        int offset = myLastOffset;

        if ( myRangeMarker.Range.StartOffset > offset )
        {
          return null;
        }

        if ( myRangeMarker.Range.EndOffset < offset )
        {
          // Extends the range to the offset and keeps its start, e.g. 100..103 with offset 105
          // becomes 100..105, so the prefix can include text past the old end.
          SetRangeMarker( new TextRange( myRangeMarker.Range.StartOffset,
            offset ) );
        }

        // e.g. an initial length of 3 with Position 2, after a character was deleted, gives null.
        if ( myDontAllowLessThanInitial && ( Position < myInitialLength ) )
        {
          return null;
        }

        return String.Substring( 0, offset - myRangeMarker.Range.StartOffset );
      }
    }

    public string String
    {
      get
      {
        if ( !myRangeMarker.IsValid )
        {
          return null;
        }

        return myEditor.Document.GetText( myRangeMarker.Range );
      }
    }

    public event EventHandler Changed
    {
      // Synchronized accessors lock on the instance, so concurrent subscriptions don't overwrite
      // each other's delegate combination.
      [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
      add
      {
        changed += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
      remove
      {
        changed -= value;
      }
    }

    public bool DontAllowLessThanInitial
    {
      get { return myDontAllowLessThanInitial; }
      set { myDontAllowLessThanInitial = value; }
    }

    public PrefixTracker( IEditor editor, TextRange textRange )
    {
      myEditor = editor;
      myInitialLength = editor.CaretModel.GetOffset( ) - textRange.StartOffset;
      myLastOffset = CodeCompletionUtil.GetListEvaluationOffset( editor );

      SetRangeMarker( textRange );

      myEditor.CaretModel.CaretMoved += new CaretMovedEventHandler(
        CaretMoved );
      myEditor.Document.DocumentChanged += new
        DocumentChangedEventHandler( Document_DocumentChanged );
    }

    private void CaretMoved( CaretMovedEventArgs e )
    {
      myLastOffset = CodeCompletionUtil.GetListEvaluationOffset( myEditor );
      InvokeChanged( );
    }

    private void InvokeChanged( )
    {
      if ( changed != null )
      {
        changed.Invoke( this, EventArgs.Empty );
      }
    }

    private void SetRangeMarker( TextRange textRange )
    {
      myRangeMarker = myEditor.Document.CreateRangeMarker( textRange );
      // Greedy on both sides, so text typed at either edge of the word extends the range.
      myRangeMarker.IsGreedyToLeft = true;
      myRangeMarker.IsGreedyToRight = true;
    }

    #region IDisposable Members

    public void Dispose( )
    {
      myEditor.CaretModel.CaretMoved -= new CaretMovedEventHandler( CaretMoved );
    }

    #endregion

    private void Document_DocumentChanged( DocumentChangeEventArgs d )
    {
    }
  }
}
