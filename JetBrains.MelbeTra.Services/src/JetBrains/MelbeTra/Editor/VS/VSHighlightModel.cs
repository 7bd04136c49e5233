/*
 * Keeps the range highlighters of one Visual Studio document, grouped either under a key or in a
 * set of unkeyed highlighters. Highlighters are created as VSRangeMarker objects over the
 * document's buffer viewed as an IVsTextStream. Every creation is bracketed by the Before and
 * After events. Removing a highlighter, clearing a key, or switching to another document
 * invalidates the affected markers before dropping them. A document must be set before anything is
 * added, because creation reads its buffer.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Editor.RangeMarkers.Impl;
using JetBrains.MelbeTra.Editor.RangeMarkers.VS;
using JetBrains.MelbeTra.Util;
using Microsoft.VisualStudio.TextManager.Interop;

namespace JetBrains.MelbeTra.Editor.VS
{
  /// <summary>
  /// Highlight model implementation for document based on .NET core editor control
  /// </summary>
  internal class VSHighlightModel : IHighlightModel
  {
    //---------------------------------------------
    private VSDocument myDocument;
    
    private static IRangeHighlighter[] EMPTY_HIGHLIGHTERS = new IRangeHighlighter[0];
    
    //---------------------------------------------
    private readonly Hashtable myKeyToHighlightersListMap = new Hashtable(); // lists of highlighters by key
    /// <summary>
    /// Unkeyed highlighters are removed only one at a time or when the document changes, never by
    /// key.
    /// </summary>
    private readonly HashSet myOtherHighlighters          = new HashSet(); // highlighters without key
    //---------------------------------------------

    internal event EventHandler BeforeHighlighterCreated;
    internal event EventHandler AfterHighlighterCreated;

    //-----------------
    
    public VSHighlightModel()
    {
    }

    /// <summary>
    /// Each marker is invalidated before the tables are cleared, so no marker stays live once it is
    /// no longer tracked.
    /// </summary>
    private void RemoveAllHighlighting()
    {
      foreach(ArrayList list in myKeyToHighlightersListMap.Values)
        foreach(IRangeHighlighter highlighter in list)
          InvalidateHighlighter(highlighter);
      myKeyToHighlightersListMap.Clear();

      foreach(IRangeHighlighter highlighter in myOtherHighlighters)
        InvalidateHighlighter(highlighter);
      myOtherHighlighters.Clear();
    }

    public IDocument Document
    {
      set
      {
        // The cast 'as VSDocument' turns any other document type into null. Highlighting is
        // dropped only when the stored document actually changes, so setting the same document
        // again keeps it.
        IDocument oldDocument = myDocument;
        myDocument = value as VSDocument;            
        if (oldDocument != myDocument)
          RemoveAllHighlighting();
      }
    }

    /// <summary>
    /// A keyed highlighter gets its Key set so RemoveHighlighter can later find its list. The list
    /// for a key is created on first use.
    /// </summary>
    private void AddHighlighter(Key key, IRangeHighlighterImpl highlighter)
    {
      if (key != null)
      {
        ArrayList highlighters = (ArrayList) myKeyToHighlightersListMap[key];
        if (highlighters == null)
        {
          highlighters = new ArrayList();
          myKeyToHighlightersListMap[key] = highlighters;
        }
        highlighter.Key = key;
        highlighters.Add(highlighter);
      }
      else
      {
        myOtherHighlighters.Add(highlighter); 
      }
    }

    private VSRangeMarker CreateHighlighter(TextRange range, HighlightInfoType type)
    {
      IVsTextStream stream = myDocument.VsTextBuffer as IVsTextStream;
      
      // Before fires ahead of marker creation and After fires in finally, so listeners get a
      // matching After even if the VSRangeMarker constructor throws.
      if (BeforeHighlighterCreated != null)
        BeforeHighlighterCreated(this, EventArgs.Empty);
      VSRangeMarker vsRangeMarker = null;
      try
      {
        vsRangeMarker = new VSRangeMarker(myDocument, stream, range, type);
      } 
      finally
      {
        if (AfterHighlighterCreated != null)
          AfterHighlighterCreated(this, EventArgs.Empty);
      }
      return vsRangeMarker;
    }

    public IRangeHighlighter AddHighlighter(IHighlightInfo info)
    {
      VSRangeMarker rangeMarker = RangeMarkerByInfo(info);

      // Markers built from highlight infos are stored without a key, so RemoveHighlighters(key)
      // never touches them.
      AddHighlighter(null, rangeMarker); // do not auto invalidate information
      
      return rangeMarker;
    }

    public IRangeHighlighter AddHighlighter(Key key, TextRange textRange, HighlightInfoType type)
    {
      VSRangeMarker rangeMarker = CreateHighlighter(textRange, type);
      AddHighlighter(key, rangeMarker);
      return rangeMarker;
    }

    public IRangeHighlighter AddHighlighter(Key key, TextRange textRange, HighlightInfoType type, RangeHighlighterWrapper rangeHighlighterWrapper)
    {
      VSRangeMarker rangeMarker = CreateHighlighter(textRange, type);
      // The wrapper's result must implement IRangeHighlighterImpl. That wrapped object, not the
      // raw marker, is stored and returned.
      IRangeHighlighterImpl rangeHighlighter = (IRangeHighlighterImpl) rangeHighlighterWrapper(rangeMarker);
      AddHighlighter(key, rangeHighlighter);
      return rangeHighlighter;
    }

    public IRangeHighlighter[] GetHighlighters(Key key)
    {
      ArrayList highlighters = (ArrayList)myKeyToHighlightersListMap[key];      
      if (highlighters == null)
        return EMPTY_HIGHLIGHTERS;
      // A fresh array is copied on each call, so callers can keep it while the list changes.
      return (IRangeHighlighter[])highlighters.ToArray(typeof(IRangeHighlighter));
    }

    public void RemoveHighlighters(Key key)
    {
      ArrayList highlighters = (ArrayList) myKeyToHighlightersListMap[key];
      if (highlighters != null)
      {
        foreach(IRangeHighlighter highlighter in highlighters)
          InvalidateHighlighter(highlighter);
        // The emptied list stays in the map under its key and is reused by later additions.
        highlighters.Clear();
      }
    }

    private static void InvalidateHighlighter(IRangeHighlighter highlighter)
    {
      IRangeHighlighterImpl rangeHighlighterImpl = (IRangeHighlighterImpl) highlighter;
      rangeHighlighterImpl.Invalidate();
    }

    private VSRangeMarker RangeMarkerByInfo(IHighlightInfo info)
    {
      IVsTextStream stream = myDocument.VsTextBuffer as IVsTextStream;
      if (info is JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error.IError)
      {
        return new VSRangeMarkerByErrorInfo(myDocument, stream, info);
      }
      else
      {
        return new VSRangeMarker(myDocument, stream, info);
      }
    }


    public IRangeHighlighter AddHighlighter(TextRange range, HighlightInfoType type)
    {
      VSRangeMarker vsRangeMarker = CreateHighlighter(range, type);
      AddHighlighter(null, vsRangeMarker); // do not auto invalidate information
      return vsRangeMarker;
    }

    public void RemoveHighlighter(IRangeHighlighter highlighter)
    {
      IRangeHighlighterImpl rangeHighlighter = (IRangeHighlighterImpl) highlighter;
      // The highlighter is invalidated before it is removed from the tables. A keyed highlighter's
      // list must exist, which the assert checks.
      InvalidateHighlighter(highlighter);
      Key key = rangeHighlighter.Key;
      if (key != null)
      {
        ArrayList highlighters = (ArrayList)myKeyToHighlightersListMap[key];
        Logger.Assert(highlighters != null);
        highlighters.Remove(highlighter);
      }
      else
      {
        myOtherHighlighters.Remove(highlighter);
      }
    }

    public IRangeHighlighter[] GetAllHighlighters()
    {
      // Keyed highlighters come first, grouped per key in hash-table order, followed by the
      // unkeyed ones.
      ArrayList allHighlighers = new ArrayList();
      foreach(ArrayList list in myKeyToHighlightersListMap.Values)
        allHighlighers.AddRange(list);
      allHighlighers.AddRange(myOtherHighlighters);
      return (IRangeHighlighter[]) allHighlighers.ToArray(typeof(IRangeHighlighter));
    }
  }
}
