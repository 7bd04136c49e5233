using System;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Editor.Impl
{
    /// <summary>
    /// <para>The document line index is a service that provides fast
    /// text offset to text coordinates and vice versa conversions.
    /// This implementation utilizes an array of start offsets of
    /// lines and builds it lazily. For get offset by coords query
    /// it just returns (array[ coords.Line ] + coords.Column)
    /// in constant time. Such queries as get coords by offset are
    /// processed by binary searches in O( log n ) time.</para>
    /// <para>Post condition of get y or get n methods is that returned
    /// value is valid, i.e. if -1 or null is returned,
    /// it means that point is outside document. Document is constrained
    /// to the maximum column value.</para>
    /// </summary>
    public class SimpleLineIndex : ILineIndex
    {
        /// <summary>
        /// Constructs line index object.
        /// </summary>
        public SimpleLineIndex()
        {
        }

        /// <summary>
        /// Searches line which contains the specified offset.
        /// </summary>
        /// <param name="offset">Offset to search line for.</param>
        /// <returns>Index of line contains the offset.</returns>
        private int FindLineByOffset( int offset )
        {
            // Line ranges are inclusive. Each EndOffset is the index of the line's '\n', or of the
            // last character for the final line. An offset equal to a line's EndOffset belongs to
            // that line. With no lines the result is 0.
            Logger.Assert( myLineBounds != null );

            if ( myLineCount == 0 )
            {
                return 0;
            }

            int i = 0;
            int j = myLineCount - 1;

            // Offsets at or past the final line's end, including the text length, map to the final
            // line.
            if ( offset >= myLineBounds[ j ].EndOffset )
            {
                return j;
            }

            // Now myLineBounds[ n ].startOffset <= offset < myDocumentSize.length

            // Invariant: myLines[ j ].startOffset <= offset < myLines[ i ].endOffset
            int k = ( i + j ) / 2;

            while ( i <= j )
            {
                k = ( i + j ) / 2;

                if ( offset >= myLineBounds[ k ].EndOffset )
                {
                    i = k + 1;
                }
                else if ( offset < myLineBounds[ k ].StartOffset )
                {
                    j = k - 1;
                }
                else
                {
                    return k;
                }
            }

            // The loop sends an offset equal to EndOffset to the right, so it can stop one line
            // too far. For lines [0,2] and [3,4], offset 2 ends with k = 1, and StartOffset 3 > 2
            // steps back to line 0.
            if ( myLineBounds[ k ].StartOffset > offset )
            {
                k--;
            }

            Logger.Assert( ( myLineBounds[ k ].StartOffset <= offset ) && !( offset > myLineBounds[ k ].EndOffset ) );
            return k;
        }

        /// <summary>
        /// Rebuilds line start offset index.
        /// </summary>
        /// <param name="startLine">Start line to invalidate.</param>
        private void RebuildIndex( TextRange range, int startLine )
        {
            // The range is inclusive at both ends. An EndOffset of -1 comes from an empty buffer
            // and adds no lines.
            if ( range.EndOffset < 0 )
            {
                return; // Buffer is empty.
            }
            int j;
            int startOffset = range.StartOffset;

            // The range's last character is not scanned, because the insert after the loop closes
            // the range with it. A '\n' there ends the last line instead of opening an empty one.
            // For "ab\ncd" the range (0,4) yields (0,2) and (3,4).
            for ( j = range.StartOffset; j < range.EndOffset; j++ )
            {
                if ( myBuffer[ j ] == '\n' )
                {
                    // Inserting at startLine places the new lines before any kept lines that
                    // follow the rebuilt region.
                    myLineBounds.Insert( startLine, new TextRange( startOffset, j ) );
                    startOffset = j + 1;
                    startLine++;
                }
            }

            myLineBounds.Insert( startLine, new TextRange( startOffset, range.EndOffset ) );
        }

        /// <summary>
        /// Forces algorithm to build index.
        /// </summary>
        private void BuildIndex()
        {
            // The index is built once per buffer, and SetBuffer clears it to force a rebuild. With
            // no buffer the index stays null.
            if ( ( myBuffer == null ) || ( myLineBounds != null ) )
            {
                return;
            }
            myLineBounds = new TextRangeArrayList();
            // Length - 1 because range ends are inclusive, so an empty buffer gives -1.
            RebuildIndex( new TextRange( 0, myBuffer.Length - 1 ), 0 );
            myLineCount = myLineBounds.Count;
        }

        #region ILineIndex Members

        /// <summary>
        /// Converts text offset to document coordinates.
        /// </summary>
        /// <param name="offset">Text offset relative to document beginning.</param>
        /// <returns>The corresponding pair of coordinates.</returns>
        /// <remarks>
        /// The complexity is O( log n ), where 'n' is a lines
        /// count in the document.
        /// </remarks>
        public DocumentCoords GetCoordsByOffset( int offset )
        {
            BuildIndex();
            int line = FindLineByOffset( offset );
            // An empty buffer has no line bounds: its one line starts at 0.
            if ( myLineCount == 0 )
            {
                return new DocumentCoords( line, offset );
            }
            // The column is the distance from the line start; offset 5 in "ab\ncd" gives line 1,
            // column 2.
            return new DocumentCoords( line, offset - myLineBounds[ line ].StartOffset );
        }

        /// <summary>
        /// Converts document coordinates to text offset.
        /// </summary>
        /// <param name="coords">Document coordinates.</param>
        /// <returns>The corresponding text offset, or -1 if the line is out of document.</returns>
        /// <remarks>
        /// The complexity is O(1) - constant.
        /// </remarks>
        public int GetOffsetByCoords( DocumentCoords coords )
        {
            BuildIndex();
            int line = coords.Line;
            int column = coords.Column;
            // Only lines past the end give -1. The column is added without checking it against the
            // line length.
            if ( line >= myLineCount )
            {
                return -1;
            }

            return myLineBounds[ line ].StartOffset + column;
        }

        /// <summary>
        /// Returns start text offset of the specified line.
        /// </summary>
        /// <param name="line">Line number.</param>
        /// <returns>Start text offset of the specified line.</returns>
        /// <exception cref="ArgumentOutOfRangeException">The line is out of document.</exception>
        public int GetLineStartOffset( int line )
        {
            BuildIndex();
            if ( ( line < 0 ) || ( line >= myLineCount ) )
            {
                throw new ArgumentOutOfRangeException( "line" );
            }
            return myLineBounds[ line ].StartOffset;
        }

        /// <summary>
        /// Returns end text offset of the specified line.
        /// </summary>
        /// <param name="line">Line number.</param>
        /// <returns>End text offset of the specified line.</returns>
        /// <exception cref="ArgumentOutOfRangeException">The line is out of document.</exception>
        public int GetLineEndOffset( int line )
        {
            BuildIndex();
            if ( ( line < 0 ) || ( line >= myLineCount ) )
            {
                throw new ArgumentOutOfRangeException( "line" );
            }
            return myLineBounds[ line ].EndOffset;
        }

        /// <summary>
        /// Returns lines count.
        /// </summary>
        /// <returns>Lines count in the document.</returns>
        public int GetLineCount()
        {
            BuildIndex();
            return myLineCount;
        }

        /// <summary>
        /// Updates data structure after a document change.
        /// </summary>
        /// <param name="args">Event arguments that describes
        /// the document change.</param>
        public void UpdateByChange( DocumentChangeEventArgs args )
        {
            // With no index, or the index of an empty buffer (which has no line to patch), the
            // next query builds the index from the current buffer.
            if ( myLineBounds == null || myLineCount == 0 )
            {
                myLineBounds = null;
                return; // We have no cached line index at all.
            }
            // myBuffer must already hold the new text while myLineBounds still holds the old
            // offsets. Lines are found by old offsets and rebuilt from the new characters.
            int startOffset = args.StartOffset;
            int lastOffset = args.StartOffset + args.OldLength - 1;

            // A pure insertion has OldLength 0, which puts lastOffset one before the start, so it
            // is clamped to the start.
            if ( lastOffset < args.StartOffset )
            {
                lastOffset = args.StartOffset;
            }
            int startLine = FindLineByOffset( startOffset );

            int endLine = FindLineByOffset( lastOffset );
            int startDocumentOffset = myLineBounds[ startLine ].StartOffset;
            int delta = args.NewLength - args.OldLength;

            // One more line is taken because deleting the '\n' that ends endLine joins it with the
            // next line. Deleting offset 2 of "ab\ncd\nef" (lines [0,2],[3,5],[6,7]) widens lines
            // 0..0 to 0..1, shifts [6,7] to [5,6], and rebuilds (0,4) as [0,4].
            if ( endLine < ( myLineCount - 1 ) )
            {
                endLine++;
            }
            // The shift must come first, because endDocumentOffset reads the next line's start and
            // needs it in new-text offsets. myLineCount still equals the list count here.
            ShiftOffsets( endLine + 1, delta );
            // This is the exclusive end of the rebuilt region: the start of the first untouched
            // line, or the buffer end.
            int endDocumentOffset = ( endLine < ( myLineBounds.Count - 1 ) ) ? myLineBounds[ endLine + 1 ].StartOffset : myBuffer.Length;

            if ( ( myLineCount > 0 )
                && ( endLine >= startLine ) )
            {
                myLineBounds.RemoveRange( startLine, endLine - startLine + 1 );
            }
            RebuildIndex( new TextRange( startDocumentOffset, endDocumentOffset - 1 ), startLine );
            myLineCount = myLineBounds.Count;
        }

        /// <summary>
        /// Set's buffer.
        /// </summary>
        /// <param name="buffer">Buffer instance.</param>
        public void SetBuffer( IBuffer buffer )
        {
            // The next query rebuilds the index lazily for the new buffer.
            myBuffer = buffer;
            myLineBounds = null;
        }

        public string GetLine( int line )
        {
            BuildIndex();

            int start = myLineBounds[ line ].StartOffset;
            int end = myLineBounds[ line ].EndOffset;

            // A '\r' just before the end offset is dropped, so CRLF and LF lines give the same
            // text. The end > start test keeps a line holding only '\n' from reading the previous
            // line's character.
            int trimEnd = ( ( end > start ) && ( myBuffer[ end - 1 ] == '\r' ) ) ? end - 1 : end;

            return myBuffer.GetText( new TextRange( start, trimEnd ) );
        }

        #endregion

        /// <summary>
        /// Shifts start offsets with the specified delta.
        /// </summary>
        /// <param name="startLine">Line to start shifting from.</param>
        /// <param name="delta">Delta to shift the that offsets with.</param>
        private void ShiftOffsets( int startLine, int delta )
        {
            for ( int i = startLine; i < myLineCount; i++ )
            {
                myLineBounds[ i ] = myLineBounds[ i ].Move( delta );
            }
        }

        /// <summary>
        /// Validates document line index.
        /// </summary>
        [System.Diagnostics.Conditional( "HARD_DEBUG" ) ]
        public void Validate()
        {
            // Calls are compiled away unless HARD_DEBUG is defined where this method is called.
            Logger.Assert( ( myLineCount >= 0 ) && !( myLineCount > myLineBounds.Count ) );

            int previousEndOffset = -1;
            for ( int i = 0; i < myLineCount; i++ )
            {
                TextRange range = myLineBounds[ i ];
                Logger.Assert( range.StartOffset == ( previousEndOffset + 1 ) ); // Check that no offsets were lost.
                Logger.Assert( range.EndOffset >= range.StartOffset );
                Logger.Assert( ( myBuffer[ range.EndOffset ] == '\n' ) || range.EndOffset == myBuffer.Length - 1 );
                previousEndOffset = range.EndOffset;
            }
            int lineNumber = 0;

            // The n-th '\n' in the buffer must be the end offset of line n.
            for ( int i = 0; i < myBuffer.Length; i++ )
            {
                if ( myBuffer[ i ] == '\n' )
                {
                    Logger.Assert( lineNumber < myLineCount );
                    Logger.Assert( myLineBounds[ lineNumber ].EndOffset == i );
                    lineNumber++;
                }
            }
        }

        #region Private data

        /// <summary>
        /// Describes line bounds.
        /// </summary>
        private TextRangeArrayList myLineBounds;

        /// <summary>
        /// Lines count in the document.
        /// </summary>
        private int myLineCount;

        /// <summary>
        /// Document data buffer.
        /// </summary>
        private IBuffer myBuffer;

        #endregion
    }
}
