/*
 * Tracks one textual search hit in an open document. The constructor snapshots the location
 * strings, read/write flags, line text, coordinates and a line-relative highlight range. It places
 * a range marker over the hit so that later positions follow edits. It also subscribes to the
 * document's change event; once the marked text is edited or the marker becomes invalid, the node
 * marks itself invalid and raises Changed at most once. Dispose detaches that handler; until then
 * the document's event holds a reference to the node.
 */
using System;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using NodeType=JetBrains.MelbeTra.IDE.Search.FindResults.NodeType;

namespace MelbeTra.FindResults.Views.Nodes
{
    /// <summary>
    /// Summary description for OccurenceNode.
    /// </summary>
    internal class OccurenceNode : JetBrains.MelbeTra.IDE.Search.FindResults.IOccurenceNode, IDisposable, INavigable
    {
        /// <summary>
        /// Created over the item's result range; its Range moves with edits, so navigation stays on
        /// the hit when text before it changes.
        /// </summary>
        private IRangeMarker myRangeMarker;

        // Search resul item
        private TextualFindResultItem myItem;

        private NodeType myType;
        
        private TextRange myHighlightRange;
        
        /// <summary>
        /// Text under the marker at construction, compared with the current text to detect edits to
        /// the hit itself.
        /// </summary>
        private string myRangeMarkerText;

        private string myLocation;
        
        private string myPresentableLocation;

        private string myLineText;

        /// <summary>
        /// Snapshot taken at construction; unlike NavigationRange it does not move with later
        /// edits.
        /// </summary>
        private DocumentCoords myCoords;

        public event EventHandler Changed;

        public IRangeMarker RangeMarker
        {
            get
            {
                return myRangeMarker;
            }
        }

        public TextRange HighlightRange
        {
            get 
            {
                return myHighlightRange;
            }
        }

        #region Public Properties
        
        public string Location
        {
            get { return myLocation;  }
        }
        
        public string PresentableLocation
        {
            get { return myPresentableLocation;  }
        }

        public TextRange ResultRange
        {
            get
            {
                return myItem.ResultRange;
            }
        }

        public DocumentCoords Coords
        {
            get
            {
                return myCoords;
            }
        }

        public NodeType Type
        {
            get
            {
                return myType;
            }
        }

        public string LineText
        {
            get 
            {
                return myLineText;
            }
        }
        #endregion

        #region Members

        private void InvokeNodeChangedEvent() 
        {
            if( Changed != null )
            {
                Changed( this, EventArgs.Empty );
            }
        }

        private string RangeText
        {
            get 
            {
              if( ! RangeMarker.IsValid )
              {
                  return null;
              }

              return RangeMarker.Document.GetText(RangeMarker.Range);
            }
        }

        private bool myIsValid = true;

        public bool IsValid
        {
            get { return myIsValid; }
        }


        /// <summary>
        /// The decision rests on the marker's validity and on whether its text still equals the
        /// snapshot, not on the passed range. After the first true result myIsValid stays false, so
        /// later changes return false and Changed is not raised again.
        /// </summary>
        private bool DoesAffect(TextRange range)
        {
            if( myIsValid )
            {
                if( ! RangeMarker.IsValid || RangeText != myRangeMarkerText )
                {
                    myIsValid = false;
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        #endregion

        public OccurenceNode( TextualFindResultItem item )
        {
            IDocument document = Shell.Instance.DocumentManager.GetDocument( item.ProjectItem );
            myRangeMarker = document.CreateRangeMarker( item.ResultRange );
            myItem = item;

            myLocation = myItem.ProjectItem.Location;
            myPresentableLocation = myItem.ProjectItem.GetPresentableProjectPath();

            // Flags are ORed, so an item that is both read and written carries Read | Write.
            if( JetBrains.MelbeTra.Psi.Search.FindResultUtil.IsRead(item) )
                myType |= NodeType.Read;
            
            if( JetBrains.MelbeTra.Psi.Search.FindResultUtil.IsWrite(item) )
                myType |= NodeType.Write;

            myRangeMarkerText = RangeText;

            // RepresentationRange is relative to the result range: with the marker starting at
            // offset 120 and a representation start of 4, the coordinates are those of offset 124.
            myCoords = RangeMarker.Document.GetCoordsByOffset(RangeMarker.Range.StartOffset + myItem.RepresentationRange.StartOffset);
            myLineText = RangeMarker.Document.GetLine( Coords.Line );
          
            int lineStartOffset = RangeMarker.Document.GetLineStartOffset( Coords.Line );

            // Converts to a position inside myLineText: a marker start of 120, a line start of 100
            // and a representation of [4,10) give [24,30).
            myHighlightRange = myItem.RepresentationRange.Move(myRangeMarker.Range.StartOffset - lineStartOffset );

            // Subscribed last, after all snapshots are taken, and removed only in Dispose.
            document.DocumentChanged += new DocumentChangedEventHandler( OnDocumentChanged );
        }

        #region Document Events

        private void OnDocumentChanged(DocumentChangeEventArgs e)
        {
            if (DoesAffect(new TextRange(e.StartOffset, e.StartOffset + e.OldLength)))
            {
                InvokeNodeChangedEvent();
            }
        }

        public void Dispose()
        {
            myRangeMarker.Document.DocumentChanged -= new DocumentChangedEventHandler(OnDocumentChanged);
        }

        #endregion

        #region INavigable Members

        public IProjectItem ProjectItem
        {
            get 
            {
                IProjectItem projectItem = myRangeMarker.Document.ProjectItem;
                
                if( projectItem.IsValid )
                    return projectItem;
                
                return null;
            }
        }

        public TextRange NavigationRange
        {
            get 
            {
                // Absolute range in the current document: the same representation [4,10) with the
                // marker now at 130 gives [134,140).
                if( !myRangeMarker.IsValid)
                    return TextRange.InvalidRange;
                
                 return myItem.RepresentationRange.Move(myRangeMarker.Range.StartOffset);
            }
        }

        #endregion

        #region IOccurenceNode Members

        public int Compare(JetBrains.MelbeTra.IDE.Search.FindResults.IOccurenceNode node)
        {
            OccurenceNode occurenceNode = node as OccurenceNode;
            // For other node kinds the other node decides and its answer is negated, so the order
            // against element and library nodes comes from their Compare.
            if( occurenceNode == null )
            {
                // Asymetric opearation
                return - node.Compare( this );
            }
            
            int result = String.Compare( this.Location, occurenceNode.Location );
            if( result != 0 )
                return result;
            
            int line1 = Coords.Line * 100000 + Coords.Column;
            int line2 = occurenceNode.Coords.Line * 100000 + occurenceNode.Coords.Column;
            if( line1 != line2 )
                return line1 - line2;

            return 0;
        }

        #endregion
    }
}
