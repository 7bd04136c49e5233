using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Editor.Impl.RangeMarkers
{
    internal partial class RangeMarker
    {
        /// <summary>
        /// Moves the range along with a change of its document. A change before the range shifts
        /// it, one inside it resizes it, one after it leaves it alone; text inserted at an end is
        /// taken in only when the marker is greedy to that side, and text inserted at an empty
        /// marker goes after it unless it is greedy (the templates mark a place so and then insert
        /// there). A change that crosses an end of the range invalidates the marker.
        /// </summary>
        private void DocumentChanged( DocumentChangeEventArgs e )
        {
            int start = e.StartOffset;
            int oldEnd = start + e.OldLength;
            int delta = e.NewLength - e.OldLength;
            int rangeStart = myRange.StartOffset;
            int rangeEnd = myRange.EndOffset;
            bool insertion = e.OldLength == 0;

            if ( oldEnd < rangeStart || ( oldEnd == rangeStart && !( insertion && ( myIsGreedyToLeft || rangeStart == rangeEnd ) ) ) )
            {
                myRange = new TextRange( rangeStart + delta, rangeEnd + delta );
            }
            else if ( start > rangeEnd || ( start == rangeEnd && !( insertion && myIsGreedyToRight ) ) )
            {
            }
            else if ( start >= rangeStart && oldEnd <= rangeEnd )
            {
                myRange = new TextRange( rangeStart, rangeEnd + delta );
            }
            else
            {
                myIsValid = false;
            }
        }
    }
}
