/*
 * A shell component keeps a per-document list of RangeMarker instances and moves each marker along
 * with edits. Each document stores a WeakList of its markers as user data under one static key.
 * CreateRangeMarker builds a marker and adds it to that list. Init subscribes DocumentChanged to
 * the document manager, and each change is forwarded to every marker in the changed document's
 * list through NotifyDocumentChanged. Marker getters call DispatchPendingEvents before they read
 * their state, so queued changes are delivered through this manager's handler first.
 */
using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error;

namespace JetBrains.MelbeTra.Editor.Impl.RangeMarkers
{
    public class RangeMarkersManager : IShellComponent
    {
        /// <summary>
        /// Looked up in the shell's component registry on every access; no instance is cached here.
        /// </summary>
        public static RangeMarkersManager Instance
        {
            get
            {
                return (RangeMarkersManager)Shell.Shell.Instance.GetComponent( typeof( RangeMarkersManager ) );
            }
        }

        public RangeMarkersManager()
        {
            // The delegate is created once and kept, so every DispatchPendingEvents call hands the
            // document manager the same handler.
            myDocumentChangedEventHandler = new DocumentChangedEventHandler( DocumentChanged );
        }

        #region IShellComponent Members

        public void OnShellStartup()
        {
        }

        public void Init()
        {
            // Until Init runs, document edits raise no DocumentChanged call into this manager.
            Shell.Shell.Instance.DocumentManager.DocumentChanged += new DocumentChangedEventHandler( DocumentChanged );
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        /// <summary>
        /// One static key is shared by all documents; each document keeps its own list under it.
        /// </summary>
        private static Key RANGE_MARKERS_LIST_KEY = new Key( "Weak list of range markers" );
        private DocumentChangedEventHandler myDocumentChangedEventHandler = null;

        private void AddRangeMarker( IRangeMarker rangeMarker )
        {
            // Only RangeMarker is accepted, because DocumentChanged casts every list entry to
            // RangeMarker.
            if ( !( rangeMarker is RangeMarker ) )
            {
                throw new ArgumentException( "This implementation supports only RangeMarker implementation of IRangeMarker" );
            }
            IDocument document = rangeMarker.Document;
            IUserDataHolder dataHolder = (IUserDataHolder)document;
            if ( dataHolder != null )
            {
                // The list is created when a document gets its first marker.
                WeakList list = (WeakList)dataHolder.GetData( RANGE_MARKERS_LIST_KEY );
                if ( list == null )
                {
                    list = new WeakList();
                    dataHolder.PutData( RANGE_MARKERS_LIST_KEY, list );
                }
                list.Add( rangeMarker );
                // ClearInvalidReferences runs on every add, so the list is pruned as markers are
                // registered.
                list.ClearInvalidReferences();
            }
        }

        public void DispatchPendingEvents( IRangeMarker rangeMarker )
        {
            if ( !( rangeMarker is RangeMarker ) )
            {
                throw new ArgumentException( "This implementation supports only RangeMarker implementation of IRangeMarker" );
            }
            if ( rangeMarker.Document != null )
            {
                Shell.Shell.Instance.DocumentManager.DispatchPendingDocumentChangedEvents( myDocumentChangedEventHandler );
            }
        }

        public IRangeMarker CreateRangeMarker( IDocument document, TextRange range )
        {
            // The RangeMarker constructor throws ArgumentNullException for a null document, before
            // anything is registered.
            IRangeMarker result = new RangeMarker( document, range );
            AddRangeMarker( result );
            return result;
        }

        private void DocumentChanged( DocumentChangeEventArgs e )
        {
            IDocument document = e.Document;
            IUserDataHolder dataHolder = (IUserDataHolder)document;
            if ( dataHolder != null )
            {
                // Documents that never had a marker have no list, and their changes are ignored.
                WeakList list = (WeakList)dataHolder.GetData( RANGE_MARKERS_LIST_KEY );
                if ( list != null )
                {
                    foreach ( RangeMarker o in list )
                    {
                        o.NotifyDocumentChanged( e );
                    }
                }
            }
        }
    }
}
