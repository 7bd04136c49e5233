using System;

using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Editor.RangeMarkers;

namespace JetBrains.MelbeTra.Editor.Impl.RangeMarkers
{
    /// <summary>
    /// General purpose implementation of IRangeMarker.
    /// Doesn't support adding user data to range.
    /// </summary>
    internal partial class RangeMarker : IRangeMarker
    {
        /// <summary>
        /// Constructs range marker.
        /// </summary>
        /// <param name="document">Document to use for this range.</param>
        /// <param name="range">Document range to create range marker for.</param>
        public RangeMarker( IDocument document, TextRange range )
        {
            // Null is rejected before RangeMarkersManager registers the marker.
            if ( document == null )
            {
                throw new ArgumentNullException( "document" );
            }
            myDocument = document;
            myRange = range;
            myIsValid = true;
        }

        #region IRangeMarker Members

        /// <summary>
        /// Current document range of the marker.
        /// </summary>
        public TextRange Range
        {
            get
            {
                // Pending document changes are applied first, so the range reflects every edit
                // made so far.
                RangeMarkersManager.Instance.DispatchPendingEvents( this );
                return myRange;
            }
        }

        /// <summary>
        /// Document the marker has been issued for. Immutable.
        /// </summary>
        public IDocument Document
        {
            get
            {
                return myDocument;
            }
        }

        /// <summary>
        /// Marker validity flag.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // As with Range, pending changes may invalidate the marker before the flag is
                // read.
                RangeMarkersManager.Instance.DispatchPendingEvents( this );
                return myIsValid;
            }
        }

        /// <summary>
        /// Handle change of a document the range marker was issued for.
        /// </summary>
        public void NotifyDocumentChanged( DocumentChangeEventArgs e )
        {
            // Invalidation is permanent, so an invalid marker ignores all later changes.
            if ( !myIsValid )
            {
                return;
            }
            if ( e.Document == Document )
            {
                DocumentChanged( e );
                if ( myIsValid )
                {
                    // After the update the range must run forward and lie inside the text, with
                    // the end allowed to equal the text length. Anything else invalidates the
                    // marker.
                    if ( ( myRange.StartOffset > myRange.EndOffset ) || ( myRange.StartOffset < 0 ) || ( myRange.EndOffset > myDocument.GetTextLength() ) )
                    {
                        myIsValid = false;
                    }
                }
            }
        }

        #endregion

        #region Additional

        /// <summary>
        /// Greedy to left flag.
        /// </summary>
        public bool IsGreedyToLeft
        {
            get
            {
                return myIsGreedyToLeft;
            }
            set
            {
                myIsGreedyToLeft = value;
            }
        }

        /// <summary>
        /// Greedy to right flag.
        /// </summary>
        public bool IsGreedyToRight
        {
            get
            {
                return myIsGreedyToRight;
            }
            set
            {
                myIsGreedyToRight = value;
            }
        }

        #endregion

        private IDocument myDocument;
        private TextRange myRange;
        private bool myIsValid;
        private bool myIsGreedyToLeft;
        private bool myIsGreedyToRight;
    }
}
