/*
 * Holds one highlighting result: the range it was computed for, its type, an optional description
 * and a tip provider. It also holds two settable links, the range highlighter created for it and
 * an associated IError. Only Highlighter and Error change after construction. The string-tooltip
 * constructor wraps the tooltip in a SimpleTipProvider, and the tip-provider-only constructor
 * leaves Description null.
 */
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Editor.RangeMarkers.Impl;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight
{
  public class HighlightInfo: IHighlightInfo
  {
    private IRangeHighlighter        myRangeHighlighter;
    private HighlightInfoType        myType;
    private string                   myDescription;
    private IRangeMarkerTipProvider  myTipProvider;
    private TextRange                myOriginalTextRange;
    private IError myError = null;

    public HighlightInfoType Type
    {
      get { return myType; }
    }

    public string Description
    {
      get { return myDescription; }
    }

    public IRangeMarkerTipProvider ToolTipProvider
    {
      get { return myTipProvider; }
    }

    public IRangeHighlighter Highlighter
    {
      get { return myRangeHighlighter; }
      set { myRangeHighlighter = value; }
    }

    /// <summary>
    /// Set once by the constructor; no member of this class changes it.
    /// </summary>
    public TextRange OriginalRange
    {
      get { return myOriginalTextRange; }
    }

    public IError Error
    {
      get { return myError; }
      set { myError = value; }
    }

    public HighlightInfo(TextRange textRange, HighlightInfoType type, string description, string tooltip)
      : this(textRange, type, description, new SimpleTipProvider(tooltip))
    {
    }

    public HighlightInfo(TextRange textRange, HighlightInfoType type, IRangeMarkerTipProvider tipProvider)
      : this(textRange, type, null, tipProvider)
    {
    }

    public HighlightInfo(TextRange textRange, HighlightInfoType type, string description, IRangeMarkerTipProvider tipProvider)
    {
      myOriginalTextRange = textRange;
      myType = type;
      myDescription = description;
      myTipProvider = tipProvider;
    }
  }
}
