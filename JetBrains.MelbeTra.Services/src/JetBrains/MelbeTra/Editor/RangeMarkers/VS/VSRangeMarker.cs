/*
 * VSRangeMarker backs an IRangeHighlighterImpl with a Visual Studio text stream marker and serves
 * as that marker's client. The constructor maps the highlight type to a VS marker type and creates
 * the stream marker over the range's start and length. Visual Studio then tracks the span through
 * edits and calls MarkerInvalidated when the span is lost; after that, Range returns
 * TextRange.InvalidRange. Tooltip and right-gutter text both come from an optional tip provider.
 * VSRangeMarkerByErrorInfo also keeps the IError behind the highlight and forwards quick-fix
 * queries to it.
 */
using System;

using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error;


using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.Editor.Impl;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Editor.RangeMarkers.Impl;
using JetBrains.MelbeTra.Editor.VS;

namespace JetBrains.MelbeTra.Editor.RangeMarkers.VS
{
    /// <summary>
    /// Internal implementation of IRangeHighlighter using Visual Studio IVsTextStream.CreateStreamMarker
    /// </summary>
    internal class VSRangeMarker : DefaultUserDataHolderImpl, IRangeHighlighterImpl, IVsTextMarkerClient
    {
        /// <summary>
        /// CreateStreamMarker returns the new marker through this one-slot array, which is shared
        /// by all instances; only slot 0 is read, right after the call.
        /// </summary>
        static readonly IVsTextStreamMarker[] ourTextStreamMarkers = new IVsTextStreamMarker[ 1 ];

        public VSRangeMarker( IDocument document, IVsTextStream textStream, TextRange textRange, HighlightInfoType infoType )
        {
            myDocument = document;
            int vsInfoType = VSEditorManager.GetInstance().GetVSTextMarkerType( infoType );

            // Passing this as the client routes VS callbacks such as MarkerInvalidated and
            // GetTipText to this object.
            textStream.CreateStreamMarker( vsInfoType, textRange.StartOffset, textRange.Length, this, ourTextStreamMarkers );

            myTextMarker = ourTextStreamMarkers[ 0 ];
            Logger.Assert( myTextMarker != null );

            myHighlightType = infoType;
            myIsValid = true;
        }

        /// <summary>
        /// The marker is created from info.OriginalRange and info.Type.
        /// </summary>
        public VSRangeMarker( IDocument document, IVsTextStream textStream, JetBrains.MelbeTra.CodeInsight.IHighlightInfo info )
            : this( document, textStream, info.OriginalRange, info.Type )
        {

        }

        public Key Key
        {
            get { return myKey; }
            set { myKey = value; }
        }

        public void Invalidate()
        {
            // This does not clear myIsValid directly; the flag changes only when VS calls
            // MarkerInvalidated back.
            myTextMarker.Invalidate();
        }

        #region implementation of IRangeHighlighter

        public string ToolTipText
        {
            get
            {
                // With no tip provider, both ToolTipText and RightGutterText are null.
                if ( myTipProvider == null )
                {
                    return null;
                }
                return myTipProvider.GetTipText( this );
            }
        }

        public string RightGutterText
        {
            get
            {
                return ToolTipText;
            }
        }

        /// <summary>
        /// The setter is write-only and internal, so the provider can only be assigned from inside
        /// this assembly.
        /// </summary>
        internal IRangeMarkerTipProvider TipProvider
        {
            set
            {
                myTipProvider = value;
            }
        }

        public TextRange Range
        {
            get
            {
                if ( !myIsValid )
                {
                    return TextRange.InvalidRange;
                }
                int line, col;
                // GetCurrentSpan reports the span's start position and length; for example, a
                // start of 120 and length 8 give TextRange(120, 128).
                myTextMarker.GetCurrentSpan( out line, out col );
                return new TextRange( line, line + col );
            }
        }

        public IDocument Document
        {
            get { return myDocument; }
        }

        public bool IsValid
        {
            get { return myIsValid; }
        }

        public bool IsGreedyToLeft
        {
            get { return false; }
            // Greediness is fixed at false: setting true throws NotSupportedException, and setting
            // false is accepted and does nothing.
            set
            {
                if ( value )
                {
                    throw new NotSupportedException();
                }
            }
        }

        public bool IsGreedyToRight
        {
            get { return false; }
            set
            {
                if ( value )
                {
                    throw new NotSupportedException();
                }
            }
        }

        public HighlightInfoType HighlightInfoType
        {
            get
            {
                return myHighlightType;
            }
        }

        #endregion

        #region implementation of IVsMarkerClient

        public int GetMarkerCommandInfo( IVsTextMarker pMarker, int iItem, string[] pbstrText, uint [] pcmdf )
        {
            // The marker offers VS no context-menu commands.
            return VSConstants.E_NOTIMPL;
        }

        public void MarkerInvalidated()
        {
            // This is the only place myIsValid turns false; from then on Range returns
            // TextRange.InvalidRange.
            myIsValid = false;
        }

        public void OnAfterSpanReload()
        {
        }

        public void OnBufferSave( string pszFileName )
        {
            // Guess it's not used.
        }

        public void OnBeforeBufferClose()
        {
        }

        public int ExecMarkerCommand(IVsTextMarker pMarker, int iItem)
        {
            return 0;
        }

        public int OnAfterMarkerChange(IVsTextMarker pMarker)
        {
            return 0;
        }

        /// <summary>
        /// pbstrText[0] is filled only when a provider exists; otherwise it is left unchanged. The
        /// method returns 0 either way.
        /// </summary>
        public int GetTipText(IVsTextMarker pMarker, string[] pbstrText)
        {
            if (myTipProvider != null)
            {
                pbstrText[0] = myTipProvider.GetTipText(this);
            }
            return 0;
        }

        #endregion

        private IVsTextStreamMarker myTextMarker;
        private HighlightInfoType myHighlightType;
        private bool myIsValid;
        private IDocument myDocument;
        private IRangeMarkerTipProvider myTipProvider;
        private Key myKey;
    }

    /// <summary>
    /// Highlighter for errors and warnings
    /// </summary>
    internal class VSRangeMarkerByErrorInfo : VSRangeMarker, IQuickFixOwner
    {
        public VSRangeMarkerByErrorInfo( IDocument document, IVsTextStream textStream, IHighlightInfo info )
            : base( document, textStream, info )
        {
            // If info is not an IError, myError is null, and QuickFixes and CanHavePopupQuickFixes
            // throw NullReferenceException until Error is set.
            myError = info as IError;
        }

        public IError Error
        {
            get
            {
                return myError;
            }
            set
            {
                // Replacing the error also changes which quick fixes the owner reports.
                myError = value;
            }
        }

        #region Implementation of IQuickFixOwner

        /// <summary>
        /// Gets the quick fixes for the owner.
        /// </summary>
        public IQuickFix[] QuickFixes
        {
            get {
                return myError.QuickFixes;
            }
        }

        /// <summary>
        /// true if fixes for the error are allowed both after ctrl+enter alt+enter
        /// false if fixes are allowed ONLY for alt+enter
        /// </summary>
        public bool CanHavePopupQuickFixes
        {
            get
            {
                return myError.CanHavePopupQuickFixes;
            }
        }

        #endregion

        /// <summary>
        /// This is the IError that QuickFixes and CanHavePopupQuickFixes read.
        /// </summary>
        private IError myError;
    }
}
